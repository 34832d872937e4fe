/*
 * Reads the drop "path", which is an XML string rather than a file path. The root is either
 * "table", with a name attribute and one child per field, or "cell". In both forms, exactly one
 * child carries dropTarget="1", and that child's name becomes DropTarget. Properties stay at their
 * defaults until Parse is called.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Converter2010
{
    internal class PpdPathParser
    {
        private readonly string _path;

        public PpdPathParser(string path)
        {
            _path = path;
        }
        #region Properties

        private XDocument _document;
        public bool IsTable { get; private set; }
        public string CellName { get; private set; }
        public string TableName { get; private set; }
        private readonly List<string> _fields = new List<string>();
        public IEnumerable<string> Fields { get { return _fields; } }
        public string DropTarget { get; private set; }
        #endregion

        /// <summary>
        /// A root with any other name leaves IsTable false and every name null.
        /// </summary>
        public void Parse()
        {
            _document = XDocument.Parse(_path);

            if (_document.Root.Name == "table")
            {
                ParseTable();
            }

            if (_document.Root.Name == "cell")
            {
                ParseCell();
            }
        }

        private void ParseTable()
        {
            IsTable = true;
            TableName = _document.Root.Attribute("name").Value;

            _fields.Clear();
            _fields.AddRange(_document.Root.Elements().Select(e => e.Attribute("name").Value));
            // Single throws if no child, or more than one child, has dropTarget equal to "1".
            DropTarget = _document.Root.Elements().Single(e => e.Attribute("dropTarget") != null && e.Attribute("dropTarget").Value == "1").Attribute("name").Value;
        }

        private void ParseCell()
        {
            IsTable = false;
            // For a cell, the target child's name fills both CellName and DropTarget; TableName
            // and Fields are not set.
            CellName = DropTarget = _document.Root.Elements().Single(e => e.Attribute("dropTarget") != null && e.Attribute("dropTarget").Value == "1").Attribute("name").Value;
        }
    }
}
