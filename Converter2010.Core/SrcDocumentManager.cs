/*
 * Keeps one process-wide list of source documents and creates them by type. CreateDocument
 * instantiates the class for the requested type and initialises it with the init string. It then
 * returns any already registered document with the same ID instead of the new one, so this path
 * adds each ID to the list only once. The list is a BindingList, so bound views are notified of
 * additions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Converter2010.Core.Excel;

namespace Converter2010.Core
{
    /// <summary>
    /// Список документов
    /// </summary>
    public class SrcDocumentList : BindingList<ISrcDocument>
    {
        public SrcDocumentList()
        {
        }

        public SrcDocumentList(IList<ISrcDocument> list)
            : base(list)
        {
        }
    }

    /// <summary>
    /// Менеджер документов
    /// </summary>
    public static class SrcDocumentManager
    {
        #region Members
        private static SrcDocumentList _documents = new SrcDocumentList();

        public static SrcDocumentList Documents
        {
            get { return _documents; }
        }
        #endregion

        #region Methods
        public static ISrcDocument CreateDocument(SrcDocumentType docType, string initString)
        {
            System.Type docClass;
            switch (docType)
            {
                case SrcDocumentType.Excel:
                    docClass = typeof(ExcelSrcDocument);
                    break;
                case SrcDocumentType.Script:
                    docClass = typeof(ScriptSrcDocument);
                    break;
                case SrcDocumentType.DataTable:
                    docClass = typeof(DataTableSrcDocument);
                    break;
                default:
                    throw new ConverterException();
            }
            // Activator.CreateInstance requires each document class to have a public parameterless
            // constructor.
            ISrcDocument doc = (ISrcDocument)Activator.CreateInstance(docClass);
            doc.CreateDocument(initString);
            // The lookup comes after CreateDocument because the ID is only known once the init
            // string is applied. For example, two Script requests with "Built-in" both return the
            // first instance, and the second one is discarded.
            ISrcDocument founddoc = FindDocument(doc.ID);
            if (founddoc == null)
            {
                _documents.Add(doc);
                return doc;
            }
            else
                return founddoc;
        }

        public static void CloseAll()
        {
            foreach (ISrcDocument d in _documents)
                d.Close();
        }

        /// <summary>
        /// Linear search comparing IDs; returns the first match, or null when none matches.
        /// </summary>
        public static ISrcDocument FindDocument(string docid)
        {
            for (int i = 0; i < _documents.Count; i++)
            {
                if (_documents[i].ID == docid)
                    return _documents[i];
            }
            return null;
        }
        #endregion
    }
}
