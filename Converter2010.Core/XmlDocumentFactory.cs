using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;

namespace Converter2010.Core
{
    /// <summary>
    /// Фабрика, возвращающая XmlDocument для запрашиваемого файла - 
    /// гарантирует, что для каждого файла будет создан ровно один
    /// экземпляр XmlDocument
    /// </summary>
    public class XmlDocumentFactory
    {
        /// <summary>
        /// Cache keyed by full file path. It is not thread-safe and lives until Clear.
        /// </summary>
        private Dictionary<string, XmlDocument> _xmlDocs = new
            Dictionary<string, XmlDocument>();

        /// <summary>
        /// Получить документ для заданного файла
        /// </summary>
        /// <param name="xmlfile">путь к файлу</param>
        /// <returns>XmlDocument</returns>
        public XmlDocument GetXmlDocument(string xmlfile)
        {
            // The name is taken relative to the NSI folder next to the assembly.
            xmlfile = Path.Combine(Path.Combine(ReflectionHelper.GetAssemblyPath(), "NSI"), xmlfile);
            if (File.Exists(xmlfile))
            {
                // Every later request for the same file returns the same instance, so changes made
                // by one caller are seen by all.
                if (_xmlDocs.ContainsKey(xmlfile))
                {
                    return _xmlDocs[xmlfile];
                }
                XmlDocument xdoc = new XmlDocument();
                xdoc.Load(xmlfile);
                _xmlDocs.Add(xmlfile, xdoc);
                return xdoc;
            }
            else
            {
                // A missing file gives null and is not cached, so it is checked again on the next
                // call.
                return null;
            }
        }

        /// <summary>
        /// Подготовить фабрику к скармливанию новой порции файлов
        /// </summary>
        public void Clear()
        {
            // Later calls reload files from disk.
            _xmlDocs.Clear();
        }
    }
}
