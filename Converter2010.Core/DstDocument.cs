/*
 * Turns a destination XSD schema into an element tree and writes transferred data as XML shaped by
 * that tree, then hands the XML to the destination module. SchemaRoot compiles the schema lazily,
 * and Open builds the tree through CreateElement, recording each element by its path for
 * GetElement and GetElementByDataField. DoTransfer runs DoTransferToFile, which calls
 * DoTransferToXmlDOM, then passes the saved file to DoTransferToModule, which collects the ids the
 * module returns. DoTransferToXmlDOM writes through WriteItems, WriteTable and WriteField, then
 * runs any post-transform XSL files. Close drops only the tree, so the next access rebuilds it
 * from the cached schema root.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Xsl;

namespace Converter2010.Core
{
    /// <summary>
    /// A destination document described by an XSD schema. Open builds the element tree from the
    /// schema: complex elements become TableElements, simple ones FieldElements. A transfer
    /// walks that tree with the rules bound to it and writes the document's XML.
    /// </summary>
    public class DstDocument : IDstDocument
    {
        private readonly DstModule _module;
        private readonly string _id;
        private readonly string _schemaFileName;
        /// <summary>
        /// Cached after the first compile and kept across Close, so reopening rebuilds only the
        /// element tree.
        /// </summary>
        private XmlSchemaElement _schemaRoot;
        private string _name;
        /// <summary>
        /// Null means the tree is not built; Open tests it to build only once.
        /// </summary>
        private TableElement _root;
        /// <summary>
        /// Maps each element's GetPath() to the element; filled by CreateElement during Open and
        /// null again after Close.
        /// </summary>
        private Dictionary<string, IElement> _elements;
        /// <summary>
        /// The list object is never replaced, only cleared and refilled by DoTransferToModule, so a
        /// reference taken from ForeignIdList stays current.
        /// </summary>
        private readonly List<string> _foreignIdList = new List<string>();

        public DstDocument(DstModule module, string id, string schemaFileName)
        {
            _module = module;
            _id = id;
            _schemaFileName = schemaFileName;
        }

        public string ID { get { return _id; } }

        public string ModuleID { get { return _module.ProgId; } }

        public string ModuleName { get { return _module.Name; } }

        public string Name
        {
            // Setting null brings back the fallback to Description.
            get { return _name ?? Description; }
            set { _name = value; }
        }

        public string Description
        {
            get
            {
                // Reading this compiles the schema if that has not happened yet; with no
                // documentation the document id is shown.
                return GetDocumentation(SchemaRoot) ?? _id;
            }
        }

        public string DocTypeId { get { return _id; } }

        public string SchemaFileName { get { return _schemaFileName; } }

        /// <summary>
        /// The ids that the module gave the transferred document.
        /// </summary>
        public List<string> ForeignIdList { get { return _foreignIdList; } }

        /// <summary>
        /// For ids "12" and "15" this gives "12;15"; an empty list gives an empty string.
        /// </summary>
        public string ForeignIds { get { return string.Join(";", _foreignIdList); } }

        public IElement Root
        {
            get
            {
                // Opening on demand lets callers use Root without calling Open first.
                Open();
                return _root;
            }
        }

        public override string ToString()
        {
            return Description;
        }

        public void Open()
        {
            if (_root != null)
                return;

            // The schema's root element must have complex content with a sequence, choice or all
            // group, since only then does CreateElement return a TableElement for the cast.
            _elements = new Dictionary<string, IElement>();
            _root = (TableElement)CreateElement(SchemaRoot, null);
        }

        public void Close()
        {
            // The compiled schema root and the foreign id list survive Close.
            _root = null;
            _elements = null;
        }

        public IElement GetElement(string path)
        {
            Open();
            IElement element;
            // An unknown path gives null rather than an exception.
            return _elements.TryGetValue(path, out element) ? element : null;
        }

        /// <summary>
        /// Like GetElement, but also takes a path given without the root element.
        /// </summary>
        public IElement GetElementByDataField(string path)
        {
            // The first GetElement call has opened the document, so _root is set here; leading
            // slashes are trimmed, so "Head/Date" and "/Head/Date" are both tried as the root's
            // path plus "/Head/Date".
            return GetElement(path) ?? GetElement(_root.GetPath() + "/" + path.TrimStart('/'));
        }

        #region schema

        /// <summary>
        /// The schema's root element, compiled once for the description and the element tree.
        /// </summary>
        private XmlSchemaElement SchemaRoot
        {
            get
            {
                if (_schemaRoot == null)
                {
                    var schemaSet = new XmlSchemaSet();
                    // A null target namespace lets the set take the namespace declared in the
                    // file; Compile fills ElementSchemaType, which CreateElement needs.
                    schemaSet.Add(null, _schemaFileName);
                    schemaSet.Compile();
                    // First() throws when the schema declares no global element.
                    _schemaRoot = schemaSet.GlobalElements.Values.Cast<XmlSchemaElement>().First();
                }
                return _schemaRoot;
            }
        }

        private IElement CreateElement(XmlSchemaElement schemaElement, IElement parent)
        {
            // Only the local part of the name is used, so the written XML carries no namespace.
            string name = schemaElement.QualifiedName.Name;
            string description = GetDocumentation(schemaElement) ?? name;
            var complexType = schemaElement.ElementSchemaType as XmlSchemaComplexType;
            IElement element;

            // Complex types with simple or empty content have no group particle and become fields.
            if (complexType != null && complexType.ContentTypeParticle is XmlSchemaGroupBase)
            {
                // An anonymous complex type has a null Name, passed on as an empty string.
                var table = new TableElement(this, name, description, complexType.Name ?? "", parent);
                element = table;
                // Two elements with the same path leave only the later one in the dictionary.
                _elements[element.GetPath()] = element;
                // Only element items of the group are taken; nested groups and wildcards inside it
                // are skipped.
                foreach (var child in ((XmlSchemaGroupBase)complexType.ContentTypeParticle).Items.OfType<XmlSchemaElement>())
                    table.Items.Add(CreateElement(child, table));
            }
            else
            {
                // The type is the XmlTypeCode name, such as "String" or "Date", or empty when the
                // element has no schema type.
                string type = schemaElement.ElementSchemaType != null ? schemaElement.ElementSchemaType.TypeCode.ToString() : "";
                element = new FieldElement(this, name, description, type, schemaElement.MinOccurs, parent, IsMainField(schemaElement));
                _elements[element.GetPath()] = element;
            }
            return element;
        }

        private static string GetDocumentation(XmlSchemaAnnotated item)
        {
            if (item.Annotation == null)
                return null;
            var documentation = item.Annotation.Items.OfType<XmlSchemaDocumentation>().FirstOrDefault();
            if (documentation == null || documentation.Markup == null)
                return null;
            // Text of all markup nodes is joined and trimmed; documentation made only of
            // whitespace gives an empty string rather than null, so it takes the place of the
            // fallback.
            return string.Concat(documentation.Markup.Select(n => n.InnerText)).Trim();
        }

        /// <summary>
        /// A main field carries &lt;xs:appinfo&gt;main&lt;/xs:appinfo&gt; in its annotation.
        /// </summary>
        private static bool IsMainField(XmlSchemaAnnotated item)
        {
            // The match is case-sensitive after trimming: "main" counts, "Main" does not.
            return item.Annotation != null && item.Annotation.Items.OfType<XmlSchemaAppInfo>()
                .Any(a => a.Markup != null && a.Markup.Any(n => n.InnerText.Trim() == "main"));
        }

        #endregion

        #region binding layout

        /// <summary>
        /// Writes a BoundTo node for each bound element under element: a table's rules rows as
        /// RulesRow/RuleGuid, a field's rules as RuleGuid. Tables come before their fields, as
        /// RestoreLayout needs.
        /// </summary>
        public void GenerateBindLayout(XmlDocument xmlDoc, XmlElement docNode, IElement element, bool recursive)
        {
            if (element.IsBinded())
            {
                XmlElement boundTo = xmlDoc.CreateElement("BoundTo");
                boundTo.SetAttribute("id", element.GetPath());
                docNode.AppendChild(boundTo);

                var table = element as TableElement;
                if (table != null)
                {
                    // Each row becomes one RulesRow holding its rule GUIDs in the row's order.
                    foreach (var row in table.GetBoundRules())
                    {
                        XmlElement rowNode = xmlDoc.CreateElement("RulesRow");
                        boundTo.AppendChild(rowNode);
                        foreach (Guid guid in row)
                            AppendRuleGuid(xmlDoc, rowNode, guid);
                    }
                }
                else
                {
                    foreach (Guid guid in ((FieldElement)element).BoundRules.Values)
                        AppendRuleGuid(xmlDoc, boundTo, guid);
                }
            }

            // Tables are recursed into after their own node is written; with recursive false at
            // most one BoundTo is written.
            if (recursive && element.IsTable())
            {
                foreach (var item in element.Items)
                    GenerateBindLayout(xmlDoc, docNode, item, true);
            }
        }

        private static void AppendRuleGuid(XmlDocument xmlDoc, XmlElement parent, Guid guid)
        {
            XmlElement guidNode = xmlDoc.CreateElement("RuleGuid");
            guidNode.InnerText = guid.ToString();
            parent.AppendChild(guidNode);
        }

        #endregion

        #region transfer

        public XmlDocument DoTransferToXmlDOM(TransformationProperties transformationProperties, TransferExecutionContext transferExecutionContext)
        {
            Open();
            var xmlDoc = new XmlDocument();
            xmlDoc.AppendChild(xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null));
            // The root element is always written, even empty; only its items go through
            // WriteItems, so the root never repeats per rules row.
            XmlElement rootNode = xmlDoc.CreateElement(_root.Name);
            xmlDoc.AppendChild(rootNode);
            WriteItems(rootNode, _root, transferExecutionContext);

            // Each XSL result feeds the next one, in the order the properties return the files.
            foreach (string xslFile in transformationProperties.GetPostTransformXslFiles(ModuleID, _schemaFileName))
                xmlDoc = PostTransform(xmlDoc, xslFile);

            return xmlDoc;
        }

        public void DoTransferToFile(string fileName, TransformationProperties transformationProperties, TransferExecutionContext transferExecutionContext)
        {
            DoTransferToXmlDOM(transformationProperties, transferExecutionContext).Save(fileName);
        }

        /// <summary>
        /// Writes the document to a temporary file and hands it to the module through CONV.
        /// </summary>
        public void DoTransfer(PriledorConverter conv, TransformationProperties transformationProperties, TransferExecutionContext transferExecutionContext)
        {
            // GetTempFileName creates the empty file; the finally deletes it whether writing or
            // the module call succeeds or throws.
            string tmpFile = Path.GetTempFileName();
            try
            {
                DoTransferToFile(tmpFile, transformationProperties, transferExecutionContext);
                DoTransferToModule(new[] { tmpFile }, conv, transferExecutionContext);
            }
            finally
            {
                File.Delete(tmpFile);
            }
        }

        public void DoTransferToModule(string[] tmpFiles, PriledorConverter conv, TransferExecutionContext transferExecutionContext)
        {
            // The list is cleared before the loop, so if a module call throws, the ids of files
            // handled before it remain.
            _foreignIdList.Clear();
            conv.destSchemeId = _id;
            foreach (string file in tmpFiles)
            {
                conv.srcDocFile = file;
                conv.DoTransfer(_id);
                // DocId is read after each file, so ids accumulate across all files in tmpFiles.
                _foreignIdList.AddRange(conv.DocId);
            }
        }

        /// <summary>
        /// Opens the transferred document in its module's program.
        /// </summary>
        public void ShowDocument()
        {
            // A false result from RunInstance makes CantAccessModule throw a ConverterException,
            // so ShowDocument ends with that exception; the using disposes the invoker either way.
            using (var invoker = new DstModuleInvoker(_module.OpenDocProgId, _module.ProgOkValue))
            {
                if (!invoker.RunInstance())
                    DstModule.CantAccessModule(ModuleName, null);
            }
        }

        private static XmlDocument PostTransform(XmlDocument xmlDoc, string xslFile)
        {
            // The stylesheet is compiled again on every call.
            var xsl = new XslCompiledTransform();
            xsl.Load(xslFile);
            var result = new XmlDocument();
            // Disposing the writer completes the appended nodes before the result document is
            // returned.
            using (XmlWriter writer = result.CreateNavigator().AppendChild())
            {
                xsl.Transform(xmlDoc, writer);
            }
            return result;
        }

        private static void WriteItems(XmlElement node, IElement table, TransferExecutionContext context)
        {
            foreach (IElement item in table.Items)
            {
                if (item.IsTable())
                    WriteTable(node, item, context);
                else
                    WriteField(node, item, context);
            }
        }

        private static void WriteField(XmlElement node, IElement field, TransferExecutionContext context)
        {
            // Values are read at the positions WriteTable has moved the rules to; each rule with a
            // non-empty value adds its own element, so rules giving "A" and "" write one element
            // "A".
            foreach (Guid guid in field.Rules)
            {
                string value = context.RuleAccessor.GetRule(guid).GetValue();
                if (!string.IsNullOrEmpty(value))
                    AppendChild(node, field.Name).InnerText = value;
            }
        }

        /// <summary>
        /// An unbound table is written once, when something inside it has a value. A bound one
        /// is written once a record for each rules row: the rules of one row move together and
        /// fill the same element.
        /// </summary>
        private static void WriteTable(XmlElement node, IElement table, TransferExecutionContext context)
        {
            if (!table.IsBinded())
            {
                // The container is built detached and attached only when it received children, so
                // empty unbound tables leave no trace.
                XmlElement container = node.OwnerDocument.CreateElement(table.Name);
                WriteItems(container, table, context);
                if (container.HasChildNodes)
                    node.AppendChild(container);
                return;
            }

            // The outer loop walks the table's rules rows, the inner loop the records of one row.
            table.SelectFirstRulesRow(context);
            while (!table.EndOfRulesRows)
            {
                var rules = table.Rules.Select(g => context.RuleAccessor.GetRule(g)).ToList();
                foreach (IRule rule in rules)
                    rule.MoveFirst(context);

                // The loop runs while any rule of the row has data, and a rule that ends earlier
                // is no longer advanced; rules with 3 and 2 records give 3 passes, and passes that
                // produce no child are dropped.
                while (rules.Any(r => !r.EOF))
                {
                    XmlElement record = node.OwnerDocument.CreateElement(table.Name);
                    WriteItems(record, table, context);
                    if (record.HasChildNodes)
                        node.AppendChild(record);
                    // Rules are advanced only after the record is written, so the first pass uses
                    // the positions set by MoveFirst.
                    foreach (IRule rule in rules.Where(r => !r.EOF))
                        rule.MoveNext();
                }
                table.SelectNextRulesRow(context);
            }
        }

        private static XmlElement AppendChild(XmlElement node, string name)
        {
            XmlElement child = node.OwnerDocument.CreateElement(name);
            node.AppendChild(child);
            return child;
        }

        #endregion
    }
}
