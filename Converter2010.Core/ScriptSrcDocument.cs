/*
 * Serves as the container document for computed fields and has no backing file. CreateDocument
 * picks one of two flavours: built-in for the id "Built-in" and custom for anything else. The
 * flavour fixes both ID and display Name. Rule data sources are made by stripping any path prefix
 * from the id and building a ScriptRuleDataSource from the remaining script name.
 */
using System;

namespace Converter2010.Core
{
    /// <summary>
    /// Контейнер для вычисляемых полей
    /// </summary>
    public class ScriptSrcDocument: ISrcDocument
    {
        private bool _isBuiltin = true;

        public ScriptSrcDocument()
        {
        }

        #region ISrcDocument Members

        public IRuleDataSource CreateRuleDataSource(string id)
        {
            string scriptName = id;
            // Only the text after the last backslash is kept, so "Встроенные\C\N" gives "N". An id
            // with no backslash, or with one only at index 0, is used whole.
            if (id.LastIndexOf("\\") > 0)
                scriptName = id.Substring(id.LastIndexOf("\\") + 1);

            return new ScriptRuleDataSource(this, scriptName);
        }

        public void Close()
        {
        }

        public void CreateDocument(string id)
        {
            if (id == "Built-in")
                _isBuiltin = true;
            else
                _isBuiltin = false;
        }

        public void ChangeFileName(string fileName)
        {
            throw new NotSupportedException();
        }

        public SrcDocumentType DocumentType
        {
            get { return SrcDocumentType.Script; }
        }

        #endregion

        #region IDocumentBase Members

        public string ID
        {
            get 
            {
                if (_isBuiltin)
                    return "Built-in";
                else
                    return "Custom";
            }
        }

        public string ModuleName
        {
            get { return "Вычисляемое поле"; }
        }

        public string Name
        {
            get
            {
                if (_isBuiltin)
                    return "Встроенные";
                else
                    return "Пользовательские";
            }
            set
            {
                //do nothing
            }
        }

        public string ModuleID
        {
            get { return SrcDocumentType.Script.ToString(); }
        }

        #endregion
    }
}
