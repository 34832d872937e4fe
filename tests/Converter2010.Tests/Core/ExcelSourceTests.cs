using Converter2010.Core;
using Converter2010.Core.Excel;
using Xunit;

namespace Converter2010.Tests
{
    /// <summary>Excel sources: where a table ends, and the address strings a source is made from.</summary>
    public class ExcelSourceTests
    {
        /// <summary>
        /// Range A1:B3 (header and two records) on a sheet whose data go on to row 4, then an
        /// empty row, then row 6.
        /// </summary>
        [Theory]
        [InlineData(ExcelRangeWrapper.EOFCriteriaEnum.EndOfRange, new[] { "1", "2" })]
        [InlineData(ExcelRangeWrapper.EOFCriteriaEnum.EndOfData, new[] { "1", "2", "3" })]
        [InlineData(ExcelRangeWrapper.EOFCriteriaEnum.EndOfSheet, new[] { "1", "2", "3", "5" })]
        public void TableEndsByEofCriteria(ExcelRangeWrapper.EOFCriteriaEnum criteria, string[] numbers)
        {
            string file = Workbooks.Create(".xlsx",
                new object[] { "Номер", "Описание" },
                new object[] { 1, "a" }, new object[] { 2, "b" }, new object[] { 3, "c" },
                new object[0],
                new object[] { 5, "e" });
            var tf = new Transformation();
            var table = Schemes.Goods(tf, file, "A1:B3", "GoodsNumber");
            ((ExcelRuleDataSource)table.Source).EOFCriteria = criteria;

            Assert.Equal(numbers, Schemes.Records(Schemes.Run(tf), "/GTD/Goods"));
        }

        /// <summary>
        /// The config form "path[sheet]!A1:C9,Base" (A1 names; a '#' in the path is no field mark) and
        /// the clipboard form "app\0dir\[book]sheet\0R1C1:R3C2" (R1C1 names; a column pick reads to the end of the sheet).
        /// </summary>
        [Theory]
        [InlineData("/data/b.xlsx[Лист 1]!A1:C9,B1", "Лист 1", "A1:C9", "B1", ExcelRangeWrapper.EOFCriteriaEnum.EndOfData)]
        [InlineData("/data/b.xlsx[Лист 1]!B2", "Лист 1", "B2", "", ExcelRangeWrapper.EOFCriteriaEnum.EndOfData)]
        [InlineData("/data/b.xlsx[Лист 1]!B2,C1", "Лист 1", "B2", "C1", ExcelRangeWrapper.EOFCriteriaEnum.EndOfData)]
        [InlineData("/data/№ #2/b.xlsx[Лист 1]!A1:C9", "Лист 1", "A1:C9", "", ExcelRangeWrapper.EOFCriteriaEnum.EndOfData)]
        [InlineData("Excel\0C:\\data\\[b.xlsx]Лист 1\0R1C1:R3C2", "Лист 1", "A1:B3", "", ExcelRangeWrapper.EOFCriteriaEnum.EndOfData)]
        [InlineData("Excel\0C:\\data\\[b.xlsx]Лист 1\0C2:C3\0", "Лист 1", "B1:C2", "", ExcelRangeWrapper.EOFCriteriaEnum.EndOfSheet)]
        public void InitStringGivesRange(string initString, string sheet, string range, string baseCell, ExcelRangeWrapper.EOFCriteriaEnum criteria)
        {
            var source = (ExcelRuleDataSource)SrcDocumentManager.CreateDocument(SrcDocumentType.Excel, initString)
                .CreateRuleDataSource(initString);

            Assert.Equal(sheet, source.SourceSheetName);
            Assert.Equal(range, source.RangeName);
            Assert.Equal(baseCell, source.ExcelRangeAddress.BaseCellName);
            Assert.Equal(criteria, source.EOFCriteria);
        }

        [Theory]
        [InlineData("/data/b.xlsx[Лист 1]A1", "Неверный формат данных")]
        [InlineData("Excel\0[Книга1]Лист1\0R1C1\0", "Документ Excel 'Книга1' не сохранен")]
        public void BadInitStringIsRefused(string initString, string message)
        {
            var document = SrcDocumentManager.CreateDocument(SrcDocumentType.Excel, initString);

            var error = Assert.Throws<ConverterException>(() => document.CreateRuleDataSource(initString));
            Assert.StartsWith(message, error.Message);
        }
    }
}
