/*
 * Each test builds a scheme with the Schemes and Workbooks helpers, runs a Transformation, reads
 * the written XML back and compares the Goods records as '|'-joined field values. The cases cover
 * output to a string, to a file synchronously and to a file asynchronously (signalled through
 * TransferCompleted). They also cover a DataTable source that the caller fills, a run over several
 * sheets that ends in a Package, and the XSL files applied to the written document.
 */
using System;
using DataTable = System.Data.DataTable;
using System.IO;
using System.Threading;
using System.Xml;
using Converter2010.Core;
using Converter2010.Core.Excel;
using Xunit;

namespace Converter2010.Tests
{
    /// <summary>Transfers into XML: to a string, to a file (sync and async), from every source kind.</summary>
    public class FileTransferTests
    {
        /// <summary>
        /// The three cases cover both workbook formats and all three ways of writing; the expected
        /// values are the ones Schemes.Declaration builds.
        /// </summary>
        [Theory]
        [InlineData(".xlsx", "string")]
        [InlineData(".xls", "file")]
        [InlineData(".xlsx", "async")]
        public void DeclarationCarriesCellTableFiltersAndScripts(string extension, string output)
        {
            var tf = new Transformation();
            Schemes.Declaration(tf, extension);
            var xml = new XmlDocument();
            if (output == "string")
            {
                xml.LoadXml(tf.DoTransferToString(new TransformationProperties()));
            }
            else
            {
                // A fresh Guid name keeps each run's output file apart from files left by other
                // runs.
                string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
                var completed = new ManualResetEventSlim();
                Exception error = null;
                // The handler is attached before the transfer starts so that no completion is
                // missed; error stays null unless the event reports one.
                tf.TransferCompleted += (s, e) => { error = e.Error; completed.Set(); };
                tf.DoTransferToFile(new TransformationProperties(), file, output == "async");
                // Only the async case waits, for at most 60 seconds; if the event never fires,
                // Wait returns false and the assert fails.
                if (output == "async")
                    Assert.True(completed.Wait(TimeSpan.FromSeconds(60)));
                Assert.Null(error);
                xml.Load(file);
            }

            Assert.Equal("10013160/010124/0000001", xml.SelectSingleNode("/GTD/DocNumber").InnerText);
            // Only goods 4 and 5 pass all three filters, with their descriptions upper-cased and
            // their prices doubled (5 gives 10, 6.5 gives 13).
            Assert.Equal(Schemes.DeclarationGoods, Schemes.Records(xml, "/GTD/Goods"));
        }

        [Fact]
        public void DataTableSourceSetByCallerIsWalkedRowByRow()
        {
            var tf = new Transformation();
            var data = new DataTable();
            data.Columns.Add("Номер");
            data.Columns.Add("Описание");
            data.Rows.Add("1", "болты");
            data.Rows.Add("2", "гайки");
            // The "query-" + Guid ID gives each test its own document; it is cast so that Data can
            // be set before the rule source is made from the same ID.
            var document = (DataTableSrcDocument)SrcDocumentManager.CreateDocument(SrcDocumentType.DataTable, "query-" + Guid.NewGuid());
            document.Data = data;
            var table = new Rule(tf, document.CreateRuleDataSource(document.ID), true);
            tf.AddChildRule(table, true);
            // The table and its first two field rules are bound in order, which gives records of
            // the form number|description.
            table.Bind(Schemes.Gtd().GetElement("/GTD/Goods"), RuleBindingDirection.ToNewRow);
            table.Childs[0].Bind(Schemes.Gtd().GetElement("/GTD/Goods/GoodsNumber"), RuleBindingDirection.ToNewRow);
            table.Childs[1].Bind(Schemes.Gtd().GetElement("/GTD/Goods/Description"), RuleBindingDirection.ToNewRow);

            Assert.Equal(new[] { "1|болты", "2|гайки" }, Schemes.Records(Schemes.Run(tf), "/GTD/Goods"));
        }

        /// <summary>A column that the table lacks, or a read past its last row, gives "".</summary>
        [Fact]
        public void DataTableFieldOutsideTableIsEmpty()
        {
            var document = (DataTableSrcDocument)SrcDocumentManager.CreateDocument(SrcDocumentType.DataTable, "query-" + Guid.NewGuid());
            document.Data = new DataTable();
            document.Data.Columns.Add("Номер");
            // The table has one column and no rows, so after MoveFirst every read lies past the
            // end.
            var table = (DataTableRuleDataSource)document.CreateRuleDataSource(document.ID);
            var field = table.CreateFieldRuleDataSource("Вес");
            table.MoveFirst();

            // A name that is not a column gives a field whose Name and value are both "".
            Assert.Equal("", field.Name);
            Assert.Equal("", field.GetValue());
            Assert.Equal("", table.CreateFieldRuleDataSource("Номер").GetValue());
        }

        [Fact]
        public void MultipleSheetsGivePackageOfOneDocumentPerSheet()
        {
            string file = Workbooks.CreateSheets(".xlsx", new[] { "Sheet1", "Sheet2" },
                new object[] { "Номер", "Описание" },
                new object[] { 1, "болты" });
            var tf = new Transformation();
            Schemes.Goods(tf, file, "A1:B2", "GoodsNumber", "Description");
            // SelectedSheets lists Sheet2 first, and the expected first record is the one from
            // Sheet2, so the package's documents follow that list rather than the workbook's sheet
            // order.
            var properties = new TransformationProperties { FromMultipleSheets = true, SelectedSheets = new[] { "Sheet2", "Sheet1" } };

            var xml = Schemes.Run(tf, properties);

            Assert.Equal(new[] { "101|болты#1", "1|болты" }, Schemes.Records(xml, "/Package/GTD/Goods"));
            // After the run the source is set back to Sheet1, the sheet named in the range that
            // Schemes.Goods builds.
            Assert.Equal("Sheet1", ((IExcelSheetReplace)tf).GetCurrentSheet());
        }

        [Fact]
        public void FailedMultipleSheetsTransferGivesSheetBack()
        {
            string file = Workbooks.CreateSheets(".xlsx", new[] { "Sheet1", "Sheet2" }, new object[] { "Номер" }, new object[] { 1 });
            var tf = new Transformation();
            Schemes.Goods(tf, file, "A1:A2", "GoodsNumber");
            // Sheet3 is not in the workbook, so the run throws partway, yet the current sheet is
            // still given back to Sheet1.
            var properties = new TransformationProperties { FromMultipleSheets = true, SelectedSheets = new[] { "Sheet2", "Sheet3" } };

            Assert.ThrowsAny<Exception>(() => Schemes.Run(tf, properties));
            Assert.Equal("Sheet1", ((IExcelSheetReplace)tf).GetCurrentSheet());
        }

        /// <summary>
        /// The XSL beside the saved scheme, and PostTransform\UpperCase.xsl beside the core when
        /// UpperCaseForAllFields is set, transform the written document.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void PostTransformXslIsApplied(bool upperCaseForAllFields)
        {
            string file = Workbooks.Create(".xlsx", new object[] { "Номер", "Описание" }, new object[] { 1, "болты" });
            var tf = new Transformation();
            Schemes.Goods(tf, file, "A1:B2", "GoodsNumber", "Description");
            // The scheme is saved beside the workbook so that an XSL with the same base name can
            // be placed next to it.
            string scheme = Path.ChangeExtension(file, ".cnvtx");
            tf.Save(scheme, UnbindedRuleShowing.Show);
            string xsl = upperCaseForAllFields
                ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PostTransform", "UpperCase.xsl")
                : Path.ChangeExtension(scheme, ".xsl");
            Directory.CreateDirectory(Path.GetDirectoryName(xsl));
            // The stylesheet copies every node and maps each letter of 'болты' to its capital, so
            // the text "болты" becomes "БОЛТЫ".
            File.WriteAllText(xsl,
                "<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform'>" +
                "<xsl:template match='@*|node()'><xsl:copy><xsl:apply-templates select='@*|node()'/></xsl:copy></xsl:template>" +
                "<xsl:template match='text()'><xsl:value-of select=\"translate(., 'болты', 'БОЛТЫ')\"/></xsl:template>" +
                "</xsl:stylesheet>");
            try
            {
                var xml = Schemes.Run(tf, new TransformationProperties { UpperCaseForAllFields = upperCaseForAllFields });
                Assert.Equal(new[] { "1|БОЛТЫ" }, Schemes.Records(xml, "/GTD/Goods"));
            }
            finally
            {
                // The XSL is removed so that it does not act on later tests; the PostTransform
                // folder is deleted only when nothing else is left in it.
                File.Delete(xsl);
                if (upperCaseForAllFields && Directory.GetFileSystemEntries(Path.GetDirectoryName(xsl)).Length == 0)
                    Directory.Delete(Path.GetDirectoryName(xsl));
            }
        }
    }
}
