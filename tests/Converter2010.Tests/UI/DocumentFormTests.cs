/*
 * Binds fields of the GTD document through its form. A PpdFormBinder, made by reflection from the
 * form's assembly and wired in by a DocumentFormPresenter, takes Excel link drops and adds rules
 * to the transformation. The first test drops ranges on a field and on a goods column, adds an
 * upper-case computed field by double-click, and then checks the transfer, the preview and
 * unbinding. The second test calls the binder directly with data that carries no Excel link.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Converter2010.Core;
using Converter2010.Presenter;
using Converter2010.Presenter.Interfaces;
using Xunit;

namespace Converter2010.Tests
{
    /// <summary>
    /// The document's form as the main window's "show document" button opens it: Excel data
    /// dropped on its fields binds them, a double-click makes a computed field, and the preview
    /// shows what a transfer writes.
    /// </summary>
    public class DocumentFormTests
    {
        /// <summary>The "Link" data that Excel gives for a dragged range.</summary>
        private static DragEventArgs ExcelDrop(string workbook, string r1c1Range, Point screenPoint)
        {
            // Ui.ExcelLink builds the drag data for a Sheet1 range given in R1C1 form. The point
            // is in screen coordinates, as DragEventArgs carries them.
            return new DragEventArgs(Ui.ExcelLink(workbook, "Sheet1", r1c1Range), 0, screenPoint.X, screenPoint.Y, DragDropEffects.Copy, DragDropEffects.Copy);
        }

        [Fact]
        public void DocumentFormBindsDroppedDataAndComputedFields()
        {
            Ui.Run(() =>
            {
                // dt-1 sits in F1, after three empty cells, and rows 2 and 3 hold the goods under
                // Описание.
                string book = Workbooks.Create(".xlsx",
                    new object[] { "Номер", "Описание", null, null, null, "dt-1" }, new object[] { 1, "болты" }, new object[] { 2, "гайки" });
                var tf = new Transformation();
                IDstDocument doc = Schemes.Gtd();
                var viewManager = new ViewManager(null);
                ViewRegistrationHelper.RegisterViews(viewManager);

                using (var form = new DocumentForm())
                {
                    // PpdFormBinder is reached by name in the form's assembly and is created with
                    // the view manager and the scheme.
                    var binder = (IConverterDropHandler)Activator.CreateInstance(
                        typeof(DocumentForm).Assembly.GetType("Converter2010.PpdFormBinder"), viewManager, tf);
                    // The presenter gets the form, the binder, the document and the scheme. Its
                    // config file is the document's schema file with the .cfg.xml extension.
                    new DocumentFormPresenter(form, Path.ChangeExtension(((DstDocument)doc).SchemaFileName, ".cfg.xml"), binder, doc, tf);
                    form.Show();
                    Application.DoEvents();

                    var tdForm = Ui.Field<PPDFORMLib.TDForm>(form, "tdForm");
                    TextBox docNumber = Ui.Field<Dictionary<string, TextBox>>(tdForm, "_fields")["/GTD/DocNumber"];
                    DataGridView goods = Ui.Field<Dictionary<string, DataGridView>>(tdForm, "_tables")["/GTD/Goods"];
                    // Column 1 of the goods grid is Description; the drop point lies 5 pixels
                    // inside that column, converted to screen coordinates.
                    Rectangle description = goods.GetColumnDisplayRectangle(1, false);

                    // R1C6 is F1, which holds dt-1, and R2C2:R3C2 are the two Описание cells.
                    Ui.Call(docNumber, "OnDragDrop", ExcelDrop(book, "R1C6", Point.Empty));
                    Ui.Call(goods, "OnDragDrop", ExcelDrop(book, "R2C2:R3C2", goods.PointToScreen(new Point(description.X + 5, description.Y + 5))));

                    // A double-click on a bound field makes a computed field over its rule.
                    var chooseUpperCase = Ui.WhenShown<ScriptSelectionDlg>(dialog =>
                    {
                        var functions = Ui.Field<BindingSource>(dialog, "ScriptFuncSource");
                        // Sets the list position to the entry whose key is Priledor_UpperCase
                        // before pressing OK.
                        functions.Position = functions.List.Cast<KeyValuePair<string, string>>().ToList().FindIndex(f => f.Key == "Priledor_UpperCase");
                        Ui.Field<Button>(dialog, "bttnOK").PerformClick();
                    });
                    Ui.Call(docNumber, "OnDoubleClick", EventArgs.Empty);
                    chooseUpperCase();

                    var xml = Schemes.Run(tf);
                    // DT-1 is the F1 value after the upper-case script, which now feeds DocNumber.
                    Assert.Equal("DT-1", xml.SelectSingleNode("/GTD/DocNumber").InnerText);
                    Assert.Equal(new[] { "болты", "гайки" }, Schemes.Records(xml, "/GTD/Goods"));

                    Ui.Call(form, "bttnPreview_Click", form, EventArgs.Empty);
                    Assert.Equal("DT-1", docNumber.Text);
                    Assert.Equal(new[] { "болты", "гайки" }, goods.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[1].Value));

                    var unbind = Ui.Field<ToolStripButton>(form, "bttnUnbind");
                    form.CurrentField = "/GTD/DocNumber";
                    Assert.True(unbind.Enabled);
                    // After unbinding, the button turns off and the transfer writes no DocNumber
                    // element.
                    unbind.PerformClick();
                    Assert.False(unbind.Enabled);
                    Assert.Null(Schemes.Run(tf).SelectSingleNode("/GTD/DocNumber"));
                }
            });
        }

        /// <summary>
        /// A drop whose data carries no Excel link, as the form hands it to the binder: on a table
        /// column, and with Shift (which joins values) on a bound field; neither binds anything.
        /// </summary>
        [Fact]
        public void DropWithoutExcelDataBindsNothing()
        {
            string book = Workbooks.Create(".xlsx", new object[] { "dt-1" });
            var tf = new Transformation();
            IDstDocument doc = Schemes.Gtd();
            var binder = (IConverterDropHandler)Activator.CreateInstance(typeof(DocumentForm).Assembly.GetType("Converter2010.PpdFormBinder"), null, tf);
            // These are the drop targets as the form hands them to the binder: a table column and
            // a single field.
            const string column = "<table name=\"/GTD/Goods\"><field name=\"/GTD/Goods/Description\" dropTarget=\"1\" /></table>";
            const string field = "<cell><field name=\"/GTD/DocNumber\" dropTarget=\"1\" /></cell>";

            // An empty DataObject dropped on the column adds no rule.
            binder.OnConverterDrop(column, new DataObject(), doc);
            Assert.Empty(tf.Childs);

            // A real Excel link on DocNumber adds one rule. The Shift drop that follows, with true
            // as its last argument and no data, adds nothing, so only one child remains.
            binder.OnConverterDrop(field, Ui.ExcelLink(book, "Sheet1", "R1C1"), doc);
            Ui.Call(binder, "HandlePpdFormDrop", field, new DataObject(), doc, true);
            Assert.Single(tf.Childs);
        }
    }
}
