/*
 * Drives the scheme dialogs through their private handlers and fields, then checks the result by
 * running the transformation and comparing its records. Several tests build a scheme on the
 * two-table workbook from Workbook(). They open a dialog either from a MainForm loaded with
 * OpenFile(SavedScheme()) or through a ViewManager filled by ViewRegistrationHelper.RegisterViews.
 * The dialog is driven inside the callback given to Ui.WhenShown, which is set up before the call
 * that opens it; the delegate that Ui.WhenShown returns is called right after that call. The log,
 * settings, panel and grid tests work on their views directly, and the log file test calls a
 * private static reader by reflection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Converter2010.Core;
using Converter2010.Core.Excel;
using Converter2010.Presenter;
using Converter2010.Presenter.Interfaces;
using DevExpress.XtraGrid;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using Xunit;

namespace Converter2010.Tests
{
    /// <summary>
    /// The dialogs the main window opens on the scheme (range, sources, data check), each created
    /// through the view manager with the parameter the main window gives it.
    /// </summary>
    public class DialogTests
    {
        // Two tables on one sheet: A1:D3 and, with its columns in another order, F1:I3.
        private static string Workbook()
        {
            // The null fifth entry of each row leaves column E empty, which separates A1:D3 from
            // F1:I3. The second table has the same headers in the order Валюта, Цена, Номер,
            // Описание, so a rule that maps by header reads Номер from column H there.
            return Workbooks.Create(".xlsx",
                new object[] { "Номер", "Описание", "Цена", "Валюта", null, "Валюта", "Цена", "Номер", "Описание" },
                new object[] { 1, "болты", 2.5, "RUB", null, "USD", 30, 11, "гвозди" },
                new object[] { 2, "гайки", 3, "RUB", null, "EUR", 40, 12, "шурупы" });
        }

        /// <summary>
        /// Passes GoodsNumber, Description, Price and Currency to Schemes.Goods for the four
        /// columns of A1:D3, then saves the scheme so that MainForm.OpenFile can load it.
        /// </summary>
        private static string SavedScheme()
        {
            var scheme = new Transformation();
            Schemes.Goods(scheme, Workbook(), "A1:D3", "GoodsNumber", "Description", "Price", "Currency");
            // Each call makes a fresh GUID name in a conv2010tests folder under the temp path, so
            // no two calls share a scheme file.
            string file = Path.Combine(Path.GetTempPath(), "conv2010tests", Guid.NewGuid().ToString("N") + ".cnvtx");
            scheme.Save(file, UnbindedRuleShowing.Show);
            return file;
        }

        [Fact]
        public void RangeSelectionFromMainWindowRepointsTableRuleAndMapsColumnsByHeader()
        {
            Ui.Run(() =>
            {
                using (var form = new MainForm())
                {
                    form.OpenFile(SavedScheme());
                    var tree = Ui.Field<TreeList>(form, "ruleTreeList");
                    // The change-range handler below works on the focused node; the first root
                    // node is the goods table rule built by SavedScheme.
                    tree.FocusedNode = tree.Nodes[0];
                    var changeRange = Ui.WhenShown<RangeSelectionView>(view =>
                    {
                        // F1:I3 has all four headers of A1:D3, so the list of rules to remove
                        // stays empty before OK.
                        view.NewRangeName = "F1:I3";
                        Assert.Empty(Ui.Field<TreeList>(view, "removingRules").GetNodeList());
                        Ui.Field<Button>(view, "ok").PerformClick();
                    });
                    Ui.Call(form, "ToolStripMenuItemChangeRange_Click", form, EventArgs.Empty);
                    changeRange();

                    var tf = Ui.Field<Transformation>(form, "_tf");
                    var node = (TreeListRuleNode)tree.GetDataRecordByNode(tree.Nodes[0]);
                    Assert.Equal("F1:I3", node.GetDataByFieldName("colRangeName"));
                    // Skip(1) passes over the first child node. The remaining children keep the
                    // A1:D3 header order, although in F1:I3 those columns lie in another order.
                    Assert.Equal(new[] { "Номер", "Описание", "Цена", "Валюта" },
                        tree.Nodes[0].Nodes.Cast<TreeListNode>().Skip(1).Select(n => n.GetValue(Ui.Field<TreeListColumn>(form, "colName"))));
                    // The columns are read by header. For the first record, Номер is 11 from H2,
                    // Описание is гвозди from I2, Цена is 30 from G2 and Валюта is USD from F2,
                    // which gives 11|гвозди|30|USD.
                    Assert.Equal(new[] { "11|гвозди|30|USD", "12|шурупы|40|EUR" }, Schemes.Records(Schemes.Run(tf), "/GTD/Goods"));
                }
            });
        }

        [Fact]
        public void MainWindowOpensSourcesDataCheckAndDocumentForm()
        {
            Ui.Run(() =>
            {
                using (var form = new MainForm())
                {
                    form.OpenFile(SavedScheme());
                    var sources = Ui.WhenShown<SourcesSelectionForm>(view =>
                    {
                        // The workbook's single sheet shows in the second cell of the first row of
                        // the sheets grid.
                        Assert.Equal("Sheet1", Ui.Field<DataGridView>(view, "sheets").Rows[0].Cells[1].Value);
                        // ОК and Отмена are on the form, at its bottom right, where a mouse reaches them.
                        foreach (var name in new[] { "bttnOK", "bttnCancel" })
                        {
                            var button = Ui.Field<Button>(view, name);
                            // Maps the button's client area to the screen and back into the form's
                            // client coordinates, so the check does not depend on how deeply the
                            // button is nested. An X past half the client width places the button
                            // on the right.
                            var bounds = view.RectangleToClient(button.RectangleToScreen(button.ClientRectangle));
                            Assert.True(view.ClientRectangle.Contains(bounds) && bounds.X > view.ClientSize.Width / 2, name + " at " + bounds);
                        }
                        Ui.Field<Button>(view, "bttnOK").PerformClick();
                        Assert.Equal(DialogResult.OK, view.DialogResult);
                    });
                    Ui.Call(form, "toolStripButton1_Click", form, EventArgs.Empty);
                    sources();
                    var check = Ui.WhenShown<DataValidationView>(view =>
                    {
                        // The first row counts only the two data rows of A1:D3; the header row is
                        // not counted.
                        Assert.Equal("Записей: 2", Ui.Field<DataGridView>(view, "grid").Rows[0].Cells["colValues"].Value);
                        // Setting DialogResult closes a modal form, so the check dialog ends
                        // without a button click.
                        view.DialogResult = DialogResult.OK;
                    });
                    Ui.Call(form, "toolStripCheckExcel_Click", form, EventArgs.Empty);
                    check();
                    Ui.Call(form, "showDocButton_Click", form, EventArgs.Empty);
                    // The handler returns no form, so the form is looked up in
                    // Application.OpenForms. Single() fails if more than one document form is
                    // open.
                    using (var document = Application.OpenForms.OfType<DocumentForm>().Single())
                        Assert.Equal("Декларация на товары/Декларант: документы", document.Text);
                }
            });
        }

        [Fact]
        public void RangeSelectionRemovesUnmappedRulesAndTheirDependents()
        {
            Ui.Run(() =>
            {
                var tf = new Transformation();
                // Only GoodsNumber and Price get document fields, and Описание gets null. Rules
                // still exist for all four columns, as the checks at the end show.
                var goods = Schemes.Goods(tf, Workbook(), "A1:D3", "GoodsNumber", null, "Price");
                // The script reads the Описание column rule, Childs[2], and writes upper case into
                // Goods/Description, which makes it a dependent of that rule.
                Schemes.Script(tf, goods, "Priledor_UpperCase", goods.Childs[2].Guid)
                    .Bind(Schemes.Gtd().GetElement("/GTD/Goods/Description"), RuleBindingDirection.ToNewRow);
                using (var view = (RangeSelectionView)Ui.Open<IRangeSelectionView>(PresenterParam.From<IRule>(goods)))
                {
                    // F1:H3 has no "Описание": its rule goes, and the script reading it with it.
                    view.NewRangeName = "F1:H3";
                    var removing = Ui.Field<TreeList>(view, "removingRules");
                    // The unmapped column rule is listed first, then the script that reads it.
                    Assert.Equal(new[] { "Описание", "Priledor_UpperCase" },
                        removing.GetNodeList().Select(n => n.GetDisplayText(removing.Columns[0])));

                    // ApplyChanges shows a box, which the callback closes with OK. The returned
                    // delegate is called only after ApplyChanges returns.
                    var confirm = Ui.WhenShown<Form>(box => box.DialogResult = DialogResult.OK);
                    Assert.True(view.ApplyChanges());
                    confirm();
                }

                // Описание is gone. Номер, Цена and Валюта remain, in their old order, even though
                // F1:H3 holds them as Валюта, Цена, Номер.
                Assert.Equal(new[] { "Номер", "Цена", "Валюта" }, goods.Childs.Skip(1).Select(r => r.Name));
                // 11 comes from H2 and 30 from G2. Валюта has no document field, and the removed
                // script no longer writes Description.
                Assert.Equal(new[] { "11|30", "12|40" }, Schemes.Records(Schemes.Run(tf), "/GTD/Goods"));
            });
        }

        [Fact]
        public void ScriptSelectionTakesParametersPickedInScrTargetDlg()
        {
            Ui.Run(() =>
            {
                var tf = new Transformation();
                var goods = Schemes.Goods(tf, Workbook(), "A1:D3", "GoodsNumber");
                // The values are: the Описание rule, ", ", a null slot for the price, "/", and a
                // fifth value not given here. Grid rows 2 and 4 below are the null slot and the
                // fifth value.
                var concat = Schemes.Script(tf, goods, "Priledor_StrConcat", goods.Childs[2].Guid, ", ", null, "/");
                concat.Bind(Schemes.Gtd().GetElement("/GTD/Goods/Description"), RuleBindingDirection.ToNewRow);

                var viewManager = new ViewManager(null);
                ViewRegistrationHelper.RegisterViews(viewManager);
                using (var dialog = (ScriptSelectionDlg)viewManager.CreateView<IScriptSelectionDlg>(PresenterParam.From<IRule>(concat)))
                {
                    dialog.WorkMode = ScriptSelectionDlg.DialogMode.Edit;
                    dialog.EditedRule = concat;
                    // These are set before Show, so they are in place when the dialog first loads.
                    dialog.AllRules = tf.Childs;
                    dialog.Show();
                    Application.DoEvents();

                    // "..." of the second value: the price field; of the third: a value typed in.
                    var pickPrice = Ui.WhenShown<ScrTargetDlg>(target =>
                    {
                        var tree = Ui.Field<TreeView>(target, "ruleTree");
                        // The first root node of the rule tree is the goods table, and its child
                        // named Цена is the price column rule.
                        tree.SelectedNode = tree.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "Цена");
                        Ui.Field<Button>(target, "bttnOK").PerformClick();
                    });
                    // Column 2 holds the "..." cell, and row 2 is the third value.
                    Ui.Call(dialog, "scrParamDGV_CellContentClick", dialog, new DataGridViewCellEventArgs(2, 2));
                    pickPrice();
                    var typeUnit = Ui.WhenShown<ScrTargetDlg>(target =>
                    {
                        Ui.Field<TextBox>(target, "valueText").Text = "шт";
                        Ui.Field<Button>(target, "bttnOK").PerformClick();
                    });
                    // Row 4 is the fifth value, which receives the typed text.
                    Ui.Call(dialog, "scrParamDGV_CellContentClick", dialog, new DataGridViewCellEventArgs(2, 4));
                    typeUnit();
                    Ui.Field<Button>(dialog, "bttnOK").PerformClick();
                }

                // Description joins the parts in order: болты, ", ", 2.5, "/", шт. GoodsNumber 1
                // comes from Номер.
                Assert.Equal(new[] { "1|болты, 2.5/шт", "2|гайки, 3/шт" }, Schemes.Records(Schemes.Run(tf), "/GTD/Goods"));
            });
        }

        [Fact]
        public void SourcesSelectionRepointsWorkbook()
        {
            Ui.Run(() =>
            {
                var tf = new Transformation();
                Schemes.Goods(tf, Workbook(), "A1:D3", "GoodsNumber", "Description");
                tf.Save(Path.Combine(Path.GetTempPath(), "conv2010tests", Guid.NewGuid().ToString("N") + ".cnvtx"), UnbindedRuleShowing.Show);
                // This second workbook, in .xls, has the same two headers but other values, and it
                // replaces the .xlsx source.
                string other = Workbooks.Create(".xls",
                    new object[] { "Номер", "Описание" }, new object[] { 7, "винты" }, new object[] { 8, "скобы" });

                var viewManager = new ViewManager(null);
                ViewRegistrationHelper.RegisterViews(viewManager);
                using (var view = (SourcesSelectionForm)viewManager.CreateView<ISourcesSelectionForm>(PresenterParam.From(tf)))
                {
                    // A workbook given beforehand goes to the current source, as one chosen by hand.
                    view.ExcelFileNames.Add(other);
                    view.Show();
                    Application.DoEvents();
                    // The given file fills the first files row before any button is pressed.
                    Assert.Equal(other, Ui.Field<DataGridView>(view, "files").Rows[0].Cells[1].Value);
                    Assert.Equal("Sheet1", Ui.Field<DataGridView>(view, "sheets").Rows[0].Cells[1].Value);
                    Ui.Call(view, "bttnOK_Click", view, EventArgs.Empty);
                    Assert.Equal(DialogResult.OK, view.DialogResult);
                }

                // The scheme's one source now carries the new file as its ID.
                Assert.Equal(other, tf.GetSrcDocumentList().Single().ID);
                // 7|винты and 8|скобы can only come from the new workbook, which shows the rules
                // now read its columns.
                Assert.Equal(new[] { "7|винты", "8|скобы" }, Schemes.Records(Schemes.Run(tf), "/GTD/Goods"));
            });
        }

        /// <summary>A scheme without workbooks has no source for a workbook given beforehand.</summary>
        [Fact]
        public void SourcesSelectionWithoutWorkbooksOpens()
        {
            Ui.Run(() =>
            {
                var tf = new Transformation();
                tf.Save(Path.Combine(Path.GetTempPath(), "conv2010tests", Guid.NewGuid().ToString("N") + ".cnvtx"), UnbindedRuleShowing.Show);
                var viewManager = new ViewManager(null);
                ViewRegistrationHelper.RegisterViews(viewManager);
                Exception error = null;
                // Keeps any exception reported through Application.ThreadException while the form
                // shows, so the assert at the end can fail on it.
                System.Threading.ThreadExceptionEventHandler onError = (sender, e) => error = e.Exception;
                Application.ThreadException += onError;
                using (var view = (SourcesSelectionForm)viewManager.CreateView<ISourcesSelectionForm>(PresenterParam.From(tf)))
                {
                    view.ExcelFileNames.Add(Workbook());
                    view.Show();
                    Application.DoEvents();
                    // A scheme with no workbook source leaves the given file without a row.
                    Assert.Equal(0, Ui.Field<DataGridView>(view, "files").Rows.Count);
                }
                // Removed before the assert, so that a failure does not leave the handler on the
                // static event.
                Application.ThreadException -= onError;
                Assert.Null(error);
            });
        }

        [Fact]
        public void DataValidationShowsWhatTheRulesRead()
        {
            Ui.Run(() =>
            {
                var tf = new Transformation();
                // The null in the second record's Описание makes one empty value among three
                // records.
                string file = Workbooks.Create(".xlsx",
                    new object[] { "Номер", "Описание" }, new object[] { 1, "болты" }, new object[] { 2, null }, new object[] { 3, "шайбы" });
                var goods = Schemes.Goods(tf, file, "A1:B4", "GoodsNumber", "Description");
                using (var view = Ui.Open<IDataValidationView>(PresenterParam.From(tf)))
                {
                    var grid = Ui.Field<DataGridView>(view, "grid");
                    var rows = grid.Rows.Cast<DataGridViewRow>().Select(r => (DataValidationRow)r.DataBoundItem).ToList();
                    // Counts the three records under the header of A1:B4.
                    Assert.Equal("Записей: 3", grid.Rows[0].Cells["colValues"].Value);
                    var description = rows.Single(r => r.Rule == goods.Childs[2]);
                    // Values are joined with "; ", so the empty cell leaves an empty item between
                    // two separators.
                    Assert.Equal("болты; ; шайбы", description.Values);
                    Assert.Equal("Пустых значений: 1", description.Result);
                    // Номер has no empty cells, so its row carries no result text.
                    Assert.Null(rows.Single(r => r.Rule == goods.Childs[1]).Result);
                    Assert.Equal(typeof(IDataValidationView).FullName, view.ViewName);
                }
            });
        }

        [Fact]
        public void LogViewShowsLoggerMessagesAsTheyCome()
        {
            Ui.Run(() =>
            {
                using (var view = new LogView())
                {
                    // The message is added after the view exists and is expected as the tree's
                    // last node.
                    logger.AddMessage("Лист 'Товары' не найден", LogMessageType.WarningMessage, LogMessageCreater.DocTransfer);
                    var tree = Ui.Field<LogTreeList>(view, "logTreeList");
                    var node = (LogTreeListNode)tree.Nodes.Cast<TreeListNode>().Last();
                    // Column 2 shows the text for the creator, and column 3 shows the message.
                    Assert.Equal("Перенос данных", node.GetDisplayText(tree.Columns[2]));
                    Assert.Equal("Лист 'Товары' не найден", node.GetDisplayText(tree.Columns[3]));
                    Assert.Equal(LogMessageType.WarningMessage, node.TypeOfMessage);
                    // A warning alone makes HasErrorMessages true.
                    Assert.True(view.HasErrorMessages());
                }
            });
        }

        [Fact]
        public void LogViewTakesAMessageFromAnotherThreadBeforeItIsShown()
        {
            Ui.Run(() =>
            {
                using (var view = new LogView())
                {
                    // The message is added from another thread before the view has been shown.
                    var worker = new Thread(() => logger.AddMessage("Книга открыта", LogMessageType.SimpleMessage, LogMessageCreater.DocTransfer));
                    worker.Start();
                    // Join(10) returns false while the worker runs, so DoEvents pumps the UI
                    // thread every 10 ms until the worker ends.
                    while (!worker.Join(10))
                        Application.DoEvents();
                    // The view's window stays with the thread that shows it.
                    Assert.False(view.InvokeRequired);
                }
            });
        }

        [Fact]
        public void LogFileTakesTheLibrarysContinuationLines()
        {
            // GetLineByDate is private and static, so it can only be reached through reflection.
            var read = typeof(LogFileControler).GetMethod("GetLineByDate", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
            // The line "продолжение" has no timestamp and continues the first entry.
            var log = new MemoryStream(Encoding.Default.GetBytes("2012-03-05 10:00:01 Ошибка CONV\nпродолжение\n2012-03-05 10:00:02 Конец\n"));
            // The arguments are the reader, a slot left null, and a window from 10:00 to 11:00
            // that both timestamps fall in. The same array goes to every call, so any value
            // written back into it carries over to the next call.
            var args = new object[] { new StreamReader(log, Encoding.Default), null, new DateTime(2012, 3, 5, 10, 0, 0), new DateTime(2012, 3, 5, 11, 0, 0) };
            var lines = new List<string>();
            // Reads until the method returns null.
            for (string line; (line = (string)read.Invoke(null, args)) != null; )
                lines.Add(line);
            // The continuation line comes back as its own line, between the two dated lines.
            Assert.Equal(new[] { "2012-03-05 10:00:01 Ошибка CONV", "продолжение", "2012-03-05 10:00:02 Конец" }, lines);
        }

        /// <summary>G1 (folded) holds a hidden field and G2, which holds a shown and a hidden field.</summary>
        [Fact]
        public void SettingsDialogKeepsNestedGroups()
        {
            Ui.Run(() =>
            {
                var fields = new[] { "A", "B", "C" }.Select(n => new Presenter.FieldInfo("/DCL/" + n, n)).ToList();
                // The second number of each field is the first number of its parent, and -1 marks
                // the root. A and G2 lie under G1, while B and C lie under G2.
                var settings = new List<ParamField>
                {
                    new ParamField(0, -1, true, "G1", "/FIELD_GROUPS/0", false, "", 0, true, false),
                    new ParamField(1, 0, false, "", "/DCL/A", false, "", 0, false, true),
                    new ParamField(2, 0, true, "G2", "/FIELD_GROUPS/1", false, "", 0, true, true),
                    new ParamField(3, 2, false, "", "/DCL/B", false, "", 0, true, true),
                    new ParamField(4, 2, false, "", "/DCL/C", false, "", 0, false, true),
                };
                using (var dlg = new SettingsDlg { Fields = fields, Params = settings })
                {
                    dlg.Show();
                    Application.DoEvents();
                    var tree = Ui.Field<TreeList>(dlg, "treeList1");
                    // Writes each node as its level followed by its name, in list order, so the
                    // string records both nesting and order.
                    Func<TreeList, string> shape = t => string.Join(",", t.GetNodeList().Select(n => n.Level + ((SettingsDlg.FieldNode)t.GetDataRecordByNode(n)).Name));
                    Assert.Equal("0G1,1A,1G2,2B,2C", shape(tree));
                    // G1 holds the hidden A and, through G2, the shown B, so its check box is
                    // mixed.
                    Assert.Equal(CheckState.Indeterminate, tree.Nodes[0].CheckState);

                    // G1 dragged into G2 stays where it is.
                    tree.Nodes[0].Expanded = true;
                    tree.Selection.Clear();
                    tree.Selection.Add(tree.Nodes[0]);
                    var g2 = tree.Nodes[0].Nodes[1];
                    // Averages every y within the tree's height at x 30 whose hit test finds G2,
                    // which gives a point inside G2's row.
                    int y = (int)Enumerable.Range(0, tree.Height).Where(v => tree.CalcHitInfo(new Point(30, v)).Node == g2).Average();
                    // The drop handler takes screen coordinates, as DragEventArgs carries them.
                    var at = tree.PointToScreen(new Point(30, y));
                    Ui.Call(dlg, "treeList1_DragDrop", tree, new DragEventArgs(null, 0, at.X, at.Y, DragDropEffects.Move, DragDropEffects.Move));
                    // Dropping G1 into its own child G2 leaves the tree unchanged.
                    Assert.Equal("0G1,1A,1G2,2B,2C", shape(tree));

                    // Saved with G1 folded, the groups come back as they were.
                    tree.Nodes[0].Expanded = false;
                    Ui.Field<Button>(dlg, "bttnOK").PerformClick();
                    // dlg.Result feeds a new dialog with the same fields, which checks that the
                    // groups survive a save and reload.
                    using (var again = new SettingsDlg { Fields = fields, Params = (List<ParamField>)dlg.Result })
                    {
                        again.Show();
                        Application.DoEvents();
                        Assert.Equal("0G1,1A,1G2,2B,2C", shape(Ui.Field<TreeList>(again, "treeList1")));
                    }
                }
            });
        }

        [Fact]
        public void ViewsInsidePanelsAreToldTheFormIsShown()
        {
            Ui.Run(() =>
            {
                using (var form = new FormViewBase())
                {
                    var inner = new ControlViewBase();
                    // inner sits under a panel, a ControlViewBase and another panel, so the shown
                    // event has to pass through nested containers to reach it.
                    form.Controls.Add(new Panel { Controls = { new ControlViewBase { Controls = { new Panel { Controls = { inner } } } } } });
                    bool shown = false;
                    inner.ViewShown += (sender, e) => shown = true;
                    form.Show();
                    Application.DoEvents();
                    Assert.True(shown);
                }
            });
        }

        [Fact]
        public void DataBindingGridDrawsTheHeaderOfAColumnNotInItsTable()
        {
            Ui.Run(() =>
            {
                using (var form = new MainFormLite())
                {
                    form.Show();
                    Application.DoEvents();
                    var view = form.Controls.OfType<DataBindView>().Single();
                    // The table has one column, and the grid then gets a Total column that is not
                    // in that table.
                    view.DataSource = new DataTable { Columns = { "Наименование" } };
                    var grid = Ui.Field<GridControl>(view, "gridControl1").Controls.OfType<DataGridView>().Single();
                    grid.Columns.Add("Total", "Итого");
                    // Painting to a bitmap draws the headers; the test passes as long as no
                    // exception is thrown.
                    using (var image = new Bitmap(grid.Width, grid.Height))
                        grid.DrawToBitmap(image, grid.ClientRectangle);
                }
            });
        }
    }
}
