using Converter2010.Core;
using Xunit;

namespace Converter2010.Tests
{
    /// <summary>How a table rule walks its records: grouping with sums, ordering.</summary>
    public class RuleTests
    {
        private static readonly object[][] Rows =
        {
            new object[] { "Страна", "Сумма" },
            new object[] { "RU", 1 }, new object[] { "CN", 2 }, new object[] { "RU", 3.5 }, new object[] { "DE", 4 },
        };

        [Fact]
        public void GroupByGivesOneRecordPerValueWithSums()
        {
            var tf = new Transformation();
            var table = Schemes.Goods(tf, Workbooks.Create(".xlsx", Rows), "A1:B5", "Description", "Price");
            table.Childs[1].GroupBy = true;
            table.Childs[2].Sum = true;

            Assert.Equal(new[] { "RU|4.5", "CN|2", "DE|4" }, Schemes.Records(Schemes.Run(tf), "/GTD/Goods"));
        }

        [Theory]
        [InlineData(false, new[] { "CN|2", "DE|4", "RU|1", "RU|3.5" })]
        [InlineData(true, new[] { "RU|1", "RU|3.5", "DE|4", "CN|2" })]
        public void OrderByOrdersRecords(bool descending, string[] records)
        {
            var tf = new Transformation();
            var table = Schemes.Goods(tf, Workbooks.Create(".xlsx", Rows), "A1:B5", "Description", "Price");
            if (descending)
                table.Childs[1].OrderByDesc = true;
            else
                table.Childs[1].OrderBy = true;

            Assert.Equal(records, Schemes.Records(Schemes.Run(tf), "/GTD/Goods"));
        }
    }
}
