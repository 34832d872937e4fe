using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Converter2010.COM
{
    /// <summary>
    /// Keeps, per cookie of the calling program, the scheme (.cnvtx) and the workbook file of the
    /// last transfer; the next call with that cookie starts from the scheme. All cookies share
    /// one file, %LOCALAPPDATA%\PRILEDOR\conv\COM.xml: &lt;params&gt; with one
    /// &lt;cookie name= transformation= excel=/&gt; per cookie.
    /// </summary>
    public class TransformationParamsStorage
    {
        private readonly string _cookie;

        public TransformationParamsStorage(string cookie)
        {
            // A null cookie is kept under the empty name.
            _cookie = cookie ?? string.Empty;
        }

        /// <summary>
        /// Empty until Load finds an entry for the cookie.
        /// </summary>
        public string TransformationFile { get; private set; }

        private static string StorageFileName
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    "PRILEDOR", "conv", "COM.xml");
            }
        }

        public void Load()
        {
            var entry = Find(Read());
            TransformationFile = entry != null ? (string)entry.Attribute("transformation") ?? string.Empty : string.Empty;
        }

        /// <summary>
        /// Replaces the cookie's entry; the other cookies' entries are kept.
        /// </summary>
        public void Save(string transformationFileName, string excelFileName)
        {
            TransformationFile = transformationFileName ?? string.Empty;

            var doc = Read();
            var entry = Find(doc);
            if (entry == null)
            {
                entry = new XElement("cookie", new XAttribute("name", _cookie));
                doc.Root.Add(entry);
            }
            entry.SetAttributeValue("transformation", TransformationFile);
            entry.SetAttributeValue("excel", excelFileName ?? string.Empty);

            Directory.CreateDirectory(Path.GetDirectoryName(StorageFileName));
            doc.Save(StorageFileName);
        }

        /// <summary>
        /// A missing or unreadable file counts as empty.
        /// </summary>
        private static XDocument Read()
        {
            try
            {
                if (File.Exists(StorageFileName))
                    return XDocument.Load(StorageFileName);
            }
            catch (Exception)
            {
            }
            return new XDocument(new XElement("params"));
        }

        private XElement Find(XDocument doc)
        {
            return doc.Root.Elements("cookie").FirstOrDefault(e => (string)e.Attribute("name") == _cookie);
        }
    }
}
