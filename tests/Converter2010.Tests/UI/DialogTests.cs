using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Converter2010.Core;
using Converter2010.Core.Excel;
using Converter2010.Presenter;
using Converter2010.Presenter.Interfaces;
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
            return Workbooks.Create(".xlsx",
                new object[] { "Номер", "Описание", "Цена", "Валюта", null, "Валюта", "Цена", "Номер", "Описание" },
                new object[] { 1, "болты", 2.5, "RUB", null, "USD", 30, 11, "гвозди" },
                new object[] { 2, "гайки", 3, "RUB", null, "EUR", 40, 12, "шурупы" });
        }

        private static string SavedScheme()
        {
            var scheme = new Transformation();
            Schemes.Goods(scheme, Workbook(), "A1:D3", "GoodsNumber", "Description", "Price", "Currency");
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
                    tree.FocusedNode = tree.Nodes[0];
                    var changeRange = Ui.WhenShown<RangeSelectionView>(view =>
                    {
                        view.NewRangeName = "F1:I3";
                        Assert.Empty(Ui.Field<TreeList>(view, "removingRules").GetNodeList());
                        Ui.Field<Button>(view, "ok").PerformClick();
                    });
                    Ui.Call(form, "ToolStripMenuItemChangeRange_Click", form, EventArgs.Empty);
                    changeRange();

                    var tf = Ui.Field<Transformation>(form, "_tf");
                    var node = (TreeListRuleNode)tree.GetDataRecordByNode(tree.Nodes[0]);
                    Assert.Equal("F1:I3", node.GetDataByFieldName("colRangeName"));
                    Assert.Equal(new[] { "Номер", "Описание", "Цена", "Валюта" },
                        tree.Nodes[0].Nodes.Cast<TreeListNode>().Skip(1).Select(n => n.GetValue(Ui.Field<TreeListColumn>(form, "colName"))));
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
                        Assert.Equal("Sheet1", Ui.Field<DataGridView>(view, "sheets").Rows[0].Cells[1].Value);
                        // ОК and Отмена are on the form, at its bottom right, where a mouse reaches them.
                        foreach (var name in new[] { "bttnOK", "bttnCancel" })
                        {
                            var button = Ui.Field<Button>(view, name);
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
                        Assert.Equal("Записей: 2", Ui.Field<DataGridView>(view, "grid").Rows[0].Cells["colValues"].Value);
                        view.DialogResult = DialogResult.OK;
                    });
                    Ui.Call(form, "toolStripCheckExcel_Click", form, EventArgs.Empty);
                    check();
                    Ui.Call(form, "showDocButton_Click", form, EventArgs.Empty);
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
                var goods = Schemes.Goods(tf, Workbook(), "A1:D3", "GoodsNumber", null, "Price");
                Schemes.Script(tf, goods, "Priledor_UpperCase", goods.Childs[2].Guid)
                    .Bind(Schemes.Gtd().GetElement("/GTD/Goods/Description"), RuleBindingDirection.ToNewRow);
                using (var view = (RangeSelectionView)Ui.Open<IRangeSelectionView>(PresenterParam.From<IRule>(goods)))
                {
                    // F1:H3 has no "Описание": its rule goes, and the script reading it with it.
                    view.NewRangeName = "F1:H3";
                    var removing = Ui.Field<TreeList>(view, "removingRules");
                    Assert.Equal(new[] { "Описание", "Priledor_UpperCase" },
                        removing.GetNodeList().Select(n => n.GetDisplayText(removing.Columns[0])));

                    var confirm = Ui.WhenShown<Form>(box => box.DialogResult = DialogResult.OK);
                    Assert.True(view.ApplyChanges());
                    confirm();
                }

                Assert.Equal(new[] { "Номер", "Цена", "Валюта" }, goods.Childs.Skip(1).Select(r => r.Name));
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
                var concat = Schemes.Script(tf, goods, "Priledor_StrConcat", goods.Childs[2].Guid, ", ", null, "/");
                concat.Bind(Schemes.Gtd().GetElement("/GTD/Goods/Description"), RuleBindingDirection.ToNewRow);

                var viewManager = new ViewManager(null);
                ViewRegistrationHelper.RegisterViews(viewManager);
                using (var dialog = (ScriptSelectionDlg)viewManager.CreateView<IScriptSelectionDlg>(PresenterParam.From<IRule>(concat)))
                {
                    dialog.WorkMode = ScriptSelectionDlg.DialogMode.Edit;
                    dialog.EditedRule = concat;
                    dialog.AllRules = tf.Childs;
                    dialog.Show();
                    Application.DoEvents();

                    // "..." of the second value: the price field; of the third: a value typed in.
                    var pickPrice = Ui.WhenShown<ScrTargetDlg>(target =>
                    {
                        var tree = Ui.Field<TreeView>(target, "ruleTree");
                        tree.SelectedNode = tree.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "Цена");
                        Ui.Field<Button>(target, "bttnOK").PerformClick();
                    });
                    Ui.Call(dialog, "scrParamDGV_CellContentClick", dialog, new DataGridViewCellEventArgs(2, 2));
                    pickPrice();
                    var typeUnit = Ui.WhenShown<ScrTargetDlg>(target =>
                    {
                        Ui.Field<TextBox>(target, "valueText").Text = "шт";
                        Ui.Field<Button>(target, "bttnOK").PerformClick();
                    });
                    Ui.Call(dialog, "scrParamDGV_CellContentClick", dialog, new DataGridViewCellEventArgs(2, 4));
                    typeUnit();
                    Ui.Field<Button>(dialog, "bttnOK").PerformClick();
                }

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
                    Assert.Equal(other, Ui.Field<DataGridView>(view, "files").Rows[0].Cells[1].Value);
                    Assert.Equal("Sheet1", Ui.Field<DataGridView>(view, "sheets").Rows[0].Cells[1].Value);
                    Ui.Call(view, "bttnOK_Click", view, EventArgs.Empty);
                    Assert.Equal(DialogResult.OK, view.DialogResult);
                }

                Assert.Equal(other, tf.GetSrcDocumentList().Single().ID);
                Assert.Equal(new[] { "7|винты", "8|скобы" }, Schemes.Records(Schemes.Run(tf), "/GTD/Goods"));
            });
        }

        [Fact]
        public void DataValidationShowsWhatTheRulesRead()
        {
            Ui.Run(() =>
            {
                var tf = new Transformation();
                string file = Workbooks.Create(".xlsx",
                    new object[] { "Номер", "Описание" }, new object[] { 1, "болты" }, new object[] { 2, null }, new object[] { 3, "шайбы" });
                var goods = Schemes.Goods(tf, file, "A1:B4", "GoodsNumber", "Description");
                using (var view = Ui.Open<IDataValidationView>(PresenterParam.From(tf)))
                {
                    var grid = Ui.Field<DataGridView>(view, "grid");
                    var rows = grid.Rows.Cast<DataGridViewRow>().Select(r => (DataValidationRow)r.DataBoundItem).ToList();
                    Assert.Equal("Записей: 3", grid.Rows[0].Cells["colValues"].Value);
                    var description = rows.Single(r => r.Rule == goods.Childs[2]);
                    Assert.Equal("болты; ; шайбы", description.Values);
                    Assert.Equal("Пустых значений: 1", description.Result);
                    Assert.Null(rows.Single(r => r.Rule == goods.Childs[1]).Result);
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
                    logger.AddMessage("Лист 'Товары' не найден", LogMessageType.WarningMessage, LogMessageCreater.DocTransfer);
                    var tree = Ui.Field<LogTreeList>(view, "logTreeList");
                    var node = (LogTreeListNode)tree.Nodes.Cast<TreeListNode>().Last();
                    Assert.Equal("Перенос данных", node.GetDisplayText(tree.Columns[2]));
                    Assert.Equal("Лист 'Товары' не найден", node.GetDisplayText(tree.Columns[3]));
                    Assert.Equal(LogMessageType.WarningMessage, node.TypeOfMessage);
                    Assert.True(view.HasErrorMessages());
                }
            });
        }
    }
}
