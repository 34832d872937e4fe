/*
 * Wraps a named script as a rule data source: its value comes from running the script and reading
 * the first output parameter as text. A source is built from a script document plus either a ready
 * script or a name that ScriptManager resolves, and SetScriptContext must supply the execution
 * context before GetValue runs. Input parameters hold either plain values or rule Guids. Guids
 * express dependencies on other rules, are rebound to the target transformation in Clone, and are
 * tagged in the XML so they come back as Guids. Replacing the script or the document raises
 * Modified.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;

namespace Converter2010.Core
{
    /// <summary>
    /// Источник данных для правила на основе скрипта
    /// </summary>
    public class ScriptRuleDataSource : IRuleDataSource, ICustomSettingsSerializer
    {
        private Script _script;
        private ScriptSrcDocument _doc;
        /// <summary>
        /// Set only through SetScriptContext; it stays null until then and is passed unchanged to
        /// Script.Run.
        /// </summary>
        private ScriptExecutionContext _context;

        public ScriptRuleDataSource(ScriptSrcDocument doc, Script script)
        {
            _doc = doc;
            _script = script;
        }

        public ScriptRuleDataSource(ScriptSrcDocument doc, string name)
        {
            _doc = doc;
            _script = ScriptManager.CreateScript(name);
        }

        public void SetScriptContext(ScriptExecutionContext context)
        {
            _context = context;
        }

        public Script Script
        {
            get { return _script; }
            set 
            {
                // Assigning the same instance returns early, so Modified fires only on a real
                // change.
                if (_script == value)
                    return;

                _script = value;
                OnModified(new EventArgs());
            }
        }
        #region IRuleDataSource Members

        public string Name
        {
            get { return _script.Name; }
        }

        public string Path
        {
            // Joins document name, script category and script name with backslashes. For example,
            // document "Встроенные", category C and name N give "Встроенные\C\N".
            // ScriptSrcDocument.CreateRuleDataSource takes the part after the last backslash back
            // as the script name.
            get { return _doc.Name + "\\" + _script.Category + "\\" + this.Name; }
        }

        public string ID
        {
            get { return Path; }//docname + category + name
        }

        public ISrcDocument Document
        {
            get { return _doc; }
        }

        public void ChangeDocument(ISrcDocument newdoc)
        {
            // Only script documents are accepted; any other type raises ConverterException and
            // leaves the current document and Modified untouched.
            if (newdoc is ScriptSrcDocument)
            {
                _doc = (ScriptSrcDocument)newdoc;
                OnModified(new EventArgs());
            }
            else
                throw new ConverterException();
        }

        private void OnModified(EventArgs e)
        {
            if (Modified != null)
                Modified(this, e);
        }

        public string GetValue()
        {
            // The script is run on every call, so each read recomputes the value. The script must
            // have at least one output parameter, and a null first output gives an empty string
            // rather than null.
            _script.Run(_context);
            if (_script.OutputParams[0].Value != null)
                return _script.OutputParams[0].Value.ToString();
            else
                return "";
        }

        public string GetCurrentCellName()
        {
            return "";
        }

        public object GetCurrentCell()
        {
            return null;
        }

        public event EventHandler Modified;

        public void CleanTemporary()
        {
        }

        public IRuleDataSource Clone(IRuleDataSource masterDataSource, Transformation tr)
        {
            ScriptSrcDocument doc = this.Document as ScriptSrcDocument;
            // A fresh script is created by name and input values are copied by index, so both
            // scripts' parameter lists must line up position for position.
            Script script = ScriptManager.CreateScript(this.Script.Name);
            for(int i=0; i<script.InputParams.Count; i++)
            {
                // Plain values are copied as they are. A Guid names a rule, so it is looked up in
                // the target transformation and that rule's Guid is stored.
                if (!(this.Script.InputParams[i].Value is Guid))
                    script.InputParams[i].Value = this.Script.InputParams[i].Value;
                else
                {
                    Guid g = (Guid)this.Script.InputParams[i].Value;
                    IRule r = tr.GetRuleByGuid(g);
                    script.InputParams[i].Value = r.Guid;
                }
            }
            ScriptRuleDataSource ds = new ScriptRuleDataSource(doc, script);
            // The clone gets its own context, which reads rule values from tr, and does not share
            // this source's context.
            ds.SetScriptContext(new ScriptExecutionContext(new RuleDataAccessor(tr)));
            return ds;
        }

        #endregion

        #region ICustomSettingsSerializer Members

        /// <summary>
        /// Produces &lt;Script&gt;&lt;InputParams&gt;&lt;Param name="…" value="…"
        /// valueIsGuid="True|False"/&gt;…&lt;/InputParams&gt;&lt;/Script&gt;. Values are written
        /// with ToString, and a null value is written as an empty value with valueIsGuid "False".
        /// </summary>
        public string CustomSettingsToXML()
        {
            StringBuilder w_sb = new StringBuilder();
            XmlWriterSettings w_sets = new XmlWriterSettings();
            // Fragment conformance lets the writer emit the bare Script element without a
            // document-level declaration.
            w_sets.ConformanceLevel = ConformanceLevel.Fragment;
            XmlWriter w_writer = XmlWriter.Create(w_sb, w_sets);
            w_writer.WriteStartElement("Script");

            w_writer.WriteStartElement("InputParams");
            foreach (ScriptParam p in _script.InputParams)
            {
                w_writer.WriteStartElement("Param");
                w_writer.WriteAttributeString("name", p.Name);
                w_writer.WriteAttributeString("value", p.Value != null ? p.Value.ToString() : "");
                w_writer.WriteAttributeString("valueIsGuid",
                    p.Value != null ? (p.Value.GetType() == typeof(Guid)).ToString() : false.ToString());
                w_writer.WriteEndElement();
            }
            w_writer.WriteEndElement();

            w_writer.WriteEndElement();
            // Close flushes buffered output into w_sb; reading the builder before this could
            // return incomplete XML.
            w_writer.Close();
            
            return w_sb.ToString();
        }

        /// <summary>
        /// Reads the format written by CustomSettingsToXML and updates only existing input
        /// parameters whose names match. Unknown names are ignored, and parameters missing from the
        /// XML keep their current values. Values tagged as Guid are parsed back to Guid; all others
        /// become strings.
        /// </summary>
        public void CustomSettingsFromXML(string xml)
        {
            XmlReaderSettings sets = new XmlReaderSettings();
            sets.ConformanceLevel = ConformanceLevel.Fragment;
            System.IO.StringReader r = new System.IO.StringReader(xml);
            XmlReader reader = XmlReader.Create(r, sets);
            reader.ReadStartElement("Script");
            reader.ReadStartElement("InputParams");
            // The current node is checked before the first Read, because
            // ReadStartElement("InputParams") already leaves the reader on the first Param.
            do
            {
                if (reader.Name == "Param" && reader.IsStartElement())
                {
                    string name = reader.GetAttribute("name");
                    string value = reader.GetAttribute("value");
                    bool isGuid = Boolean.Parse(reader.GetAttribute("valueIsGuid"));
                    foreach (ScriptParam p in _script.InputParams)
                    {
                        if (p.Name == name)
                        {
                            if (isGuid)
                                p.Value = new Guid(value);
                            else
                                p.Value = value;
                        }
                    }                    
                }
            } while (reader.Read());
        }

        #endregion

        #region IRuleDataSource Members

        public void Dispose()
        {
        }

        public bool DependsOnRule(Guid ruleGuid)
        {
            // A source depends on a rule when any input parameter holds that rule's Guid as a Guid
            // value; string values are not compared.
            return (from ScriptParam p in this.Script.InputParams
                    where p.Value is Guid
                    select p).Any(p => (((Guid)p.Value) == ruleGuid));
        }

        #endregion
    }
}
