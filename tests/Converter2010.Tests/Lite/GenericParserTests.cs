using System.Data;
using System.IO;
using System.Linq;
using GenericParsing;
using Xunit;

namespace Converter2010.Tests
{
    /// <summary>The stand-in GenericParserAdapter reads pasted text for real.</summary>
    public class GenericParserTests
    {
        private static DataTable Parse(string text, bool header, int skipEnding)
        {
            using (var parser = new GenericParserAdapter(new StringReader(text)))
            {
                parser.FirstRowHasHeader = header;
                parser.ColumnDelimiter = ';';
                parser.SkipEndingDataRows = skipEnding;
                return parser.GetDataTable();
            }
        }

        private static string[] Rows(DataTable table)
        {
            return table.Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)).ToArray();
        }

        [Fact]
        public void QuotedCellsKeepDelimitersQuotesAndLineBreaks()
        {
            var table = Parse("a;\"b;c\";\"say \"\"hi\"\"\"\r\n\"two\nlines\";;x\n1\r\n", false, 1);

            Assert.Equal(3, table.Columns.Count);
            Assert.Equal(new[] { "a|b;c|say \"hi\"", "two\nlines||x", "1||" }, Rows(table));
        }

        [Fact]
        public void HeaderNamesColumnsAndEndingRowsAreLeftOut()
        {
            var table = Parse("Код;Цена\r\n1;2,5\r\n2;3\r\n\0", true, 2);

            Assert.Equal(new[] { "Код", "Цена" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(new[] { "1|2,5" }, Rows(table));
        }
    }
}
