using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Converter2010.Core;
using DevExpress.XtraTreeList;
using Xunit;

namespace Converter2010.Tests
{
    /// <summary>
    /// The main window as Program creates it, driven through its own handlers.
    /// </summary>
    public class MainFormTests
    {
        private static T Field<T>(object form, string name)
        {
            return (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        private static object Call(object form, string name, params object[] args)
        {
            var method = form.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic)
                .First(m => m.Name == name && m.GetParameters().Length == args.Length);
            return method.Invoke(form, args);
        }

        /// <summary>The "Link" data object that Excel puts on the clipboard for a copied range.</summary>
        private static DataObject ExcelLink(string workbook, string sheet, string r1c1Range)
        {
            string link = "Excel\0" + Path.GetDirectoryName(workbook) + "/[" + Path.GetFileName(workbook) + "]" + sheet + "\0" + r1c1Range + "\0\0";
            var data = new DataObject();
            data.SetData("Link", new MemoryStream(Encoding.Default.GetBytes(link)));
            return data;
        }

        private static string SavedScheme(Action<Transformation> build)
        {
            var tf = new Transformation();
            build(tf);
            string file = Path.Combine(Path.GetTempPath(), "conv2010tests", Guid.NewGuid().ToString("N") + ".cnvtx");
            tf.Save(file, UnbindedRuleShowing.Show);
            return file;
        }

        [Fact]
        public void OpenFileShowsTheSchemesRulesAsTreeNodes()
        {
            string book = Workbooks.Create(".xlsx", new object[] { "Номер", "Описание" }, new object[] { 1, "Болты" });
            string scheme = SavedScheme(tf => Schemes.Goods(tf, book, "A1:B2", "GoodsNumber", "Description"));

            using (var form = new MainForm())
            {
                form.OpenFile(scheme);

                var tree = Field<TreeList>(form, "ruleTreeList");
                Assert.Equal(1, tree.Nodes.Count);
                Assert.Equal(3, tree.Nodes[0].Nodes.Count);
                Assert.Equal("Номер", tree.Nodes[0].Nodes[1].GetValue(Field<DevExpress.XtraTreeList.Columns.TreeListColumn>(form, "colName")));
            }
        }

        [Fact]
        public void PastedLinkIsBoundSavedAndReopenedWithItsBinding()
        {
            string book = Workbooks.Create(".xlsx", new object[] { "Номер", "Описание" }, new object[] { 1, "Болты" });
            string scheme = SavedScheme(tf => { });

            using (var form = new MainForm())
            {
                form.OpenFile(scheme);
                Call(form, "PasteFromClipboard", ExcelLink(book, "Sheet1", "R1C1:R2C2"));
                var tf = Field<Transformation>(form, "_tf");
                IRule table = tf.Childs.Single();
                var doc = DstDocumentManager.CreateDocument(Schemes.Module, "gcGTD");
                Call(form, "SetBind", table, doc.GetElement("/GTD/Goods"));
                Call(form, "SetBind", table.Childs[2], doc.GetElement("/GTD/Goods/Description"));
                Call(form, "ToolStripMenuItemFileSave_Click", form, EventArgs.Empty);
            }

            using (var form = new MainForm())
            {
                form.OpenFile(scheme);
                IRule table = Field<Transformation>(form, "_tf").Childs.Single();
                Assert.Equal("/GTD/Goods", table.BoundTo.GetPath());
                Assert.Equal("/GTD/Goods/Description", table.Childs[2].BoundTo.GetPath());
            }
        }
    }
}
