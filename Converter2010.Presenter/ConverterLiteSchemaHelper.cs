using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using Converter2010.Presenter.Interfaces;

namespace Converter2010.Presenter
{
    /// <summary>
    /// Saves and opens the binding of pasted columns to document fields (a Lite schema): an XML
    /// file with the first data row, the currency code and, per bound column, its name and its
    /// field as FieldInfo.ToString gives it, e.g.
    /// &lt;LiteSchema FirstDataRow="2" CurrencyCode="840"&gt;&lt;Column Name="0" Field="/DCL/DCL_LOAD/G33[...]" /&gt;&lt;/LiteSchema&gt;.
    /// </summary>
    public class ConverterLiteSchemaHelper
    {
        private readonly IViewManager _viewManager;

        public ConverterLiteSchemaHelper(IViewManager viewManager)
        {
            _viewManager = viewManager;
        }

        /// <summary>
        /// Unbound columns are not written.
        /// </summary>
        public void SaveSchema(string fileName, DataTable data, int firstDataRow, string currencyCode)
        {
            new XDocument(
                new XElement("LiteSchema",
                    new XAttribute("FirstDataRow", firstDataRow),
                    new XAttribute("CurrencyCode", currencyCode ?? ""),
                    data.Columns.Cast<DataColumn>()
                        .Where(c => c.GetFieldInfo() != null && c.GetFieldInfo().FullId != "")
                        .Select(c => new XElement("Column",
                            new XAttribute("Name", c.ColumnName),
                            new XAttribute("Field", c.GetFieldInfo().ToString())))))
                .Save(fileName);
        }

        /// <summary>
        /// Every column of data gets the field the schema gives it, or no binding. Columns of the
        /// schema that data lacks are reported through the view manager.
        /// </summary>
        public void OpenSchema(string fileName, DataTable data, out int firstDataRow, out string currencyCode)
        {
            var root = XDocument.Load(fileName).Root;
            var fields = root.Elements("Column")
                .ToDictionary(c => (string)c.Attribute("Name"), c => FieldInfo.Parse((string)c.Attribute("Field")));

            foreach (DataColumn column in data.Columns)
            {
                FieldInfo field;
                column.SetFieldInfo(fields.TryGetValue(column.ColumnName, out field) ? field : FieldInfo.Empty);
            }

            var missing = fields.Keys.Where(name => !data.Columns.Contains(name)).ToList();
            if (missing.Any() && _viewManager != null)
                _viewManager.ShowMessage("В данных нет колонок схемы: " + string.Join(", ", missing));

            firstDataRow = (int?)root.Attribute("FirstDataRow") ?? 1;
            currencyCode = (string)root.Attribute("CurrencyCode") ?? "";
        }
    }
}
