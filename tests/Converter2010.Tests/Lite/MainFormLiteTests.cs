using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using Converter2010.Core;
using Converter2010.Presenter;
using Converter2010.Presenter.Interfaces;
using DevExpress.XtraGrid;
using Xunit;

namespace Converter2010.Tests
{
    /// <summary>
    /// MainFormLite as ConverterLite.exe shows it: it takes a table pasted with Ctrl+V, binds its
    /// columns to the declaration's fields through the column menu and transfers them (CONV
    /// refuses the transfer here, as the product is not registered).
    /// </summary>
    public class MainFormLiteTests
    {
        [Fact]
        public void MainFormLitePastesBindsAndTransfers()
        {
            WithScreen((form, view, grid) =>
            {
                Paste(form, "Болты\t7318158900\t10\r\nГайки\t7318160000\t5\r\n");
                Assert.Equal(new[] { "Болты|7318158900|10", "Гайки|7318160000|5" }, Rows(view.DataSource));

                // A later paste goes where the location dialog says.
                var location = Ui.WhenShown<LocationDlg>(dlg => Ui.Field<Button>(dlg, "bttnRight").PerformClick());
                Paste(form, "Китай\r\n");
                location();
                Assert.Equal(new[] { "Болты|7318158900|10|Китай", "Гайки|7318160000|5|" }, Rows(view.DataSource));

                Bind(view, 0, "Графа 31: наименование товара");
                Bind(view, 1, "Графа 33: код товара по ТН ВЭД");
                Assert.Equal("/DCL/DCL_LOAD/G33", view.DataSource.Columns[1].GetFieldInfo().FullId);
                Assert.StartsWith("Графа 33: код товара по ТН ВЭД\r\n[1]", view.DataSource.Columns[1].Caption);
                view.CurrencyCode = "840";

                var error = Assert.Throws<COMException>(() => Transfer(view));
                Assert.Contains("not registered", error.Message);
                Assert.Equal(new[] { "Болты|7318158900", "Гайки|7318160000" }, Carried(view));
            });
        }

        [Fact]
        public void BindingIsSavedAndOpenedAgain()
        {
            WithScreen((form, view, grid) =>
            {
                const string goods = "Наименование\tКол-во\r\nБолты\t10\r\n";
                Paste(form, goods);
                Bind(view, 1, "Количество (QUANTITY)");
                view.FirstDataRow = 2;
                view.CurrencyCode = "840";
                string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
                RaiseFileEvent(view, "SaveSchema", file);

                Click(view, "bttnClear");
                Paste(form, goods);
                view.FirstDataRow = 1;
                view.CurrencyCode = "";
                RaiseFileEvent(view, "OpenSchema", file);
                File.Delete(file);

                Assert.Equal("/DCL/DCL_LOAD/DCL_LOAD_ITEM/QUANTITY", view.DataSource.Columns[1].GetFieldInfo().FullId);
                Assert.StartsWith("Количество (QUANTITY)\r\n[1]", view.DataSource.Columns[1].Caption);
                Assert.Equal(2, view.FirstDataRow);
                Assert.Equal("840", view.CurrencyCode);
            });
        }

        /// <summary>A left click on a header sorts the grid; the transfer takes the rows as shown.</summary>
        [Fact]
        public void SortedGridIsCarriedInTheOrderShown()
        {
            WithScreen((form, view, grid) =>
            {
                Paste(form, "Шайбы\t3\r\nБолты\t1\r\nГайки\t2\r\n");
                Bind(view, 0, "Графа 31: наименование товара");
                ClickHeader(grid, 0);

                Assert.Equal(new[] { "Болты", "Гайки", "Шайбы" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value));
                Assert.Throws<COMException>(() => Transfer(view));
                Assert.Equal(new[] { "Болты", "Гайки", "Шайбы" }, Carried(view));
            });
        }

        /// <summary>A first paste that brings a script rule: the rule fills the first column.</summary>
        [Fact]
        public void FirstPasteWithScriptRuleFillsFirstColumn()
        {
            WithScreen((form, view, grid) =>
            {
                var presenter = Ui.Field<object>(view, "_presenter");
                var script = new Converter2010.Core.Rule(Ui.Field<Transformation>(presenter, "_tf"),
                    SrcDocumentManager.CreateDocument(SrcDocumentType.Script, "Built-in").CreateRuleDataSource("Priledor_RecordNumber"), false);
                Ui.Call(presenter, "ViewOnDataPasted", view,
                    new EventArgs<PastedData>(new PastedData("Болты;10\r\nГайки;5\r\n", DataBindingLocation.Replace, script)));
                Assert.Equal(new[] { "1|10", "2|5" }, Rows(view.DataSource));
            });
        }

        /// <summary>
        /// After "Очистить" the grid has no columns and no sort: the pointer moves over it freely,
        /// and a transfer asks for data first.
        /// </summary>
        [Fact]
        public void ClearedGridAsksForDataFirst()
        {
            WithScreen((form, view, grid) =>
            {
                Paste(form, "Шайбы\t3\r\nБолты\t1\r\n");
                ClickHeader(grid, 0);
                var header = Header(grid, 0);
                MoveTo(grid, header);

                Click(view, "bttnClear");
                MoveTo(grid, header);

                var error = Assert.Throws<Exception>(() => Transfer(view));
                Assert.Equal("Необходимо сначала вставить данные из Excel", error.Message);
            });
        }

        private static void WithScreen(Action<MainFormLite, DataBindView, DataGridView> test)
        {
            Ui.Run(() =>
            {
                using (var form = new MainFormLite())
                {
                    form.Show();
                    Application.DoEvents();
                    var view = form.Controls.OfType<DataBindView>().Single();
                    test(form, view, Ui.Field<GridControl>(view, "gridControl1").Controls.OfType<DataGridView>().Single());
                }
            });
        }

        private static void Paste(MainFormLite form, string table)
        {
            Clipboard.SetText(table);
            var key = new KeyEventArgs(Keys.Control | Keys.V);
            Ui.Call(form, "OnKeyDown", key);
            // The key goes no further, so a focused box or grid does not paste the text as well.
            Assert.True(key.SuppressKeyPress);
            Application.DoEvents();
        }

        /// <summary>Binds a column as a click in its header's field menu does.</summary>
        private static void Bind(DataBindView view, int column, string field)
        {
            var menu = new ContextMenuStrip();
            Ui.Call(view, "AddFieldItems", menu.Items, null, column, view.DataSource.Columns[column].GetFieldInfo());
            menu.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == field).PerformClick();
        }

        /// <summary>A point in a column's header, left of the header's buttons.</summary>
        private static Point Header(DataGridView grid, int column)
        {
            var header = grid.GetCellDisplayRectangle(column, -1, false);
            return new Point(header.X + 10, header.Y + header.Height / 2);
        }

        /// <summary>A left click on a column's header, its events in the order Mono raises them.</summary>
        private static void ClickHeader(DataGridView grid, int column)
        {
            var point = Header(grid, column);
            foreach (var method in new[] { "OnMouseDown", "OnMouseClick", "OnMouseUp" })
                Ui.Call(grid, method, new MouseEventArgs(MouseButtons.Left, 1, point.X, point.Y, 0));
            Application.DoEvents();
        }

        private static void MoveTo(DataGridView grid, Point point)
        {
            Ui.Call(grid, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, point.X, point.Y, 0));
            Application.DoEvents();
        }

        private static void Click(DataBindView view, string button)
        {
            ((Button)view.Controls.Find(button, true).Single()).PerformClick();
            Application.DoEvents();
        }

        private static void Transfer(DataBindView view)
        {
            ((Button)view.Controls.Find("bttnTransfer", true).Single()).PerformClick();
        }

        /// <summary>Raises a file event as the open and save buttons do once their dialog is closed.</summary>
        private static void RaiseFileEvent(DataBindView view, string name, string file)
        {
            typeof(DataBindView).GetMethod("Raise", BindingFlags.Instance | BindingFlags.NonPublic).MakeGenericMethod(typeof(string))
                .Invoke(view, new object[] { Ui.Field<EventHandler<EventArgs<string>>>(view, name), file });
        }

        /// <summary>
        /// The goods records that the transfer hands to CONV: the presenter's rows as the grid
        /// shows them, turned into the declaration.
        /// </summary>
        private static string[] Carried(DataBindView view)
        {
            var data = (DataTable)Ui.Call(Ui.Field<object>(view, "_presenter"), "GetSortedData");
            using (var helper = new ConverterLiteTransformatioHelper(data, DstDocumentManager.CreateDocument("DclConv.App", "cddl"),
                null, view.FirstDataRow, view.SortedColumns, view.SelectedCells, view.RowHandles))
            {
                var xml = new XmlDocument();
                xml.LoadXml(helper.CreateTransformation().DoTransferToString(new TransformationProperties()));
                return xml.SelectNodes("/DCL/DCL_LOAD").Cast<XmlNode>()
                    .Select(n => string.Join("|", n.SelectNodes(".//text()").Cast<XmlNode>().Select(t => t.Value))).ToArray();
            }
        }

        private static string[] Rows(DataTable table)
        {
            return table.Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)).ToArray();
        }
    }
}
