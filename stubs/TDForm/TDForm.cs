// Stand-in for the TDForm control of the customs system (PPDFORMLib, the ActiveX electronic form
// that renders a document from its form file). The control cannot be had here. This plain WinForms
// control is compiled into the program instead: it reads a plain form file (<schema>.cfg.xml: the
// document's fields and tables with their element paths, labels and positions), shows a text box
// per field and a grid per table, fills them from DataLoadXml, and raises the events the real
// control raises to the converter: a drop of Excel data on a field (OnConverterDrop, with the drop
// target described as <cell>/<table> XML), a double-click on a field (OnDblClick), and a change of
// the current field (StatusLineChanged).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace PPDFORMLib
{
    public class TDForm : UserControl, ITDForm
    {
        private readonly Dictionary<string, TextBox> _fields = new Dictionary<string, TextBox>();
        private readonly Dictionary<string, DataGridView> _tables = new Dictionary<string, DataGridView>();
        private string _dataField;

        public TDForm()
        {
            AutoScroll = true;
        }

        /// <summary>
        /// Excel data dropped on a field: the drop target XML and the dropped data object.
        /// </summary>
        public event Action<string, object> OnConverterDrop;

        public event EventHandler OnDblClick;

        public event EventHandler StatusLineChanged;

        public string FormPath { get; set; }

        public bool ShowToolbars { get; set; }

        /// <summary>
        /// The element path of the current field.
        /// </summary>
        public string DataField
        {
            get { return _dataField; }
            set
            {
                if (_dataField == value)
                    return;
                _dataField = value;
                if (StatusLineChanged != null)
                    StatusLineChanged(this, EventArgs.Empty);
            }
        }

        public string StatusLine
        {
            get { return _dataField ?? ""; }
        }

        /// <summary>
        /// Builds the form from FormPath.
        /// </summary>
        public void Connect()
        {
            Controls.Clear();
            _fields.Clear();
            _tables.Clear();
            foreach (XElement item in XElement.Load(FormPath).Elements())
            {
                string path = (string)item.Attribute("path");
                var location = new Point((int)item.Attribute("x"), (int)item.Attribute("y"));
                Controls.Add(new Label { Text = (string)item.Attribute("label"), Location = location, AutoSize = true });
                location.Offset(0, 16);
                if (item.Name == "Table")
                    AddTable(path, item, location);
                else
                    AddField(path, item, location);
            }
        }

        private void AddField(string path, XElement item, Point location)
        {
            var box = new TextBox { Location = location, Width = (int)item.Attribute("width"), ReadOnly = true, AllowDrop = true };
            box.Enter += (sender, e) => DataField = path;
            box.DoubleClick += (sender, e) => DoubleClickField(path);
            box.DragEnter += OnDragEnter;
            box.DragDrop += (sender, e) => Drop(path, new XElement("cell", FieldTarget(path, true)), e.Data);
            _fields[path] = box;
            Controls.Add(box);
        }

        private void AddTable(string path, XElement item, Point location)
        {
            var grid = new DataGridView
            {
                Location = location, Size = new Size((int)item.Attribute("width"), (int)item.Attribute("height")),
                ReadOnly = true, AllowUserToAddRows = false, RowHeadersVisible = false, AllowDrop = true
            };
            foreach (XElement field in item.Elements("Field"))
            {
                grid.Columns.Add(new DataGridViewTextBoxColumn
                {
                    Name = (string)field.Attribute("path"), HeaderText = (string)field.Attribute("label"),
                    Width = (int)field.Attribute("width"), SortMode = DataGridViewColumnSortMode.NotSortable
                });
            }
            grid.CellEnter += (sender, e) => DataField = grid.Columns[e.ColumnIndex].Name;
            grid.ColumnHeaderMouseClick += (sender, e) => DataField = grid.Columns[e.ColumnIndex].Name;
            grid.CellDoubleClick += (sender, e) => DoubleClickField(grid.Columns[e.ColumnIndex].Name);
            grid.DragEnter += OnDragEnter;
            grid.DragDrop += (sender, e) =>
            {
                // A drop on a column makes that column's field the target; the table's other
                // fields are listed beside it.
                int column = grid.HitTest(grid.PointToClient(new Point(e.X, e.Y)).X, grid.PointToClient(new Point(e.X, e.Y)).Y).ColumnIndex;
                if (column < 0)
                    return;
                var target = new XElement("table", new XAttribute("name", path),
                    grid.Columns.Cast<DataGridViewColumn>().Select(c => FieldTarget(c.Name, c.Index == column)));
                Drop(grid.Columns[column].Name, target, e.Data);
            };
            _tables[path] = grid;
            Controls.Add(grid);
        }

        private static XElement FieldTarget(string path, bool isTarget)
        {
            return new XElement("field", new XAttribute("name", path), isTarget ? new XAttribute("dropTarget", "1") : null);
        }

        private static void OnDragEnter(object sender, DragEventArgs e)
        {
            // Only an Excel link (what Excel puts on a drag or the clipboard) can be dropped.
            e.Effect = e.Data.GetDataPresent("Link") ? DragDropEffects.Copy : DragDropEffects.None;
        }

        private void Drop(string field, XElement target, IDataObject data)
        {
            DataField = field;
            if (OnConverterDrop != null)
                OnConverterDrop(target.ToString(), data);
        }

        private void DoubleClickField(string field)
        {
            DataField = field;
            if (OnDblClick != null)
                OnDblClick(this, EventArgs.Empty);
        }

        /// <summary>
        /// Shows a document's data (its XML as text or as an XmlDocument) in the fields: each field
        /// takes the element at its path, each table a row per element at its path.
        /// </summary>
        public void DataLoadXml(object Xml)
        {
            var xmlDocument = Xml as XmlDocument;
            XDocument document = XDocument.Parse(xmlDocument != null ? xmlDocument.OuterXml : Xml.ToString());
            foreach (var field in _fields)
            {
                XElement element = document.XPathSelectElement(field.Key);
                field.Value.Text = element != null ? element.Value : "";
            }
            foreach (var table in _tables)
            {
                table.Value.Rows.Clear();
                foreach (XElement record in document.XPathSelectElements(table.Key))
                {
                    table.Value.Rows.Add(table.Value.Columns.Cast<DataGridViewColumn>()
                        .Select(c => (object)(record.Element(c.Name.Substring(table.Key.Length + 1)) ?? new XElement("x")).Value)
                        .ToArray());
                }
            }
        }
    }
}
