using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Converter2010.Presenter;
using Xunit;

namespace Converter2010.Tests
{
    /// <summary>
    /// MainFormLite shown by a few lines of code: it takes a table pasted with Ctrl+V, binds its
    /// columns to the declaration's fields through the column menu and transfers them (CONV
    /// refuses the transfer here, as the product is not registered).
    /// </summary>
    public class MainFormLiteTests
    {
        [Fact]
        public void MainFormLitePastesBindsAndTransfers()
        {
            Ui.Run(() =>
            {
                using (var form = new MainFormLite())
                {
                    form.Show();
                    Application.DoEvents();
                    var view = form.Controls.OfType<DataBindView>().Single();

                    Clipboard.SetText("Болты\t7318158900\t10\r\nГайки\t7318160000\t5\r\n");
                    Invoke(form, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.V));
                    Application.DoEvents();

                    Assert.Equal(new[] { "Болты|7318158900|10", "Гайки|7318160000|5" },
                        view.DataSource.Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)));

                    Bind(view, 0, "Графа 31: наименование товара");
                    Bind(view, 1, "Графа 33: код товара по ТН ВЭД");
                    Assert.Equal("/DCL/DCL_LOAD/G33", view.DataSource.Columns[1].GetFieldInfo().FullId);
                    Assert.StartsWith("Графа 33: код товара по ТН ВЭД\r\n[1]", view.DataSource.Columns[1].Caption);
                    view.CurrencyCode = "840";

                    var transfer = (Button)view.Controls.Find("bttnTransfer", true).Single();
                    var error = Assert.Throws<COMException>(() => transfer.PerformClick());
                    Assert.Contains("not registered", error.Message);
                }
            });
        }

        /// <summary>Binds a column as a click in its header's field menu does.</summary>
        private static void Bind(DataBindView view, int column, string field)
        {
            var menu = new ContextMenuStrip();
            Invoke(view, "AddFieldItems", menu.Items, null, column, view.DataSource.Columns[column].GetFieldInfo());
            menu.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == field).PerformClick();
        }

        private static void Invoke(object target, string method, params object[] args)
        {
            try
            {
                target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }
    }
}
