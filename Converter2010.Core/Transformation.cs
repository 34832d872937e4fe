/*
 * Holds a tree of transfer rules that map data from source documents onto elements of destination
 * documents, stores that tree in an XML scheme file and runs the transfer it describes. Loading
 * first upgrades the file through XSLT scripts, then rebuilds the rules and then rebinds them to
 * destination elements from the layout section; saving writes the rules first and the layout after
 * them. Transfers go through the nested Transfer helper, which runs either on the calling thread
 * or on a BackgroundWorker and writes either into destination modules through a converter object
 * or into XML files. Progress, completion and warnings reach callers through events. Any change to
 * the top-level rule list marks the scheme modified.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Xsl;
using System.Reflection;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.InteropServices;
using Converter2010.Core;
using System.Xml.Serialization;
using System.Linq;
using System.Diagnostics;
using log4net;

namespace Converter2010.Core
{
    /// <summary>
    /// Acts as the root of the rule tree. Its direct children are the top-level rules, and each of
    /// them counts as independent. The root is not compared by the GUID or Origin searches and is
    /// not written as a Rule element. Several IRule members only make sense for real rules, so they
    /// throw NotSupportedException here.
    /// </summary>
    public class Transformation : IRule, EnhancedBindingList<IRule>.IChildsAsEnhancedBindingList, IDisposable, IExcelSheetReplace
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Set by each change to the top-level rule list; cleared after New, Load and Save; read
        /// through IsModified.
        /// </summary>
        private bool _isModified;
        private string _name;
        private string _fileName;
        public string FileName
        {
            get { return _fileName; }
        }

        private RuleList _childs;
        /// <summary>
        /// Current scheme format version as an integer. 110 is written to files as "1.10" by
        /// CnvtxTextVersion, and it is the exclusive upper bound of the update-script loop in
        /// UpdateCnvtxToLastVersion.
        /// </summary>
        private readonly int _cnvtxVersion = 110;
        private int _colorARGB;
        private readonly RuleModificationNotifier _ruleModificationNotifier;

        public Transformation()
        {
            // The child list and its handler must exist before New runs, because New calls Close,
            // which walks and clears Childs.
            _ruleModificationNotifier = new RuleModificationNotifier();
            _childs = new RuleList(this);
            _childs.ListChanged += new ListChangedEventHandler(_childs_ListChanged);
            // New resets _isModified after Close, so whatever clearing the list raised, a fresh
            // instance reports no changes.
            New();
        }

        /// <summary>
        /// Each ListChanged from the top-level list, whether an add, remove, move or reset, marks
        /// the scheme modified and raises Modified.
        /// </summary>
        private void _childs_ListChanged(object sender, ListChangedEventArgs e)
        {
            _isModified = true;
            OnModified(new EventArgs());
        }

        public DstDocumentList GetDstDocumentList()
        {
            // Walks the whole tree through AllChilds and keeps only the rules bound to a
            // destination element. Distinct then collapses their documents, so several rules bound
            // into one document yield it once. Order follows the first bound rule that reaches
            // each document.
            return new DstDocumentList(AllChilds.Where(r => r.BoundTo != null).Select(r => r.BoundTo.Document).Distinct().ToList());
        }

        public DstDocumentList GetFilteredDstDocumentList(TransformationProperties transformationProperties)
        {
            // The filter applies only when it holds at least one non-null entry; an empty filter,
            // or one holding only nulls, means all bound documents.
            if(transformationProperties.DocumentFilter.Where(i => i != null).Any())
            {
                // Intersect keeps the order of the bound-document list and drops duplicates, so
                // the filter limits which documents are used but not their order: bound [D1, D2,
                // D3] with filter [D3, D1] gives [D1, D3].
                return new DstDocumentList(GetDstDocumentList()
                    .Intersect(transformationProperties.DocumentFilter)
                    .ToList());
            } else
            {
                return GetDstDocumentList();
            }
        }
        public SrcDocumentList GetSrcDocumentList()
        {
            // Unlike the destination list, every rule contributes here, bound or not.
            return new SrcDocumentList(AllChilds.Select(r => r.Source.Document).Distinct().ToList());
        }

        private List<string> GetModuleIdList(DstDocumentList dstDocs)
        {
            // Distinct module IDs in first-seen order; the module transfer loop opens one batch
            // for each entry.
            return dstDocs.Select(d => d.ModuleID).Distinct().ToList();
        }
        /// <summary>
        /// Depth-first pre-order search: a rule is checked before its children and the first match
        /// wins, so with duplicate GUIDs the earliest one in tree order is returned. Returns null
        /// when nothing matches, including for an empty list.
        /// </summary>
        private static IRule GetRuleByGuid(Guid guid, RuleList list)
        {
            foreach (var rule in list)
            {
                if(rule.Guid == guid) return rule;

                if(rule.Childs.Count > 0)
                {
                    var r = GetRuleByGuid(guid, rule.Childs);
                    if(r != null) return r;
                }
            }
            return null;
        }

        /// <summary>
        /// Starts from the top-level list, so the root's own Guid.Empty never matches.
        /// RestoreLayout uses this to turn stored GUIDs back into rules.
        /// </summary>
        public IRule GetRuleByGuid(Guid guid)
        {
            return GetRuleByGuid(guid, Childs);
        }

        /// <summary>
        /// Same walk as the GUID search, but it compares Origin.
        /// </summary>
        private static IRule GetRuleByOrigin(Guid origin, RuleList list)
        {
            foreach(var rule in list)
            {
                if(rule.Origin == origin) return rule;

                if(rule.Childs.Count > 0)
                {
                    var r = GetRuleByOrigin(origin, rule.Childs);
                    if(r != null) return r;
                }
            }
            return null;
        }

        public IRule GetRuleByOrigin(Guid origin)
        {
            return GetRuleByOrigin(origin, Childs);
        }


        public event ProgressChangedEventHandler TransferProgressChanged;

        private void OnTransferProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (TransferProgressChanged != null)
                TransferProgressChanged(sender, e);
        }

        public event RunWorkerCompletedEventHandler TransferCompleted;

        /// <summary>
        /// Handlers run first, and then the outcome is logged: the error message when the worker
        /// ended with an exception, otherwise a completion message. Both steps sit inside the
        /// handler check.
        /// </summary>
        private void OnTransferCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (TransferCompleted != null)
            {
                TransferCompleted(sender, e);
                if (e.Error != null)
                    logger.AddMessage("Ошибка при переносе данных : " + e.Error.Message);
                else
                    logger.AddMessage("Перенос данных завершен");
            }
        }


        /// <summary>
        /// Passes the scheme's file name into the properties before the transfer starts. With
        /// runAsync the call returns at once and the outcome arrives through
        /// TransferProgressChanged and TransferCompleted. Otherwise the transfer runs on the
        /// calling thread and its exceptions reach the caller.
        /// </summary>
        public void DoTransferToModule(TransformationProperties transformationProperties, bool runAsync)
        {
            logger.AddMessage("Запущено преобразование в модуль");
            transformationProperties.SetTransformationFileName(this.FileName);
            var transfer = new Transfer(this);
            if (runAsync)
            {
                // Only the asynchronous path supplies a converter; on the synchronous path the
                // transfer core creates its own.
                transfer.DoTransferToModuleAsync(transformationProperties, new PriledorConverter());
            }
            else
            {
                transfer.DoTransferToModule(transformationProperties);
                // In async mode the worker clears the script objects when it completes.
                ScriptStaticObjects.Clear();
            }
        }
        /// <summary>
        /// Same split as the module transfer: a synchronous call has written fileName by the time
        /// it returns, while an asynchronous one reports through the transfer events.
        /// </summary>
        public void DoTransferToFile(TransformationProperties transformationProperties, string fileName, bool runAsync)
        {
            logger.AddMessage("Запущено преобразование в файл");
            transformationProperties.SetTransformationFileName(this.FileName);
            var transfer = new Transfer(this);
            if (runAsync)
            {
                transfer.DoTransferToFileAsync(transformationProperties, fileName);
            }
            else
            {
                transfer.DoTransferToFile(transformationProperties, fileName);
                ScriptStaticObjects.Clear();
            }
        }
        /// <summary>
        /// Always synchronous. The output goes through a temporary file, and that file's text is
        /// returned.
        /// </summary>
        public string DoTransferToString(TransformationProperties transformationProperties)
        {
            transformationProperties.SetTransformationFileName(this.FileName);
            var transfer = new Transfer(this);
            var result = transfer.DoTransferToString(transformationProperties);
            ScriptStaticObjects.Clear();
            return result;
        }
        public event EventHandler TransferCompletedWithoutShowDoc;

        private void OnTransferCompletedWithoutShowDoc(object sender, TransferCompleteEventArgs e)
        {
            if(TransferCompletedWithoutShowDoc != null)
                TransferCompletedWithoutShowDoc(sender, e);
        }


        /// <summary>
        /// Returns false without writing anything when the scheme has never been saved or loaded,
        /// because no file name is known yet.
        /// </summary>
        public bool Save(UnbindedRuleShowing hideUnbinded)
        {
            if(_fileName != null)
            {
                Save(_fileName, hideUnbinded);
                return true;
            }
            return false;
        }

        public string CnvtxTextVersion
        {
            get
            {
                // Integer division and remainder split the version: 110 gives 1 and 10, shown as
                // "1.10". A value of 105 would give "1.05", because D2 pads to two digits.
                var bigPart = _cnvtxVersion / 100;
                var smallPart = _cnvtxVersion % 100;
                return bigPart.ToString(CultureInfo.InvariantCulture) + "." + smallPart.ToString("D2");
            }
        }

        private void MakeBackup(string fileName)
        {
            if(File.Exists(fileName))
            {
                // Copies the existing file beside itself with its extension replaced, overwriting
                // an older backup: "a.cnvtx" becomes "a.bak". Nothing happens for a file that does
                // not exist yet.
                File.Copy(fileName, Path.ChangeExtension(fileName, "bak"), true);
            }
        }

        public void Save(string fileName, UnbindedRuleShowing hideUnbinded)
        {
            // The backup must come first because SaveToFile overwrites fileName. File name,
            // display name and modified flag change only after the write returns, so a failing
            // save leaves them as they were.
            MakeBackup(fileName);

            SaveToFile(fileName, hideUnbinded);
            _fileName = fileName;
            this.Name = Path.GetFileName(fileName);
            _isModified = false;
            // The XML built during the save is dropped once it is written; the node-building
            // helpers need it only while they run.
            _tmpxmldoc = null;
            logger.AddMessage("Преобразование сохранено в файл " + _fileName);
        }

        /// <summary>
        /// Writes the scheme without touching FileName, Name or the modified flag. The output has a
        /// Transformation root with a version attribute. Under it are a Rules element with the
        /// hideUnbinded flag and nested Rule elements, then a BindingLayout element with one
        /// Document per bound destination document.
        /// </summary>
        public void SaveToFile(string fileName, UnbindedRuleShowing hideUnbinded)
        {
            // The node-building helpers all read the shared _tmpxmldoc field, so two saves on one
            // instance would mix their trees; the lock makes them run one after the other.
            lock(this)
            {
                _tmpxmldoc = new XmlDocument();
                

                _tmpxmldoc.PrependChild(_tmpxmldoc.CreateXmlDeclaration("1.0", "utf-8", null));

                XmlElement root = _tmpxmldoc.CreateElement("Transformation");
                _tmpxmldoc.AppendChild(root);
                var versionAttr = _tmpxmldoc.CreateAttribute("version");
                versionAttr.Value = CnvtxTextVersion;
                root.SetAttributeNode(versionAttr);

                XmlElement rulesNode = _tmpxmldoc.CreateElement("Rules");
                root.AppendChild(rulesNode);

                var attr = _tmpxmldoc.CreateAttribute("hideUnbinded");
                // Stored as "True" or "False". RestoreRules reads it back with bool.TryParse and
                // falls back to false.
                if(hideUnbinded == UnbindedRuleShowing.Hide)
                    attr.Value = bool.TrueString;
                else
                    attr.Value = bool.FalseString;

                rulesNode.SetAttributeNode(attr);

                // Top-level rules are always written as independent; deeper rules get their flag
                // from their parent inside RuleToXML.
                foreach(IRule rule in Childs)
                {
                    RuleToXML(rulesNode, rule, true);
                }

                // The layout refers to rules only by GUID, and RestoreLayout resolves those GUIDs,
                // so on load the rules must be rebuilt before the layout.
                XmlElement layoutRoot = _tmpxmldoc.CreateElement("BindingLayout");
                root.AppendChild(layoutRoot);
                var dstDocumentList = GetDstDocumentList();
                foreach(DstDocument doc in dstDocumentList)
                {
                    if(doc != null)
                    {
                        XmlElement docNode = _tmpxmldoc.CreateElement("Document");
                        layoutRoot.AppendChild(docNode);

                        attr = _tmpxmldoc.CreateAttribute("module");
                        attr.Value = doc.ModuleID;
                        docNode.SetAttributeNode(attr);

                        attr = _tmpxmldoc.CreateAttribute("id");
                        attr.Value = doc.ID;
                        docNode.SetAttributeNode(attr);
                        // Each document writes its own binding entries under docNode.
                        // RestoreLayout expects BoundTo children holding RuleGuid elements, either
                        // directly or grouped inside RulesRow elements.
                        doc.GenerateBindLayout(_tmpxmldoc, docNode, doc.Root, true);
                    }
                }

                _tmpxmldoc.Save(fileName);
            }
        }

        /// <summary>
        /// Checks only that the file parses as XML; it does not look at the root element or the
        /// version. Any exception, including one for a missing file, yields false.
        /// </summary>
        public static bool IsValidCnvtxFile(string fileName)
        {
            try
            {
                var doc = new XmlDocument();
                // With no resolver, external entities and DTDs are not fetched while parsing.
                doc.XmlResolver = null;
                doc.Load(fileName);
                return true;
            }
            catch(Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Order matters. The current tree and documents are closed first, then the raw file is
        /// upgraded and parsed, rules are rebuilt, and only then is the layout applied, because it
        /// looks rules up by GUID.
        /// </summary>
        public void Load(string fileName)
        {
            Close();

            // List-change notifications are off while restoring, so adding each restored rule does
            // not mark the scheme modified or refresh bound views one item at a time.
            Childs.RaiseListChangedEvents = false;
            var xmldoc = LoadCnvtx(fileName);
            RestoreRules(xmldoc);
            RestoreLayout(xmldoc);
            _fileName = fileName;
            this.Name = Path.GetFileName(fileName);
            Childs.RaiseListChangedEvents = true;
            Childs.ResetBindings();
            // Cleared after ResetBindings, so any change notification raised by the reset does not
            // leave the freshly loaded scheme flagged as modified.
            _isModified = false;
            logger.AddMessage("Открыт файл преобразования " + fileName);
        }

        public event HideUnbindedEventHandler ReadHideUnbindedEvent;

        /// <summary>
        /// The hideUnbinded flag goes to subscribers before any rule is added. Only child elements
        /// named Rule become top-level rules; other children are ignored. A file without a Rules
        /// element yields an empty tree and raises no event.
        /// </summary>
        private void RestoreRules(XmlDocument xmldoc)
        {
            XmlNode rulesNode = xmldoc.SelectSingleNode("Transformation/Rules");
            if(rulesNode != null)
            {
                var hideUnbinded = GetAttrValueAsBoolean(rulesNode, "hideUnbinded", false);
                if(ReadHideUnbindedEvent != null)
                {
                    HideUnbindedEventArgs eventArgs;
                    if(hideUnbinded)
                    {
                        eventArgs = new HideUnbindedEventArgs(UnbindedRuleShowing.Hide);
                    } else
                    {
                        eventArgs = new HideUnbindedEventArgs(UnbindedRuleShowing.Show);
                    }
                    ReadHideUnbindedEvent(this, eventArgs);
                }

                foreach(XmlNode rulenode in rulesNode.ChildNodes)
                {
                    if(rulenode.Name == "Rule")
                    {
                        Childs.Add(CreateRule(rulenode, this));
                    }
                }
            }
        }

        /// <summary>
        /// Rebinds the restored rules to destination elements. For each stored document it asks the
        /// document manager for the document, looks up each BoundTo element by its id and binds the
        /// listed rules. A BoundTo with RulesRow children is a table binding; one without is a
        /// field binding. Elements that cannot be found mark their rules as unfound and produce
        /// warnings.
        /// </summary>
        private void RestoreLayout(XmlDocument xmldoc)
        {
            bool elementMissing;
            var raisedWarning = false;
            var unfindedElements = new List<string>();
            RuleBindingDirection direction;
            FieldElement fieldElement;
            var docNodes = xmldoc.SelectNodes("Transformation/BindingLayout/Document");
            if (docNodes != null)
            {
                foreach (XmlNode docNode in docNodes)
                {
                    IDstDocument localDstDoc = this.CreateDstDocument(docNode);
                    XmlNodeList boundToNodes = docNode.SelectNodes("BoundTo");
                    foreach (XmlNode boundToNode in boundToNodes)
                    {
                        string elementId;
                        IRule rule;
                        IElement dstElement;
                        elementMissing = false;
                        elementId = boundToNode.Attributes["id"].InnerText;
                        dstElement = localDstDoc.GetElement(elementId);
                        XmlNodeList rowNodes = boundToNode.SelectNodes("RulesRow");
                        if (rowNodes.Count > 0)
                        {
                            elementMissing = false;
                            foreach (XmlNode rowNode in rowNodes)
                            {
                                // The first rule of each row group starts a new table row, and
                                // every later rule in the same group joins that row. Groups [R1,
                                // R2] and [R3] bind as R1 new row, R2 current row, R3 new row.
                                direction = RuleBindingDirection.ToNewRow;
                                XmlNodeList ruleGuidNodes = rowNode.SelectNodes("RuleGuid");
                                foreach (XmlNode ruleGuidNode in ruleGuidNodes)
                                {
                                    rule = this.GetRuleByGuid(new Guid(ruleGuidNode.InnerText));
                                    if (dstElement != null)
                                    {
                                        TableElement table = dstElement as TableElement;
                                        rule.Bind(table, direction);
                                        direction = RuleBindingDirection.ToCurrentRow;
                                    }
                                    else
                                    {
                                        // The rule stays in the tree but is flagged as not found,
                                        // because the element no longer exists in the document.
                                        rule.UnfindedField = true;
                                        elementMissing = true;
                                    }
                                }
                            }
                            // Checked once per BoundTo, after all its groups, so one missing table
                            // yields a single notification however many rules referred to it.
                            if (elementMissing)
                            {
                                this.UnfindedFieldFound(localDstDoc.Description, elementId, true, unfindedElements);
                                raisedWarning = true;
                            }
                        }
                        else
                        {
                            // Field binding: each listed rule binds with ToNewRow to the element
                            // cast as a field.
                            elementMissing = false;
                            direction = RuleBindingDirection.ToNewRow;
                            XmlNodeList ruleGuidNodes = boundToNode.SelectNodes("RuleGuid");
                            foreach (XmlNode ruleGuidNode in ruleGuidNodes)
                            {
                                IRule fieldRule = this.GetRuleByGuid(new Guid(ruleGuidNode.InnerText));
                                if (dstElement != null)
                                {
                                    fieldElement = dstElement as FieldElement;
                                    fieldRule.Bind(fieldElement, direction);
                                }
                                else
                                {
                                    fieldRule.UnfindedField = true;
                                    elementMissing = true;
                                }
                            }
                            if (elementMissing)
                            {
                                this.UnfindedFieldFound(localDstDoc.Description, elementId, false, unfindedElements);
                                raisedWarning = true;
                            }
                        }
                    }
                }
            }
            // After all documents, one summary warning is raised if any element was missing, in
            // addition to the per-element warnings from UnfindedFieldFound.
            if (raisedWarning)
            {
                var message = "Возможно, одна или несколько схем документов, к которым привязана схема переноса, были обновлены. В схеме переноса есть не найденные в схеме документа поля или таблицы. Такие поля или таблицы в схеме документа, отмечены розовым цветом";
                this.RaiseWarningEvent(message);
            }
        }


        /// <summary>
        /// Always logs the missing element. A missing table is remembered in unfindedElements and
        /// is always warned about. A missing field is warned about only when its path has a parent
        /// part, the text before the last '/', that is not a remembered missing table. For "T/F"
        /// with "T" remembered, only the log entry is written. Paths without '/', or starting with
        /// it, are logged but not warned about.
        /// </summary>
        private void UnfindedFieldFound(string docDescr, string dstElmPath, bool isTable, List<string> unfindedElements)
        {
            var mesg = string.Format(CultureInfo.CurrentCulture, "В документе '{0}' не найдено поле '{1}'.", docDescr, dstElmPath);
            logger.AddMessage(mesg);
            if(isTable)
            {
                unfindedElements.Add(dstElmPath);
                RaiseWarningEvent(mesg);
                return;
            }

            string tablePath = dstElmPath;
            var pos = dstElmPath.LastIndexOf("/");
            if(pos > 0)
            {
                tablePath = tablePath.Substring(0, pos);
                // The list grows as BoundTo entries are read, so a field is silenced only when its
                // table's entry came earlier in the file.
                if(!unfindedElements.Contains(tablePath))
                {
                    RaiseWarningEvent(mesg);
                }
            }
        }

        public event WarningEventHandler WarningHaveDone;
        private void RaiseWarningEvent(string message)
        {
            if(WarningHaveDone != null)
            {
                WarningHaveDone(this, new WarningEventArgs(message));
            }
        }

        /// <summary>
        /// Opens the file as a reader, runs it through every available upgrade script and parses
        /// the result, so the returned document is already in the current format.
        /// </summary>
        private XmlDocument LoadCnvtx(string cnvtxFileName)
        {
            using(var stream = XmlReader.Create(cnvtxFileName))
            {
                var updatedStream = UpdateCnvtxToLastVersion(stream);
                var newDoc = new XmlDocument();
                newDoc.Load(updatedStream);
                return newDoc;
            }
        }

        /// <summary>
        /// Runs the scripts cnvtx100.xsl through cnvtx109.xsl from the CnvtxUpdateScripts folder
        /// beside the assembly, in ascending order, each on the output of the one before. Numbers
        /// without a file are skipped. The file's own version attribute is not read, so every
        /// script that exists runs on each load. With no scripts, the original reader is returned
        /// unchanged.
        /// </summary>
        private XmlReader UpdateCnvtxToLastVersion(XmlReader originalXml)
        {
            var assemblyPath = ReflectionHelper.GetAssemblyPath();
            string scriptsDir = assemblyPath + "\\CnvtxUpdateScripts\\";
            var updatedXml = originalXml;
            for(int i = 100; i < _cnvtxVersion; i++)
            {
                var scriptName = scriptsDir + "cnvtx" + i + ".xsl";
                if(File.Exists(scriptName))
                {
                    var script = new XslCompiledTransform();
                    script.Load(scriptName);
                    XsltArgumentList xsltArgumentList = new XsltArgumentList();
                    // Makes the XslExtension methods callable from the script through this
                    // extension namespace.
                    xsltArgumentList.AddExtensionObject("http://www.priledor.ru/Converter/Utils", new XslExtension());
                    MemoryStream memstream = new MemoryStream();
                    var writer = XmlWriter.Create(memstream);
                    script.Transform(updatedXml, xsltArgumentList, writer);

                    // The writer left the stream at its end, so it must be rewound before the next
                    // script, or the final XmlDocument load, can read it from the start.
                    memstream.Position = 0;
                    updatedXml = XmlReader.Create(memstream);
                }
            }

            return updatedXml;
        }

        /// <summary>
        /// Helper methods that the upgrade XSLT scripts can call.
        /// </summary>
        public class XslExtension
        {
            /// <summary>
            /// Returns a new GUID string on each call, so elements created by a script get distinct
            /// ids.
            /// </summary>
            public string GenerateGuid()
            {
                return Guid.NewGuid().ToString();
            }

            /// <summary>
            /// Takes an XML-serialized List&lt;int&gt;, subtracts one from every element and
            /// serializes the list again: a list holding 1 and 3 becomes one holding 0 and 2. Text
            /// that is not such a list makes the deserializer throw.
            /// </summary>
            public string ConvertSerializedExcelFieldsIndices(string oldListString)
            {
                var xmlSerializer = new XmlSerializer(typeof(List<int>));
                var list = (List<int>)xmlSerializer.Deserialize(new StringReader(oldListString));
                for(int i = 0; i < list.Count; i++)
                {
                    list[i] = list[i] - 1;
                }

                var writer = new StringWriter();
                new XmlSerializer(typeof(List<int>)).Serialize(writer, list);
                return writer.ToString();
            }
        }

        /// <summary>
        /// Resets to an empty scheme with no file. Close releases the rules and documents first.
        /// With FileName null, the parameterless Save returns false until a name is given.
        /// </summary>
        public void New()
        {
            Close();
            Name = "Новая схема";
            _fileName = null;
            _isModified = false;
            logger.AddMessage("Создана новая схема преобразования");
        }

        /// <summary>
        /// Lets every top-level rule drop its temporary data, then closes all source documents
        /// through the manager.
        /// </summary>
        public void CleanTemporary()
        {
            foreach (IRule rule in Childs)
            {
                rule.CleanTemporary();
            }

            SrcDocumentManager.CloseAll();
        }
        public int GetRecordNumber()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Closes source documents, then destination documents. It then forces a full collection,
        /// waits for pending finalizers and collects again, so objects released by the closes are
        /// reclaimed before the call returns.
        /// </summary>
        public void CloseDocuments()
        {
            CleanTemporary();
            DstDocumentManager.CloseAll();
            GC.GetTotalMemory(true);
            GC.WaitForPendingFinalizers();
            GC.GetTotalMemory(true);
        }

        public bool IsModified
        {
            get { return _isModified; }
        }

        public string FQName
        {
            get { return ""; }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                // Assigning the same value raises no NameChanged.
                if (_name != value)
                {
                    _name = value;
                    OnNameChanged(new EventArgs());
                }
            }
        }

        public event EventHandler GroupByChanged;

        public int ColorARGB
        {
            get { return _colorARGB; }
            set
            {
                _colorARGB = value;
            }
        }

        public event EventHandler NameChanged;

        /// <summary>
        /// Swaps one source document for another in every rule of the tree that reads from it.
        /// </summary>
        public void ReplaceDocument(ISrcDocument oldDoc, ISrcDocument newDoc)
        {
            ReplaceDocument(this, oldDoc, newDoc);
        }

        /// <summary>
        /// Recursion follows only rules whose IsTable is true; the root itself is a table, so the
        /// walk starts at its children.
        /// </summary>
        private static void ReplaceDocument(IRule root, ISrcDocument oldDoc, ISrcDocument newDoc)
        {
            foreach (var rule in root.Childs)
            {
                if (rule.Source.Document == oldDoc)
                {
                    rule.Source.ChangeDocument(newDoc);
                }
                if(rule.IsTable())
                {
                    ReplaceDocument(rule, oldDoc, newDoc);
                }
            }
        }

        protected virtual void OnNameChanged(EventArgs e)
        {
            if (NameChanged != null)
                NameChanged(this, e);
        }

        /// <summary>
        /// Document being built by SaveToFile. The node-building helpers read it and assume it is
        /// set, so they work only during a save; Save clears it afterwards.
        /// </summary>
        private XmlDocument _tmpxmldoc ;

        /// <summary>
        /// Writes a rule and, for table rules, its children nested inside its element, so the shape
        /// on disk mirrors the rule tree. Each child's independence flag comes from its parent.
        /// </summary>
        private void RuleToXML(XmlElement root, IRule rule, bool independed)
        {
            XmlElement ruleNode = CreateRuleNode(rule, independed);
            root.AppendChild(ruleNode);
            if (rule.IsTable())
            {
                foreach (IRule childRule in rule.Childs)
                {
                    RuleToXML(ruleNode, childRule, rule.CheckChildRuleIsIndependend(childRule));
                }
            }
        }

        /// <summary>
        /// Produces one Rule element. It carries name, id and independed attributes and an optional
        /// color. Its children are a DataSource element, an optional FieldFilter element and, for
        /// non-table rules, GroupBy, Sum, OrderBy and OrderByDesc values that CreateRule reads back
        /// with bool.Parse.
        /// </summary>
        private XmlElement CreateRuleNode(IRule rule, bool independed)
        {
            XmlElement ruleNode = _tmpxmldoc.CreateElement("Rule");            
            //Имя правила
            XmlAttribute attrName = _tmpxmldoc.CreateAttribute("name");
            attrName.Value = rule.Name;
            ruleNode.SetAttributeNode(attrName);
            //Guid
            XmlAttribute attrGuid = _tmpxmldoc.CreateAttribute("id");
            attrGuid.Value = rule.Guid.ToString();
            ruleNode.SetAttributeNode(attrGuid);
            //Независимо в таблице
            XmlAttribute attrIndepended = _tmpxmldoc.CreateAttribute("independed");
            attrIndepended.Value = independed.ToString();
            ruleNode.SetAttributeNode(attrIndepended);
            //Цвет
            if (rule.ColorARGB != 0)
            {
                // A color of zero is not written, so on load a rule without the attribute keeps
                // its default color.
                XmlAttribute attrColor = _tmpxmldoc.CreateAttribute("color");
                attrColor.Value = rule.ColorARGB.ToString(CultureInfo.InvariantCulture);
                ruleNode.SetAttributeNode(attrColor);
            }
            
            //DataSource
            XmlElement dataSourceNode = CreateDataSourceNode(rule.Source);
            ruleNode.AppendChild(dataSourceNode);

            //Фильтры
            if (rule.FilterIsSet())
            {
                var filterNode = CreateFieldFilterNode(rule.FieldFilter);
                ruleNode.AppendChild(filterNode);
            }
            
            // Если правило не является таблицей, то сохраняем
            // свойства группировки, сумирования и сортировки
            // Легаси для Discontinued функционала
            if (!rule.IsTable())
            {
                // Признак  группировки
                var groupByNode = _tmpxmldoc.CreateElement("GroupBy");
                groupByNode.InnerText = rule.GroupBy.ToString(CultureInfo.InvariantCulture);
                ruleNode.AppendChild(groupByNode);

                // Признак  суммирования
                var sumNode = _tmpxmldoc.CreateElement("Sum");
                sumNode.InnerText = rule.Sum.ToString(CultureInfo.InvariantCulture);
                ruleNode.AppendChild(sumNode);

                // Сортировать по 
                var orderByNode = _tmpxmldoc.CreateElement("OrderBy");
                orderByNode.InnerText = rule.OrderBy.ToString(CultureInfo.InvariantCulture);
                ruleNode.AppendChild(orderByNode);

                // Сортировка по убыванию
                var orderByDescNode = _tmpxmldoc.CreateElement("OrderByDesc");
                orderByDescNode.InnerText = rule.OrderByDesc.ToString(CultureInfo.InvariantCulture);
                ruleNode.AppendChild(orderByDescNode);
            }

            return ruleNode;
        }

        /// <summary>
        /// Builds the DataSource element: custom settings first when the source can serialize them,
        /// then the id attribute and the source document reference. On load, CreateDataSource reads
        /// that document reference only for independent rules.
        /// </summary>
        private XmlElement CreateDataSourceNode(IRuleDataSource ds)
        {
            XmlElement dataSourceNode = _tmpxmldoc.CreateElement("DataSource");

            var serializer = ds as ICustomSettingsSerializer;
            if(serializer != null)
            {
                var customSettingsNode = _tmpxmldoc.CreateElement("CustomSettings");
                customSettingsNode.InnerXml = serializer.CustomSettingsToXML();
                dataSourceNode.AppendChild(customSettingsNode);
            }

            XmlAttribute dataSourceIdAttr = _tmpxmldoc.CreateAttribute("id");
            dataSourceIdAttr.Value = ds.ID;
            dataSourceNode.SetAttributeNode(dataSourceIdAttr);

            //Document
            XmlElement documentNode = CreateDocumentNode(ds.Document);
            dataSourceNode.AppendChild(documentNode);

            return dataSourceNode;
        }
        private XmlElement CreateDocumentNode(IDocumentBase doc)
        {
            XmlElement documentNode = _tmpxmldoc.CreateElement("Document");

            XmlAttribute moduleAttr = _tmpxmldoc.CreateAttribute("module");
            moduleAttr.Value = doc.ModuleID;
            documentNode.SetAttributeNode(moduleAttr);

            XmlAttribute idAttr = _tmpxmldoc.CreateAttribute("id");
            idAttr.Value = doc.ID;
            documentNode.SetAttributeNode(idAttr);
            return documentNode;
        }

        private XmlElement CreateFieldFilterNode(FieldFilter fieldFilter)
        {
            XmlElement filterNode = _tmpxmldoc.CreateElement("FieldFilter");
            // The type is stored as its namespace-qualified name without the assembly, and
            // CreateRule passes that name to Type.GetType. The value attribute holds the filter's
            // text form.
            filterNode.SetAttribute("type", fieldFilter.GetType().ToString());
            filterNode.SetAttribute("value", fieldFilter.ToString());
            return filterNode;
        }

        /// <summary>
        /// Rebuilds a rule from its XML element in stages: the data source, the rule object with
        /// its stored GUID, the nested child rules, then the filter and legacy flags. Child rules
        /// are created with this rule as their master, so their data sources can come from it.
        /// </summary>
        private IRule CreateRule(XmlNode rulenode, IRule masterRule)
        {
            var independed = GetAttrValueAsBoolean(rulenode, "independed", false);

            IRuleDataSource ds = null;
            IRule newRule = null;

            foreach (XmlNode childNode in rulenode.ChildNodes)
            {
                if (childNode.Name == "DataSource")
                {
                    // Dependent rules take their data source from the master's table source, and
                    // independent ones from their own stored document. Top-level rules are saved
                    // with independed true, so the root's Source, which throws, is not read for
                    // them.
                    ds = CreateDataSource(childNode, independed ? null : masterRule.Source as ITableDataSource);
                }
            }
            // An empty id, which is what an element without the attribute gives, uses the Rule
            // constructor without a GUID. Otherwise the stored GUID is kept, so RestoreLayout and
            // GUID filters can find this rule again.
            string ruleGuid = ((XmlElement) rulenode).GetAttribute("id");
            if (ruleGuid != "")
            {
                Guid guid = new Guid(ruleGuid);
                newRule = new Rule(masterRule, ds, false, guid);
            }
            else
            {
                newRule = new Rule(masterRule, ds, false);
            }
            newRule.Name = ((XmlElement)rulenode).GetAttribute("name"); 

            // Цвет
            var colorStr = ((XmlElement)rulenode).GetAttribute("color");
            if (colorStr != "")
            {
                newRule.ColorARGB = Convert.ToInt32(colorStr);
            }

            // Children are rebuilt after their parent exists. Each child's independence is read
            // again from its own element and passed to AddChildRule.
            foreach (XmlNode childNode in rulenode.ChildNodes)
            {
                if (childNode.Name == "Rule")
                {
                    var r = CreateRule(childNode, newRule);
                    var indep = GetAttrValueAsBoolean(childNode, "independed", false);
                    newRule.AddChildRule(r, indep);
                }
            }

            // Применение фильтра для правила. Легаси от DataFilter
            var dataFilterNode = rulenode.SelectSingleNode("FieldFilter");
            if (dataFilterNode != null)
            {
                string filterTypeName = ((XmlElement)dataFilterNode).GetAttribute("type");
                string filterStringValue = ((XmlElement)dataFilterNode).GetAttribute("value");
                // Type.GetType returns null for a name it cannot resolve. Such filters, and any
                // type other than the three checked below, are dropped without notice.
                var filterType = Type.GetType(filterTypeName);

                // String and script filters are restored from their text. GUID filters parse the
                // text as the GUID of the rule they filter by, and a malformed value throws.
                if (filterType == typeof(StringFieldFilter) || filterType == typeof(JsFieldFilter))
                {
                    newRule.SetFilter(filterStringValue);
                }
                else if (filterType == typeof(GuidFieldFilter))
                {
                    newRule.SetFilter(new Guid(filterStringValue));
                }
            }

            // Применение группировки для правила.
            // Легаси для Discontinued функционала
            var groupByNode = rulenode.SelectSingleNode("GroupBy");
            // These elements appear only for non-table rules, as CreateRuleNode writes them.
            // bool.Parse throws on any text other than True or False.
            if (groupByNode != null)
            {
                newRule.GroupBy = bool.Parse(groupByNode.InnerText);
            }

            // Применение суммирования для правила.
            // Легаси для Discontinued функционала
            var sumNode = rulenode.SelectSingleNode("Sum");
            if (sumNode != null)
            {
                newRule.Sum = bool.Parse(sumNode.InnerText);
            }

            // Применение сортировки для правила.
            // Легаси для Discontinued функционала
            var orderByNode = rulenode.SelectSingleNode("OrderBy");
            if (orderByNode != null)
            {
                newRule.OrderBy = bool.Parse(orderByNode.InnerText);
            }
            
            // Применение признака сортировки для правила.
            // Легаси для Discontinued функционала
            var orderByDescNode = rulenode.SelectSingleNode("OrderByDesc");
            if (orderByDescNode != null)
            {
                newRule.OrderByDesc = bool.Parse(orderByDescNode.InnerText);
            }

            return newRule;
        }


        /// <summary>
        /// A missing attribute reads as an empty string, which makes TryParse fail, so defaultValue is
        /// returned. The node must be an XmlElement or the cast throws.
        /// </summary>
        private bool GetAttrValueAsBoolean(XmlNode node, string attributeName, bool defaultValue)
        {
            var result = false;
            if(!bool.TryParse(((XmlElement) node).GetAttribute(attributeName), out result))
            {
                result = defaultValue;
            }
            return result;
        }
        private IElement CreateDstElement(XmlNode boundToNode)
        {
            IElement result = null;

            IDstDocument doc = null;
            if (boundToNode.NodeType == XmlNodeType.Element)
            {
                var e = (XmlElement)boundToNode;
                string refGuid = e.GetAttribute("id");
                foreach (XmlNode childNode in e.ChildNodes)
                {
                    if (childNode.Name == "Document")
                    {
                        doc = CreateDstDocument(childNode);
                        break;
                    }
                }
                if (doc != null)
                {
                    result = doc.GetElement(refGuid);
                }
            }
            return result;
        }
        /// <summary>
        /// Asks the destination document manager for the document named by the module and id
        /// attributes; a node that is not an element gives null.
        /// </summary>
        private IDstDocument CreateDstDocument(XmlNode dstDocNode)
        {
            IDstDocument doc = null;
            if (dstDocNode.NodeType == XmlNodeType.Element)
            {
                var docElement = (XmlElement)dstDocNode;
                string id = docElement.GetAttribute("id");
                string moduleid = docElement.GetAttribute("module");
                doc = DstDocumentManager.CreateDocument(moduleid, id);
            }
            return doc;
        }

        /// <summary>
        /// With a master table source, the id names a field inside that source and any stored
        /// document is ignored. Otherwise the Document and CustomSettings children are read, and
        /// custom settings are applied only if the new source supports them. Without a Document
        /// child the result is null.
        /// </summary>
        private IRuleDataSource CreateDataSource(XmlNode dataSourceNode, ITableDataSource masterDS)
        {
            IRuleDataSource result = null;

            ISrcDocument doc = null;
            if (dataSourceNode.NodeType == XmlNodeType.Element)
            {
                XmlElement e = (XmlElement)dataSourceNode;
                string dataSourceId = e.GetAttribute("id");

                if(masterDS != null)
                {
                    result = masterDS.CreateFieldRuleDataSource(dataSourceId);
                } else
                {
                    string customSettings = null;
                    foreach(XmlNode childNode in dataSourceNode.ChildNodes)
                    {
                        switch(childNode.Name)
                        {
                            case "Document":
                                doc = CreateSrcDocument(childNode);
                                break;
                            case "CustomSettings": customSettings = childNode.InnerXml; break;
                        }
                    }
                
                    if (doc != null)
                    {
                        result = doc.CreateRuleDataSource(dataSourceId);
                        if (customSettings != null && result is ICustomSettingsSerializer)
                            ((ICustomSettingsSerializer)result).CustomSettingsFromXML(customSettings);

                        // Script sources get an execution context whose data accessor wraps this
                        // transformation.
                        if(result is ScriptRuleDataSource)
                        {
                            (result as ScriptRuleDataSource).SetScriptContext(new ScriptExecutionContext(new RuleDataAccessor(this)));
                        }
                    }
                }
            }
            return result;
        }
        private ISrcDocument CreateSrcDocument(XmlNode docNode)
        {
            ISrcDocument doc = null;
            if (docNode.NodeType == XmlNodeType.Element)
            {
                var docElement = (XmlElement)docNode;
                string id = docElement.GetAttribute("id");
                string moduleid = docElement.GetAttribute("module");
                // The module attribute must be the name of a SrcDocumentType member; any other
                // text makes Enum.Parse throw and aborts the load.
                var type = (SrcDocumentType)Enum.Parse(typeof (SrcDocumentType), moduleid);
                doc = SrcDocumentManager.CreateDocument(type, id);
            }
            return doc;
        }

        #region IRule Members

        /// <summary>
        /// Used by New, Load and Dispose. Rules are released and removed first, so the rule loop in
        /// CleanTemporary then finds nothing, and only the document managers do any work.
        /// </summary>
        public void Close()
        {
            ClearChilds();
            CloseDocuments();
        }

        /// <summary>
        /// Each rule gets MakeSafeToDestroy before the list is cleared.
        /// </summary>
        private void ClearChilds()
        {
            foreach (var rule in Childs)
            {
                rule.MakeSafeToDestroy();
            }
            Childs.Clear();
        }


        public IRule Parent
        {
            get { return null; }
        }

        public RuleList Childs
        {
            get { return _childs; }
        }


        /// <summary>
        /// Enumerated lazily on each use, so it always reflects the current tree.
        /// </summary>
        private IEnumerable<IRule> AllChilds
        {
            get { return GetAllChilds(this); }
        }

        /// <summary>
        /// Lists a level's rules first, then each child's descendants in turn. With top-level A and
        /// B, where A holds A1 and B holds B1, the order is A, B, A1, B1. The root itself is not
        /// included.
        /// </summary>
        private IEnumerable<IRule> GetAllChilds(IRule rule)
        {
            return rule.Childs.Concat(rule.Childs.SelectMany(GetAllChilds));
        }
            

        /// <summary>
        /// These tree operations are carried out by the top-level RuleList, which receives this
        /// root where it needs one.
        /// </summary>
        public IRule CloneRule(IRule rule, IElement bindingElement)
        {
            return _childs.CloneItem(rule, bindingElement, this);
        }

        public IRule FindRuleByElement(IElement element, RuleList ruleList)
        {
            return _childs.FindRuleByElement(element, ruleList);
        }

        public IRule FindRuleByPath(string path, RuleList ruleList)
        {
            return _childs.FindRuleByPath(path, ruleList);
        }


        public void DuplicateRule(IRule rule)
        {
            _childs.DuplicateItem(rule, rule.Parent, this);
        }

        public void CopyRule(IRule rule)
        {
            _childs.CreateClone(rule, rule.Parent, this);
        }

        public void RebindChildRules(IRule rule)
        {
            _childs.RebindChilds(rule);
        }

        public bool IsRoot()
        {
            return true;
        }

        public RuleModificationNotifier GetRuleModificationNotifier()
        {
            return _ruleModificationNotifier;
        }

        /// <summary>
        /// The independence flag is not stored at the root, because every top-level rule is
        /// independent.
        /// </summary>
        public void AddChildRule(IRule rule, bool ruleIsIndepended)
        {
            Childs.Add(rule);
        }

        /// <summary>
        /// The moved rule is removed before the target's index is read, so the index already
        /// reflects the removal. In [A, B, C], moving A after C leaves [B, C], finds C at 1,
        /// inserts at 2 and gives [B, C, A]. moveToRule must be in the list.
        /// </summary>
        public void MoveChildRule(IRule movedRule, IRule moveToRule, RuleInsertDirection direction)
        {
            Childs.Remove(movedRule);
            int index = Childs.IndexOf(moveToRule);
            if (direction == RuleInsertDirection.After)
                index++;
            Childs.Insert(index, movedRule);
        }

        /// <summary>
        /// Root children are always independent, which matches SaveToFile writing top-level rules
        /// with independed true.
        /// </summary>
        public bool CheckChildRuleIsIndependend(IRule rule)
        {
            return true;
        }

        /// <summary>
        /// The empty GUID stands for the root; the GUID searches start below it.
        /// </summary>
        public Guid Guid
        {
            get { return Guid.Empty; }
        }

        #endregion


        #region IRule Members

        /// <summary>
        /// Source location members have no meaning at the root and throw.
        /// </summary>
        public string SourceFileName
        {
            get { throw new NotSupportedException(); }
        }

        public string SourceSheetName
        {
            get { throw new NotSupportedException(); }
        }

        public string SourceRangeName
        {
            get { throw new NotSupportedException(); }
        }

        #endregion


        #region IRule Members

        public bool IsTable()
        {
            return true;
        }

        #endregion

        #region IRule Members


        /// <summary>
        /// The rule gets MakeSafeToDestroy before removal, as in ClearChilds; a null rule throws
        /// ArgumentNullException.
        /// </summary>
        public void RemoveChildRule(IRule rule)
        {
            if (rule == null)
                throw new ArgumentNullException("rule", "rule is null.");

            rule.MakeSafeToDestroy();
            Childs.Remove(rule);
        }

        /// <summary>
        /// Inserts before or after insertNear by its index; the independence flag is not used at
        /// the root. insertNear must be a direct child.
        /// </summary>
        public void InsertChildRule(IRule insertedRule, IRule insertNear, RuleInsertDirection direction, bool ruleIsIndepended)
        {
            int index = Childs.IndexOf(insertNear);
            if (direction == RuleInsertDirection.After)
                index++;
            Childs.Insert(index, insertedRule);
        }
        #endregion

        #region IRule Members


        /// <summary>
        /// Clears the names of top-level rules only; nested rules keep theirs.
        /// </summary>
        public void ResetFieldRuleNames()
        {
            foreach (IRule rule in Childs)
            {
                rule.Name = null;
            }
        }

        #endregion

        protected void OnModified(EventArgs e)
        {
            if (Modified != null)
                Modified(this, e);
        }
        public event EventHandler Modified;

        #region IExcelSheetReplace Members

        /// <summary>
        /// Each sheet operation builds a short-lived ExcelSheetReplacer over the current tree, so
        /// it also sees rules added since the last call.
        /// </summary>
        string IExcelSheetReplace.GetCurrentSheet()
        {
            return new ExcelSheetReplacer(this).GetCurrentSheet();
        }

        void IExcelSheetReplace.ReplaceSheet(string sheet)
        {
            new ExcelSheetReplacer(this).ReplaceSheet(sheet);
        }
        public int GetSheetCount()
        {
            return new ExcelSheetReplacer(this).GetSheetCount();
        }

        /// <summary>
        /// Collects every Excel data source at all depths of the tree, so the sheet those sources
        /// point at can be read or changed for all of them together.
        /// </summary>
        private class ExcelSheetReplacer
        {
            private readonly Transformation _tf;

            public ExcelSheetReplacer(Transformation tf)
            {
                _tf = tf;
            }

            private IEnumerable<string> Sheets
            {
                get
                {
                    // Distinct sheet names over all Excel sources; GetSheetCount counts them.
                    return GetExcelRuleDataSources().Select(ds => ds.ExcelRangeAddress.SheetName).Distinct();
                }
            }

            private IEnumerable<Excel.ExcelRuleDataSource> GetExcelRuleDataSources()
            {
                return _tf.AllChilds.Select(r => r.Source).OfType<Excel.ExcelRuleDataSource>();
            }

            /// <summary>
            /// Moves every Excel source in the tree to the named sheet, whatever sheet each one
            /// used before.
            /// </summary>
            public void ReplaceSheet(string sheet)
            {
                foreach (var ds in GetExcelRuleDataSources())
                {
                    ds.ReplaceSheetUnsafe(sheet);
                }
            }

            /// <summary>
            /// Single throws InvalidOperationException unless the Excel sources use exactly one
            /// distinct sheet, including when there are no Excel sources at all.
            /// </summary>
            public string GetCurrentSheet()
            {
                return Sheets.Single();
            }

            [Conditional("DEBUG")]
            private void AssertSingleDocSingleSheet()
            {
                var docs = _tf.GetSrcDocumentList().OfType<Excel.ExcelSrcDocument>().ToList();
            }

            public int GetSheetCount()
            {
                return Sheets.Count();
            }
        }

        #endregion

        /// <summary>
        /// Runs one transfer for the transformation. It wraps the rule tree in an execution context
        /// with a progress reporter and picks module or file output. It can also move the work onto
        /// a BackgroundWorker, whose progress and completion are forwarded to the transformation's
        /// events.
        /// </summary>
        private class Transfer
        {
            private readonly Transformation _tf;
            /// <summary>
            /// Converter passed in by the asynchronous module path; null otherwise, in which case
            /// the core creates one.
            /// </summary>
            private PriledorConverter _conv;
            public Transfer(Transformation tf)
            {
                _tf = tf;
            }
            /// <summary>
            /// A new worker is made for each call, and its progress and completion go to this
            /// transfer's handlers.
            /// </summary>
            private BackgroundWorker CreateBackgroundWorker()
            {
                var worker = new BackgroundWorker
                                 {
                                     WorkerReportsProgress = true
                                 };

                worker.ProgressChanged += worker_ProgressChanged;
                worker.RunWorkerCompleted += worker_RunWorkerCompleted;
                return worker;
            }

            /// <summary>
            /// Script state is cleared before the transformation's handlers see the result.
            /// BackgroundWorker raises this event also when DoWork threw, with the exception in
            /// e.Error.
            /// </summary>
            private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
            {
                ScriptStaticObjects.Clear();
                _tf.OnTransferCompleted(sender, e);
            }

            private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
            {
                _tf.OnTransferProgressChanged(sender, e);
            }

            /// <summary>
            /// Stores the converter before starting the worker, so the core uses it and disposes it
            /// when the work ends.
            /// </summary>
            public void DoTransferToModuleAsync(TransformationProperties transformationProperties, PriledorConverter conv)
            {
                _conv = conv;
                var worker = CreateBackgroundWorker();
                worker.DoWork += DoTransferToModule;
                worker.RunWorkerAsync(transformationProperties);
            }
            public void DoTransferToFileAsync(TransformationProperties transformationProperties, string fileName)
            {
                var worker = CreateBackgroundWorker();
                worker.DoWork += DoTransferToFile;
                // RunWorkerAsync carries a single argument, so the file name and the properties
                // travel as a pair that the DoWork handler unpacks.
                worker.RunWorkerAsync(new KeyValuePair<string, TransformationProperties>(fileName, transformationProperties));
            }
            /// <summary>
            /// Synchronous variant: the progress reporter has no worker behind it.
            /// </summary>
            public void DoTransferToModule(TransformationProperties transformationProperties)
            {
                var transferExecutionContext = new TransferExecutionContext(new RuleAccessor(_tf), new ProgressReporter());
                DoTransferToModule(transformationProperties, transferExecutionContext);
            }
            
            public void DoTransferToFile(TransformationProperties transformationProperties, string fileName)
            {
                var transferExecutionContext = new TransferExecutionContext(new RuleAccessor(_tf), new ProgressReporter());
                DoTransferToFile(transformationProperties, fileName, transferExecutionContext);
            }

            public string DoTransferToString(TransformationProperties transformationProperties)
            {
                var transferExecutionContext = new TransferExecutionContext(new RuleAccessor(_tf), new ProgressReporter());
                // The temporary file is deleted in finally, so it is removed whether the transfer
                // succeeds or throws.
                string temp = Path.GetTempFileName();
                try
                {
                    DoTransferToFile(transformationProperties, temp, transferExecutionContext);

                    return File.ReadAllText(temp);
                }
                finally
                {
                    File.Delete(temp);
                }
            }

            /// <summary>
            /// DoWork handler running on a pool thread. The reporter wraps the worker that raised
            /// the event, so progress reaches ProgressChanged.
            /// </summary>
            private void DoTransferToModule(object sender, DoWorkEventArgs e)
            {
                var properties = (TransformationProperties)e.Argument;
                var transferExecutionContext = new TransferExecutionContext(new RuleAccessor(_tf), new ProgressReporter(sender as BackgroundWorker));
                DoTransferToModule(properties, transferExecutionContext);
            }
            private void DoTransferToFile(object sender, DoWorkEventArgs e)
            {
                var param = (KeyValuePair<string, TransformationProperties>)e.Argument;
                var properties = param.Value;
                string fileName = param.Key;

                var transferExecutionContext = new TransferExecutionContext(new RuleAccessor(_tf), new ProgressReporter(sender as BackgroundWorker));
                DoTransferToFile(properties, fileName, transferExecutionContext);
            }

            /// <summary>
            /// Core module transfer. Documents are grouped by module, and for each module the
            /// converter is pointed at it. Unless each document gets its own package, the module's
            /// documents are wrapped in one batch, committed on success and aborted on any
            /// exception, which is then rethrown. Afterwards related documents may be attached, and
            /// the resulting document is shown or reported.
            /// </summary>
            private void DoTransferToModule(TransformationProperties transformationProperties, TransferExecutionContext transferExecutionContext)
            {
                DstDocument gtdDoc = null;
                // The converter, whether passed in or newly created, is disposed when this block
                // ends, including on exceptions.
                using (var conv = _conv ?? new PriledorConverter())
                {
                    // Fixed converter settings: no dialogs, the multiple-files source mode, the
                    // batch destination mode and the old XML transformation mode.
                    conv.withDialogs = 0;
                    conv.srcTransferMode = (int)CONVLib.TevTransferMode.ttmMultipleFilesEx;
                    conv.destTransferMode = (int)CONVLib.TevTransferMode.ttmBatch;
                    conv.transformMode = (int)CONVLib.TevTransformationMode.tmOldXml;
                    var dstDocumentList = _tf.GetFilteredDstDocumentList(transformationProperties);
                    var modules = _tf.GetModuleIdList(dstDocumentList);
                    // The full list is scanned once for each module and documents of other modules
                    // are skipped, so each document is transferred once, inside its own module's
                    // batch.
                    foreach (var module in modules)
                    {
                        conv.destUnit = module;
                        if (!transformationProperties.EveryDocumentIntoOwnPackage)
                        {
                            conv.BeginBatchTransfer();
                        }

                        try
                        {
                            foreach (DstDocument doc in dstDocumentList)
                            {
                                if (doc.ModuleID != module)
                                {
                                    continue;
                                }

                                transferExecutionContext.ProgressReporter.ReportProgress(0, "Обработка документа " + doc.Description);
                                // Tracks the last document processed; if no binding happens later,
                                // this is the document that may be shown at the end.
                                gtdDoc = doc;
                                logger.AddMessage(string.Format("Начало переноса данных в документ '{0}'", doc.Description), LogMessageType.SimpleMessage, LogMessageCreater.DocTransfer);

                                // With several sheets selected, the document is produced once per
                                // sheet and all copies go to the module together.
                                if (transformationProperties.FromMultipleSheets)
                                {
                                    DoTransferToModuleForMultipleSheets(doc, conv, transformationProperties, transferExecutionContext);
                                }
                                else
                                {
                                    doc.DoTransfer(conv, transformationProperties, transferExecutionContext);
                                }
                            }
                        }
                        catch
                        {
                            if (!transformationProperties.EveryDocumentIntoOwnPackage)
                            {
                                conv.AbortBatchTransfer();
                            }
                            throw;
                        }

                        if (!transformationProperties.EveryDocumentIntoOwnPackage)
                        {
                            conv.CommitBatchTransfer();
                        }

                        // After a module whose ID contains a fixed text, the thread pauses for two
                        // seconds before the next module.
                        if(module.Contains("Declarant"))
                        {
                            Thread.Sleep(2000);
                        }
                    }

                    // Runs once all modules are done. When binding happens, the document kept for
                    // display becomes the one GetGtdDocument finds.
                    var docsBindHelper = new DocsBindHelper(dstDocumentList);
                    if (docsBindHelper.BindDocs())
                    {
                        gtdDoc = docsBindHelper.GetGtdDocument();
                    }
                }

                // Nothing is shown when each document went into its own package or no document was
                // processed. Otherwise the thread waits five seconds and shows the document,
                // unless it belongs to one fixed module ID. For that module, only documents of one
                // fixed type raise TransferCompletedWithoutShowDoc, which carries the document's
                // type, name and foreign ids.
                if(gtdDoc != null && !transformationProperties.EveryDocumentIntoOwnPackage)
                {
                    Thread.Sleep(5000);
                    if(gtdDoc.ModuleID != "Declarant.clsXMLConverterService")
                    {
                        gtdDoc.ShowDocument();
                    }
                    else if(gtdDoc.DocTypeId == "gcSpec")
                    {
                        _tf.OnTransferCompletedWithoutShowDoc(this,
                                                             new TransferCompleteEventArgs(gtdDoc.DocTypeId, gtdDoc.Name,
                                                                                          gtdDoc.ForeignIds));
                    }
                }
            }

            /// <summary>
            /// Each sheet's XML is saved to its own temporary file, and the whole set goes to the
            /// module in one call. The files are deleted afterwards, even when the transfer throws,
            /// and errors while deleting are ignored.
            /// </summary>
            private void DoTransferToModuleForMultipleSheets(DstDocument dstDoc, PriledorConverter conv, TransformationProperties transformationProperties, TransferExecutionContext transferExecutionContext)
            {
                // ToArray runs the sheet loop to the end, so the sheets are switched, every XML is
                // built and the original sheet is restored before the module sees the files.
                var files = GenerateTmpFiles(DoTransferForMultipleSheets(new DstDocument[] { dstDoc }, transformationProperties, transferExecutionContext)).ToArray();
                try
                {
                    dstDoc.DoTransferToModule(files, conv, transferExecutionContext);
                }
                finally
                {
                    foreach(var fn in files)
                    {
                        try
                        {
                            File.Delete(fn);
                        } catch
                        {
                        }
                    }
                }
            }
            /// <summary>
            /// Lazy: each file is created and saved only when the enumeration reaches it.
            /// </summary>
            private IEnumerable<string> GenerateTmpFiles(IEnumerable<XmlDocument> xmlDocs)
            {
                foreach (var doc in xmlDocs)
                {
                    string filename = Path.GetTempFileName();
                    doc.Save(filename);
                    yield return filename;
                }
            }

            /// <summary>
            /// With no destination documents nothing is written and fileName is not created.
            /// Multiple sheets, or more than one document, produce a single Package file holding
            /// every generated document. Exactly one document on one sheet writes its own output
            /// directly.
            /// </summary>
            private void DoTransferToFile(TransformationProperties transformationProperties, string fileName, TransferExecutionContext transferExecutionContext)
            {
                var dstDocumentList = _tf.GetFilteredDstDocumentList(transformationProperties);

                if (dstDocumentList.Count == 0)
                    return;

                if(transformationProperties.FromMultipleSheets)
                {
                    var xmlDocs = DoTransferForMultipleSheets(dstDocumentList, transformationProperties, transferExecutionContext).ToArray();

                    CreatePackage(fileName, xmlDocs);
                }
                else if (dstDocumentList.Count > 1)
                {
                    var xmlDocs = DoTransferForMultipleDstDocs(dstDocumentList, transformationProperties, transferExecutionContext).ToArray();
                    
                    CreatePackage(fileName, xmlDocs);
                }
                else
                {
                    DoTransferToSingleFile(fileName, dstDocumentList[0] as DstDocument, transformationProperties, transferExecutionContext);
                }
            }
            private void DoTransferToSingleFile(string fileName, DstDocument dstDoc, TransformationProperties transformationProperties, TransferExecutionContext transferExecutionContext)
            {
                dstDoc.DoTransferToFile(fileName, transformationProperties, transferExecutionContext);
            }
            /// <summary>
            /// Each generated document's root element is imported into a new document under a
            /// Package root, in input order; the input documents themselves are left unchanged.
            /// </summary>
            private void CreatePackage(string packageFileName, XmlDocument[] xmlDocs)
            {
                var resultDoc = new XmlDocument();

                var packageElement = resultDoc.CreateElement("Package");
                resultDoc.AppendChild(packageElement);

                foreach (var doc in xmlDocs)
                {
                    packageElement.AppendChild(resultDoc.ImportNode(doc.DocumentElement, true));
                }

                resultDoc.Save(packageFileName);
            }

            /// <summary>
            /// Lazy projection: nothing is transferred until the caller enumerates it, which
            /// DoTransferToFile does with ToArray.
            /// </summary>
            private IEnumerable<XmlDocument> DoTransferForMultipleDstDocs(DstDocumentList dstDocumentList, TransformationProperties transformationProperties, TransferExecutionContext transferExecutionContext)
            {
                return dstDocumentList.Cast<DstDocument>().Select(doc =>  doc.DoTransferToXmlDOM(transformationProperties, transferExecutionContext));
            }

            private IEnumerable<XmlDocument> DoTransferForMultipleSheets(IEnumerable<IDstDocument> dstDocs, TransformationProperties transformationProperties, TransferExecutionContext transferExecutionContext)
            {
                // Read before the loop so the finally block can switch back to it. It throws
                // unless the Excel sources share exactly one sheet.
                var currentSheet = ((IExcelSheetReplace) _tf).GetCurrentSheet();
                var selectedSheets = transformationProperties.SelectedSheets;
                // All documents are produced for the first selected sheet, then for the next one.
                // With two sheets and documents D1 and D2, the output order is D1, D2, D1, D2.
                // The current sheet comes back also when a transfer throws.
                try
                {
                    foreach (string sheet in selectedSheets)
                    {
                        ((IExcelSheetReplace) _tf).ReplaceSheet(sheet);
                        foreach (var dstDoc in dstDocs)
                        {
                            yield return ((DstDocument)dstDoc).DoTransferToXmlDOM(transformationProperties, transferExecutionContext);
                        }
                    }
                }
                finally
                {
                    ((IExcelSheetReplace) _tf).ReplaceSheet(currentSheet);
                }
            }

            /// <summary>
            /// Attaches related documents to a single main document after a module transfer,
            /// through a COM object. Main documents are recognised by a fixed type id, and the
            /// documents to attach by a fixed module id.
            /// </summary>
            private class DocsBindHelper
            {
                private DstDocumentList _dstDocs;
                private DstDocumentList _dstGtds;
                private DstDocumentList _dstFDocs;

                public DocsBindHelper(DstDocumentList dstDocs)
                {
                    _dstDocs = dstDocs;
                    _dstGtds = new DstDocumentList();
                    _dstFDocs = new DstDocumentList();
                }

                public bool BindDocs()
                {
                    CreateDocumentLists();
                    // Attaching runs only with exactly one main document and at least one document
                    // to attach; otherwise nothing is attached and BindDocs returns false.
                    if(_dstGtds.Count == 1 && _dstFDocs.Count > 0)
                    {
                        Bind();
                        return true;
                    }
                    return false;
                }
                private void CreateDocumentLists()
                {
                    CreateGtdList();
                    CreateFDocList();
                }
                private void CreateGtdList()
                {
                    foreach(DstDocument dstDoc in _dstDocs)
                    {
                        if(dstDoc.DocTypeId == "gcGTD")
                        {
                            _dstGtds.Add(dstDoc);
                        }
                    }
                }
                private void CreateFDocList()
                {
                    foreach (DstDocument dstDoc in _dstDocs)
                    {
                        if (dstDoc.ModuleID == "Declarant.clsXMLConverterEDDocsService")
                        {
                            _dstFDocs.Add(dstDoc);
                        }
                    }
                }

                private void Bind()
                {
                    var gtdDoc = _dstGtds[0] as DstDocument;
                    // The main document's first foreign id, trimmed, is used as the folder id; an
                    // empty foreign id list makes the indexer throw.
                    var gtdID = gtdDoc.ForeignIdList[0].Trim();
                    // The class is looked up by ProgID and instantiated once for all the
                    // attachments.
                    Type t = DstModuleInvoker.GetTypeFromProgID("Declarant.clsPRILEDOR_Dcl");
                    object ob = Activator.CreateInstance(t);
                    try
                    {
                        foreach(DstDocument dstDoc in _dstFDocs)
                        {
                            // The document id is the text before the first space: "123 abc" gives
                            // "123".
                            var docID = GetDocId(dstDoc.ForeignIdList[0]);
                            // AttachEDDocToFolder( FolderObjectID, EDDocObjectID, DeleteFromFlowAtCompleting, IsPrivate ) 
                            /*
                             *  Описание параметров функции AttachEDDocToFolder :

                                FolderObjectID (Строка) - идентификатор папки, в которую нужно включить документ (в настоящий момент, это идентификатор декларации);
                                EDDocObjectID (Строка) - идентификатор документа, который нужно включить в папку;
                                DeleteFromFlowAtCompleting (Необязательный. Число) - удалить запись о документе из таблицы потока на формате "Обработка предприятием". Если не указано, то 0 - не удалять;
                                IsPrivate (Необязательный. Число) - устанавливает признак закрытости карточки документа для обработки на формате ПД. В настоящий момент поддерживается только при DeleteFromFlowAtCompleting равном 0. Если не указано, то 0.

                                Возвращаемое значение:
                                 0 - привязка прошла успешно,
                                -1 - ошибка установления соединения с БД,
                                -2 - нет привязки либо не задана папка,
                                -3 - по каждому из документов привязка не выполняется. 
                             */
                            object[] param = new object[] { gtdID, docID };
                            var result = t.InvokeMember("AttachEDDocToFolder", BindingFlags.InvokeMethod, null,
                                                        ob, param);

                            // Only a zero result is logged. Any other return code passes without a
                            // message, and the loop goes on with the next document.
                            if((int)result == 0)
                            {
                                string message = string.Format("Документ '{0}' привязан к декларации '{1}'", docID,
                                                               gtdID);

                                logger.AddMessage(message, LogMessageType.SimpleMessage,
                                                  LogMessageCreater.DocTransfer);
                            }
                        }
                    }
                    finally 
                    {
                        // The COM object is released in finally, so this happens even when an
                        // attach call throws.
                        if(ob != null && Marshal.IsComObject(ob))
                            Marshal.ReleaseComObject(ob);
                    }
                }

                private string GetDocId(string id)
                {
                    return id.Split(' ')[0].Trim();
                }

                /// <summary>
                /// Returns the first document with the main type id, or null. When BindDocs has
                /// returned true, exactly one such document exists.
                /// </summary>
                public DstDocument GetGtdDocument()
                {
                    foreach(DstDocument dstDoc in _dstDocs)
                    {
                        if(dstDoc.DocTypeId == "gcGTD")
                        {
                            return dstDoc;
                        }
                    }

                    return null;
                }
            }
        }

        #region IRule interface

        /// <summary>
        /// Получает источник данных
        /// </summary>
        public IRuleDataSource Source
        {
            // The root has no data source. This and the other rule-level members below throw
            // NotSupportedException. The GUID and Origin searches and AllChilds start at Childs,
            // so they never touch these members on the root.
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Получает ссылку на узел ДД в нужном активном документе приемника, куда происходит перенос
        /// или null, если ссылка не задана
        /// </summary>
        public IElement BoundTo
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public void MakeSafeToDestroy()
        {
            throw new NotSupportedException();
        }

        public SrcDocumentType SourceModuleType
        {
            get { throw new NotSupportedException(); }
        }

        public string SourceModuleName
        {
            get { throw new NotSupportedException(); }
        }

        public string SourceTypeName
        {
            get { throw new NotSupportedException(); }
        }

        public string SourcePath
        {
            get { throw new NotSupportedException(); }
        }

        public string DestinationModuleName
        {
            get { throw new NotSupportedException(); }
        }

        public string DestinationDocumentName
        {
            get { throw new NotSupportedException(); }
        }

        public string DestinationPath
        {
            get { throw new NotSupportedException(); }
        }

        public string GetDescription()
        {
            throw new NotSupportedException();
        }

        public string GetValue()
        {
            throw new NotSupportedException();
        }

        public string GetCurrentCellName()
        {
            throw new NotSupportedException();
        }

        public object GetCurrentCell()
        {
            throw new NotSupportedException();
        }

        public void MoveFirst(TransferExecutionContext transferExecutionContext)
        {
            throw new NotSupportedException();
        }

        public void MoveNext()
        {
            throw new NotSupportedException();
        }

        public bool EOF
        {
            get { throw new NotSupportedException(); }
        }

        public void Bind(IElement elementBindTo, RuleBindingDirection direction)
        {
            throw new NotSupportedException();
        }

        public void Unbind()
        {
            throw new NotSupportedException();
        }

        public FieldFilter FieldFilter
        {
            get { throw new NotSupportedException(); }
        }

        public void SetFilter(Guid guidOfRuleFilterBy)
        {
            throw new NotSupportedException();
        }

        public void SetFilter(string filter)
        {
            throw new NotSupportedException();
        }

        public string GetFilterDisplayValue(RuleAccessor ruleAccessor)
        {
            throw new NotSupportedException();
        }

        public void ClearFilter()
        {
            throw new NotSupportedException();
        }

        public bool FilterIsSet()
        {
            throw new NotSupportedException();
        }

        public bool GroupBy
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public bool Sum
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public bool OrderByDesc
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public bool OrderBy
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public void MoveToAnotherRuleChilds(IRule anotherRuleListOwner)
        {
            throw new NotSupportedException();
        }

        public Guid Origin
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public bool UnfindedField
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }
        #endregion

        /// <summary>
        /// The same list as Childs, exposed under the interface's name.
        /// </summary>
        public EnhancedBindingList<IRule> ChildsAsEnhanceBindingList
        {
            get { return Childs; }
        }

        #region IDisposable Members

        /// <summary>
        /// Disposing closes the scheme: rules are released, temporary data is dropped, and all
        /// source and destination documents are closed.
        /// </summary>
        public void Dispose()
        {
            Close();
        }

        #endregion
    }
}
