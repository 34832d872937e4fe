/*
 * Tests of the main window that build a small workbook with Workbooks, save a scheme over it with
 * SavedScheme and load it into a fresh MainForm through OpenFile. Each test then reaches the
 * form's private fields and handlers by name through Ui.Field and Ui.Call, and checks the form's
 * Transformation in `_tf` together with the rule and destination trees. Tests that need a shown
 * window, pumped messages or drag events run inside Ui.Run on an STA thread and flush pending work
 * with Application.DoEvents.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Converter2010.Core;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using Xunit;

namespace Converter2010.Tests
{
    /// <summary>
    /// The main window as Program creates it, driven through its own handlers.
    /// </summary>
    public class MainFormTests
    {
        /// <summary>
        /// Lets the caller fill an empty Transformation, then saves it under a new GUID name, so no
        /// two tests share a scheme file. The folder is the one Workbooks.CreateSheets creates, and
        /// every caller here writes a workbook before calling this.
        /// </summary>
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

                var tree = Ui.Field<TreeList>(form, "ruleTreeList");
                Assert.Equal(1, tree.Nodes.Count);
                // The table rule gets three child nodes for a two-column range, and the second of
                // them carries the first header cell's text.
                Assert.Equal(3, tree.Nodes[0].Nodes.Count);
                Assert.Equal("Номер", tree.Nodes[0].Nodes[1].GetValue(Ui.Field<DevExpress.XtraTreeList.Columns.TreeListColumn>(form, "colName")));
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
                // The R1C1:R2C2 link covers the same cells as A1:B2 in the other tests.
                Ui.Call(form, "PasteFromClipboard", Ui.ExcelLink(book, "Sheet1", "R1C1:R2C2"));
                var tf = Ui.Field<Transformation>(form, "_tf");
                IRule table = tf.Childs.Single();
                // The destination elements come from a document built on its own. This lets the
                // binding be set without the pickers.
                var doc = DstDocumentManager.CreateDocument(Schemes.Module, "gcGTD");
                Ui.Call(form, "SetBind", table, doc.GetElement("/GTD/Goods"));
                Ui.Call(form, "SetBind", table.Childs[2], doc.GetElement("/GTD/Goods/Description"));
                // Saving through the menu handler writes back to the opened scheme file. The
                // second form below reads that file to prove the bindings were stored.
                Ui.Call(form, "ToolStripMenuItemFileSave_Click", form, EventArgs.Empty);
            }

            using (var form = new MainForm())
            {
                form.OpenFile(scheme);
                IRule table = Ui.Field<Transformation>(form, "_tf").Childs.Single();
                Assert.Equal("/GTD/Goods", table.BoundTo.GetPath());
                Assert.Equal("/GTD/Goods/Description", table.Childs[2].BoundTo.GetPath());
            }
        }
    
        [Fact]
        public void PickersShowTheChosenDocumentFilteredAndEnterInFilterBoxBindsTheFocusedRule()
        {
            string book = Workbooks.Create(".xlsx", new object[] { "Номер", "Описание" }, new object[] { 1, "Болты" });
            string scheme = SavedScheme(tf => Schemes.Goods(tf, book, "A1:B2"));

            using (var form = new MainForm())
            {
                // Index 0 of the module picker is the "not chosen" entry (see the next test), so
                // index 1 is the first real module. Picking it fills the document picker and the
                // destination tree.
                Ui.Field<DevExpress.XtraEditors.LookUpEdit>(form, "modules").SelectedIndex = 1;
                Assert.Equal("Декларация на товары", Convert.ToString(Ui.Field<DevExpress.XtraEditors.LookUpEdit>(form, "documents").SelectedItem));
                var dst = Ui.Field<DstTreeList>(form, "dstTreeList");
                Assert.Equal("/GTD", ((DstTreeListNode)dst.Nodes[0]).Element.GetPath());

                // The tree starts with main fields only, and its box says so.
                Func<string[]> goodsFields = () =>
                {
                    var goodsNode = dst.Nodes[0].Nodes.Cast<DstTreeListNode>().Single(n => n.Element.Name == "Goods");
                    goodsNode.Expanded = true;
                    return goodsNode.Nodes.Cast<DstTreeListNode>().Select(n => n.Element.Name).ToArray();
                };
                var mainFieldOnly = Ui.Field<CheckBox>(form, "checkBoxMainFieldOnly");
                Assert.True(mainFieldOnly.Checked);
                Assert.Equal(new[] { "GoodsNumber", "Description" }, goodsFields());
                // Clearing the box must repopulate the tree with secondary fields such as Price,
                // so the filter is applied on each toggle.
                mainFieldOnly.Checked = false;
                Assert.Contains("Price", goodsFields());

                form.OpenFile(scheme);

                // Under the filter only matching elements and their ancestors stay: Goods remains
                // as the path to Description, and its other fields are hidden.
                Ui.Field<DevExpress.XtraEditors.TextEdit>(form, "filterTextBox").Text = "Описание товара";
                var goods = dst.Nodes[0].Nodes.Cast<DstTreeListNode>().Single(n => n.Element.Name == "Goods");
                Assert.Equal(new[] { "Description" }, goods.Nodes.Cast<DstTreeListNode>().Select(n => n.Element.Name));

                var tree = Ui.Field<TreeList>(form, "ruleTreeList");
                tree.FocusedNode = tree.Nodes[0];
                dst.FocusedNode = goods;
                // Enter binds the focused rule (the table, tree.Nodes[0]) to the focused
                // destination node (Goods), so both focuses must be set before the key arrives.
                Ui.Call(form, "filterTextBox_KeyDown", form, new KeyEventArgs(Keys.Enter));
                IRule table = Ui.Field<Transformation>(form, "_tf").Childs.Single();
                Assert.Equal("/GTD/Goods", table.BoundTo.GetPath());

                // The handler is called with null event args, so it must not read them.
                Ui.Call(form, "ruleTreeListDestinationClearButton_ButtonClick", form, null);
                Assert.Null(table.BoundTo);
            }
        }

        [Fact]
        public void DocumentPickerShowsNotChosenWithNoSchemeAndAfterGoingBackToNoModule()
        {
            Ui.Run(() =>
            {
                var errors = new System.Collections.Generic.List<Exception>();
                // Exceptions thrown in handlers during DoEvents or Refresh go to
                // Application.ThreadException and not to the test. They are collected here so the
                // final Assert.Empty can catch them.
                System.Threading.ThreadExceptionEventHandler onError = (sender, e) => errors.Add(e.Exception);
                Application.ThreadException += onError;
                try
                {
                    using (var form = new MainForm())
                    {
                        var modules = Ui.Field<DevExpress.XtraEditors.LookUpEdit>(form, "modules");
                        var documents = Ui.Field<DevExpress.XtraEditors.LookUpEdit>(form, "documents");
                        // Read before the first paint: Mono answers an exception in a paint by replacing the control.
                        Assert.Equal("Не выбран", documents.Text);
                        form.Show();
                        form.Refresh();
                        Application.DoEvents();

                        modules.SelectedIndex = 1;
                        Assert.Equal("Декларация на товары", documents.Text);
                        modules.SelectedIndex = 0;
                        form.Refresh();
                        Application.DoEvents();
                        Assert.Equal("Не выбран", documents.Text);
                        Assert.Empty(errors);
                    }
                }
                finally
                {
                    // Removed in finally so the handler does not outlive this test, even when an
                    // assertion fails.
                    Application.ThreadException -= onError;
                }
            });
        }

        [Fact]
        public void BoundRulesListMovesARulesRowOfTheTable()
        {
            string book = Workbooks.Create(".xlsx", new object[] { "Номер" }, new object[] { 1 });
            // Assigned inside the lambda so both rules' Guids are still available after the scheme
            // is saved and reopened.
            Rule first = null, second = null;
            string scheme = SavedScheme(tf =>
            {
                first = Schemes.Goods(tf, book, "A1:A2");
                second = Schemes.Goods(tf, book, "A1:A2");
            });

            using (var form = new MainForm())
            {
                form.OpenFile(scheme);
                // Both rules are built over the same range, and the test reads the row order from
                // the first rule's bound table.
                var table = (TableElement)Ui.Field<Transformation>(form, "_tf").Childs[0].BoundTo;
                Ui.Call(form, "FillBoundRulesList", table, Guid.Empty);
                Ui.Field<DevExpress.XtraEditors.ListBoxControl>(form, "boundRulesListBox").SelectedIndex = 0;
                // With row 0 selected, "down" swaps it with row 1, so the second rule's Guid comes
                // first.
                Ui.Call(form, "btMoveRuleDown_Click", form, EventArgs.Empty);

                Assert.Equal(second.Guid, table.GetBoundRules()[0][0]);
                Assert.Equal(first.Guid, table.GetBoundRules()[1][0]);

                // With no row chosen (the list box's SelectedItem is null) "down" leaves the order as it is.
                Ui.Call(Ui.Field<object>(form, "_boundRulesList"), "MoveItemDown", new object[] { null });
                Assert.Equal(second.Guid, table.GetBoundRules()[0][0]);
            }
        }

        /// <summary>
        /// Rules dragged in the rule tree, which raises its drag events as below: a place allowed
        /// after a refused one takes the drop again, a table cannot go under its own rows, and a
        /// table dropped in another table leaves its own.
        /// </summary>
        [Fact]
        public void RuleTreeDragRefusesOnlyPlacesThatBreakTheTree()
        {
            string book = Workbooks.Create(".xlsx", new object[] { "Номер" }, new object[] { 1 });
            string scheme = SavedScheme(tf =>
            {
                Schemes.Goods(tf, book, "A1:A2");
                // The second table becomes a child of the first. The tree is then goods (its rows
                // at Nodes[0] and [1], the inner table at [2]) plus a third table at top level.
                Schemes.Goods(tf, book, "A1:A2").MoveToAnotherRuleChilds(tf.Childs[0]);
                Schemes.Goods(tf, book, "A1:A2");
            });

            Ui.Run(() =>
            {
                using (var form = new MainForm())
                {
                    form.OpenFile(scheme);
                    form.Show();
                    var tree = Ui.Field<TreeList>(form, "ruleTreeList");
                    // All nodes must be expanded and laid out before the hit test in `to` can find
                    // rows of the inner table. DoEvents lets the layout happen.
                    tree.ExpandAll();
                    Application.DoEvents();
                    TreeListNode goods = tree.Nodes[0], number = goods.Nodes[1], inner = goods.Nodes[2], other = tree.Nodes[1];
                    // The drag of a node to the top of the target's row (an insert before it).
                    Func<TreeListNode, TreeListNode, DragEventArgs> to = (dragged, target) =>
                    {
                        // Scans pixel rows at x = 60 from the top and takes the first one whose
                        // hit node is the target. A target not on screen makes First throw.
                        int y = Enumerable.Range(0, tree.Height).First(v => tree.CalcHitInfo(new Point(60, v)).Node == target);
                        // One pixel below the row's top edge places the drop before the target.
                        // DragEventArgs takes screen coordinates, so the point is converted.
                        Point point = tree.PointToScreen(new Point(60, y + 1));
                        return new DragEventArgs(new DataObject(dragged), 0, point.X, point.Y, DragDropEffects.Move | DragDropEffects.Copy, DragDropEffects.None);
                    };

                    // Enter and over on its own row come first, so the following DragOver is
                    // judged after another answer has already been given.
                    Ui.Call(tree, "OnDragEnter", to(number, number));
                    Ui.Call(tree, "OnDragOver", to(number, number));
                    var beforeFirstRow = to(number, goods.Nodes[0]);
                    Ui.Call(tree, "OnDragOver", beforeFirstRow);
                    Assert.Equal(DragDropEffects.Move, beforeFirstRow.Effect);

                    Ui.Call(tree, "OnDragEnter", to(goods, goods));
                    // inner.Nodes[1] lies inside goods's own subtree, so dropping goods there
                    // would make the table its own descendant.
                    var underItsOwnRows = to(goods, inner.Nodes[1]);
                    Ui.Call(tree, "OnDragOver", underItsOwnRows);
                    Assert.Equal(DragDropEffects.None, underItsOwnRows.Effect);

                    // A table dropped beside a row of another table moves there, out of its own table.
                    Ui.Call(tree, "OnDragDrop", to(inner, other.Nodes[1]));
                    var tf = Ui.Field<Transformation>(form, "_tf");
                    // After the drop the first table has no table left among its children, and the
                    // second has exactly one, whose Parent points back to it.
                    Assert.DoesNotContain(tf.Childs[0].Childs, r => r.IsTable());
                    Assert.Same(tf.Childs[1], tf.Childs[1].Childs.Single(r => r.IsTable()).Parent);
                }
            });
        }

        [Fact]
        public void ContextMenuAddsSimpleScriptRuleAfterTheFocusedRule()
        {
            string book = Workbooks.Create(".xlsx", new object[] { "Описание" }, new object[] { "болты" });
            string scheme = SavedScheme(tf => Schemes.Goods(tf, book, "A1:A2"));

            using (var form = new MainForm())
            {
                form.OpenFile(scheme);
                var tree = Ui.Field<TreeList>(form, "ruleTreeList");
                // Focus is on the first header-cell rule (index 1), so the script rule is expected
                // at index 2, right after it.
                tree.FocusedNode = tree.Nodes[0].Nodes[1];
                var menu = Ui.Field<ToolStripMenuItem>(form, "SimpleScriptToolStripMenuItem");
                // Items are found by Tag, which holds the script's name, and not by their text.
                menu.DropDownItems.Cast<ToolStripItem>().Single(i => (string)i.Tag == "Priledor_UpperCase").PerformClick();

                IRule table = Ui.Field<Transformation>(form, "_tf").Childs.Single();
                var script = (ScriptRuleDataSource)table.Childs[2].Source;
                Assert.Equal("Priledor_UpperCase", script.Script.Name);
                // The new script's first input parameter is the Guid of the rule that was focused,
                // which ties its input to that rule.
                Assert.Equal(table.Childs[1].Guid, script.Script.InputParams[0].Value);
            }
        }

        [Fact]
        public void RuleTreeCellsRenameAndDeleteRules()
        {
            string book = Workbooks.Create(".xlsx", new object[] { "Номер" }, new object[] { 1 });
            string scheme = SavedScheme(tf => { Schemes.Cell(tf, book, "A2"); Schemes.Cell(tf, book, "A1"); });

            using (var form = new MainForm())
            {
                form.OpenFile(scheme);
                var tree = Ui.Field<TreeList>(form, "ruleTreeList");
                var tf = Ui.Field<Transformation>(form, "_tf");
                // Writing the cell through the column indexer must rename the rule behind the
                // node.
                tree.Nodes[0][Ui.Field<DevExpress.XtraTreeList.Columns.TreeListColumn>(form, "colName")] = "Номер ДТ";
                Assert.Equal("Номер ДТ", tf.Childs[0].Name);

                // Removing the second rule must update both `_tf` and the tree: each goes from two
                // entries to one.
                Ui.Call(form, "RemoveRule", tf.Childs[1]);
                Assert.Single(tf.Childs);
                Assert.Equal(1, tree.Nodes.Count);
            }
        }

        [Fact]
        public void AutosaveWritesTheSchemeBackup()
        {
            Ui.Run(() =>
            {
                using (var form = new MainForm())
                {
                    IntPtr handle = form.Handle; // the shown window that the ticks are sent to
                    Ui.Call(form, "SetBackupInterval", 5);
                    Assert.True(Ui.Field<ToolStripMenuItem>(form, "ToolStripMenuItemSaveBackupInterval1").Checked);
                    // The backup sits in the user's app data folder and is named after the scheme
                    // with ".bak" added.
                    string backup = Path.Combine((string)Ui.Call(form, "GetUserAppDataPath"), Ui.Field<Transformation>(form, "_tf").Name + ".bak");

                    // The timer's ticks wait for the UI thread (busy here), so no save runs beside the user's edits.
                    Ui.Field<System.Timers.Timer>(form, "saveBackupTimer").Interval = 10;
                    // Half a second gives the 10 ms timer many chances to fire. The file must
                    // still be absent, because this thread never pumps messages.
                    System.Threading.Thread.Sleep(500);
                    Assert.False(File.Exists(backup));
                    // Pumping messages lets a queued tick run on the UI thread, and that tick
                    // writes a valid scheme file.
                    Application.DoEvents();
                    Assert.True(Transformation.IsValidCnvtxFile(backup));
                    // Setting the interval to 0 and deleting the backup files stops the file from
                    // outliving this test.
                    Ui.Call(form, "SetBackupInterval", 0);
                    Ui.Call(form, "DeleteBackupFiles");
                }
            });
        }

        [Fact]
        public void RegisterReachesConvWhichRefuses()
        {
            using (var form = new MainForm())
            {
                Assert.True(Ui.Field<ToolStripMenuItem>(form, "ToolStripMenuItemHelpAbout").Enabled);
                // Call unwraps TargetInvocationException, so Assert.Throws sees the COMException
                // raised by the handler itself.
                Assert.Throws<System.Runtime.InteropServices.COMException>(() => Ui.Call(form, "ToolStripMenuItemServiceRegister_Click", form, EventArgs.Empty));
            }
        }
    }
}
