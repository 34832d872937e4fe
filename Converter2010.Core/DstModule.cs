/*
 * Wraps one destination module's properties and serves its documents, which it builds lazily from
 * the .xsd files of its schema folder. The list is sorted by file name without regard to case, and
 * each document's id is the file name without extension. GetDstDocumentList and GetDstDocument
 * read that cached list; Clear closes every document and drops the list so the next access reads
 * the folder again. CantAccessModule logs and then throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Converter2010.Core
{
    /// <summary>
    /// A destination module: the program that receives the documents. Its documents are the
    /// XSD schemas in its schema folder; each is created once and kept until Clear.
    /// </summary>
    public class DstModule : IDstModule
    {
        private readonly DstModuleProperties _properties;
        /// <summary>
        /// Null until the first access and again after Clear.
        /// </summary>
        private List<DstDocument> _documents;

        public DstModule(DstModuleProperties properties)
        {
            _properties = properties;
        }

        public string Name { get { return _properties.Name; } }

        public string ProgId { get { return _properties.ProgId; } }

        public string OpenDocProgId { get { return _properties.OpenDocProgId; } }

        public string ProgOkValue { get { return _properties.ProgOkValue; } }

        public string SchemaFolder
        {
            // An absolute SchemaPath makes Path.Combine return it unchanged, ignoring the modules
            // folder.
            get { return Path.Combine(DstModuleManager.ModulesFolder, _properties.SchemaPath); }
        }

        private List<DstDocument> Documents
        {
            get
            {
                if (_documents == null)
                {
                    // Directory.GetFiles throws when the schema folder does not exist.
                    _documents = Directory.GetFiles(SchemaFolder, "*.xsd")
                        .OrderBy(f => f, StringComparer.OrdinalIgnoreCase)
                        .Select(f => new DstDocument(this, Path.GetFileNameWithoutExtension(f), f))
                        .ToList();
                }
                return _documents;
            }
        }

        public DstDocumentList GetDstDocumentList()
        {
            return new DstDocumentList(Documents.Cast<IDstDocument>().ToList());
        }

        public IDstDocument GetDstDocument(string docId)
        {
            // Ids are compared case-sensitively.
            var document = Documents.FirstOrDefault(d => d.ID == docId);
            // An unknown id gives a ConverterException rather than null.
            if (document == null)
                throw new ConverterException(string.Format("В модуле '{0}' нет документа '{1}'", Name, docId));
            return document;
        }

        public void Clear()
        {
            if (_documents == null)
                return;
            foreach (var document in _documents)
                document.Close();
            _documents = null;
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Reports a module that cannot be reached; the caller's job stops here.
        /// </summary>
        public static void CantAccessModule(string moduleTitle, Exception innerException)
        {
            string message = string.Format("Нет доступа к модулю '{0}'", moduleTitle);
            // A title "X" with an inner message "denied" gives "Нет доступа к модулю 'X': denied".
            if (innerException != null)
                message += ": " + innerException.Message;
            logger.AddMessage(message, LogMessageType.ErrorMessage, LogMessageCreater.Program);
            // The method never returns normally.
            throw new ConverterException(message);
        }
    }
}
