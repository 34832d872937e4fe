using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using Converter2010.Core;
using Converter2010.Presenter;
using Converter2010.Presenter.Interfaces;
using DevExpress.XtraGrid.Views.Base;
using Xunit;

namespace Converter2010.Tests
{
    /// <summary>
    /// The data-binding screen's jobs through its presenter: paste a table, bind its columns to the
    /// declaration's fields, save and open the binding, transfer.
    /// </summary>
    public class DataBindTests
    {
        // As Excel puts a range on the clipboard: ';' between cells, a line break after each row.
        private const string Goods = "Наименование;Код;Кол-во;Ед.\r\nБолты;7318158900;10;шт\r\n\"Гайки; М8\";7318160000;5;шт\r\n";

        [Fact]
        public void PasteFillsTableAndOffersTheDocumentsFields()
        {
            var view = new FakeDataBindView();
            view.Paste(Goods);

            Assert.Equal(new[] { "0", "1", "2", "3" }, view.DataSource.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(new[] { "Наименование|Код|Кол-во|Ед.", "Болты|7318158900|10|шт", "Гайки; М8|7318160000|5|шт" },
                view.DataSource.Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)));
            Assert.Equal("Нет привязки\r\n[0] ", view.DataSource.Columns[0].Caption);

            Assert.Same(FieldInfo.Empty, view.FieldInfos[0]);
            Assert.Equal(1 + 44 + 10, view.FieldInfos.Count - 1); // every field UsedFields names
            Assert.Contains(view.FieldInfos, f => f.FullId == "/DCL/DCL_LOAD/DCL_LOAD_ITEM/QUANTITY");

            view.Paste("Китай\r\nГермания\r\n", DataBindingLocation.Right);
            Assert.Equal(new[] { "Наименование|Код|Кол-во|Ед.|Китай", "Болты|7318158900|10|шт|Германия", "Гайки; М8|7318160000|5|шт|" },
                view.DataSource.Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)));
        }

        [Fact]
        public void BindingIsSavedAndOpenedAgain()
        {
            var view = new FakeDataBindView();
            view.Paste(Goods);
            view.Bind(0, "/DCL_LOAD/G31_1");
            view.Bind(2, "/QUANTITY");
            view.FirstDataRow = 2;
            view.CurrencyCode = "840";
            Assert.StartsWith("Графа 31: наименование товара\r\n[0]", view.DataSource.Columns[0].Caption);

            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            view.Save(file);
            view.Paste(Goods);
            view.FirstDataRow = 1;
            view.CurrencyCode = "";
            Assert.Equal(new[] { "", "", "", "" }, view.Bindings());

            view.Open(file);
            File.Delete(file);

            Assert.Equal(new[] { "/DCL/DCL_LOAD/G31_1", "", "/DCL/DCL_LOAD/DCL_LOAD_ITEM/QUANTITY", "" }, view.Bindings());
            Assert.StartsWith("Графа 31: наименование товара\r\n[0]", view.DataSource.Columns[0].Caption);
            Assert.Equal(2, view.FirstDataRow);
            Assert.Equal("840", view.CurrencyCode);
            Assert.Empty(view.Messages);
        }

        /// <summary>
        /// The transfer goes into the declaration module through CONV, which refuses it here; the
        /// scheme it carries gives one goods record per data row, with its item and invoice.
        /// </summary>
        [Fact]
        public void TransferCarriesBoundColumnsIntoTheDeclaration()
        {
            var view = new FakeDataBindView();
            view.Paste(Goods);
            view.Bind(0, "/DCL_LOAD/G31_1");
            view.Bind(1, "/G33");
            view.Bind(2, "/QUANTITY");
            view.Bind(3, "/UNIT_NAME");
            view.FirstDataRow = 2;

            var error = Assert.Throws<COMException>(() => view.Transfer());
            Assert.Contains("not registered", error.Message);

            var values = new Dictionary<string, string>
            {
                { "/DCL/G221", "840" }, { "/DCL/DCL_LOAD/DCL_LOAD_DOC/G442", "INV-1" }, { "/DCL/DCL_LOAD/DCL_LOAD_DOC/G441", "04021" },
            };
            var xml = Run(view, values, null);
            Assert.Equal("840", xml.SelectSingleNode("/DCL/G221").InnerText);
            Assert.Equal(new[] { "Болты|7318158900|10|шт|04021|INV-1", "Гайки; М8|7318160000|5|шт|04021|INV-1" }, Records(xml));
            Assert.Equal(new[] { "10|шт", "5|шт" }, xml.SelectNodes("/DCL/DCL_LOAD/DCL_LOAD_ITEM").Cast<XmlNode>().Select(n => Join(n)));

            // Only the rows of the selected cells, in the order the grid shows them.
            Assert.Equal(new[] { "Гайки; М8|7318160000|5|шт" },
                Records(Run(view, new Dictionary<string, string>(), new[] { new GridCell(2, null), new GridCell(2, null) })));
        }

        private static XmlDocument Run(FakeDataBindView view, Dictionary<string, string> values, GridCell[] selected)
        {
            using (var helper = new ConverterLiteTransformatioHelper(view.DataSource, DstDocumentManager.CreateDocument("DclConv.App", "cddl"),
                values, view.FirstDataRow, null, selected, view.RowHandles))
            {
                var xml = new XmlDocument();
                xml.LoadXml(helper.CreateTransformation().DoTransferToString(new TransformationProperties()));
                return xml;
            }
        }

        private static string[] Records(XmlNode xml)
        {
            return xml.SelectNodes("/DCL/DCL_LOAD").Cast<XmlNode>().Select(n => Join(n)).ToArray();
        }

        private static string Join(XmlNode node)
        {
            return string.Join("|", node.SelectNodes(".//text()").Cast<XmlNode>().Select(t => t.Value));
        }
    }
}
