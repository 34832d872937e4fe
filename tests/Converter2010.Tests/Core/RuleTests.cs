/*
 * Each test builds a Goods table over Rows, with Childs[1] (Страна) bound to Description and
 * Childs[2] (Сумма) bound to Price. It then sets flags or filters on those field rules, runs the
 * scheme and compares the records in order.
 */
using System;
using System.IO;
using Converter2010.Core;
using Xunit;

namespace Converter2010.Tests
{
    /// <summary>How a table rule walks its records (grouping with sums, ordering, first records), and how its rules move and copy.</summary>
    public class RuleTests
    {
        /// <summary>
        /// RU appears twice (1 and 3.5), so grouping and ordering both have a repeated value to
        /// work on.
        /// </summary>
        private static readonly object[][] Rows =
        {
            new object[] { "Страна", "Сумма" },
            new object[] { "RU", 1 }, new object[] { "CN", 2 }, new object[] { "RU", 3.5 }, new object[] { "DE", 4 },
        };

        /// <summary>
        /// Groups keep the order in which their values first appear, and RU sums to 1 + 3.5 = 4.5;
        /// both cases expect the same output, so Sum on the grouping field changes nothing.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void GroupByGivesOneRecordPerValueWithSums(bool sumOnGroupingField)
        {
            var tf = new Transformation();
            var table = Schemes.Goods(tf, Workbooks.Create(".xlsx", Rows), "A1:B5", "Description", "Price");
            table.Childs[1].GroupBy = true;
            table.Childs[1].Sum = sumOnGroupingField;
            table.Childs[2].Sum = true;

            Assert.Equal(new[] { "RU|4.5", "CN|2", "DE|4" }, Schemes.Records(Schemes.Run(tf), "/GTD/Goods"));
        }

        /// <summary>
        /// Both directions keep RU|1 before RU|3.5, so records with equal keys stay in source
        /// order.
        /// </summary>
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

        /// <summary>
        /// The limit is applied after ordering (the first two of CN, DE, RU, RU), and the second
        /// run checks that it holds again.
        /// </summary>
        [Fact]
        public void FirstRecordsLimitHoldsWithOrderingOnEveryRun()
        {
            var tf = new Transformation();
            var table = Schemes.Goods(tf, Workbooks.Create(".xlsx", Rows), "A1:B5", "Description", "Price");
            table.Childs[1].OrderBy = true;
            ((ITableDataSource)table.Source).FirstRecordsToTransfer = 2;

            Assert.Equal(new[] { "CN|2", "DE|4" }, Schemes.Records(Schemes.Run(tf), "/GTD/Goods"));
            Assert.Equal(new[] { "CN|2", "DE|4" }, Schemes.Records(Schemes.Run(tf), "/GTD/Goods"));
        }

        [Fact]
        public void OrderedSumsFollowTheWorkbookEditedBetweenRuns()
        {
            var tf = new Transformation();
            string file = Workbooks.Create(".xlsx", Rows);
            var table = Schemes.Goods(tf, file, "A1:B5", "Description", "Price");
            table.Childs[1].GroupBy = true;
            table.Childs[1].OrderBy = true;
            table.Childs[2].Sum = true;
            Schemes.Run(tf);

            // The new sheet has RU 1, CN 2, RU 10, so the expected sums are CN 2 and RU 11; the
            // write time is moved a minute past now, so it differs from the first run's.
            File.Copy(Workbooks.Create(".xlsx", Rows[0], Rows[1], Rows[2], new object[] { "RU", 10 }), file, true);
            File.SetLastWriteTime(file, DateTime.Now.AddMinutes(1));
            Assert.Equal(new[] { "CN|2", "RU|11" }, Schemes.Records(Schemes.Run(tf), "/GTD/Goods"));
        }

        [Fact]
        public void DuplicatedTableKeepsItsFilterByAnUnboundCell()
        {
            var tf = new Transformation();
            string file = Workbooks.Create(".xlsx", Rows);
            var table = Schemes.Goods(tf, file, "A1:B5", "Description", "Price");
            var cell = Schemes.Cell(tf, file, "A2");
            // Cell A2 holds "RU", so this filter keeps RU|1 and RU|3.5.
            table.Childs[1].SetFilter(cell.Guid);
            // A table inside, unbound, filtered by the same cell outside the copied table.
            var inner = new Rule(table, SrcDocumentManager.CreateDocument(SrcDocumentType.Excel, file).CreateRuleDataSource(file + "[Sheet1]!A1:B5"), true);
            table.AddChildRule(inner, true);
            inner.Childs[1].SetFilter(cell.Guid);

            // The inner table is unbound and writes nothing; the copy gives the same two records
            // as the original, so there are four in all.
            tf.DuplicateRule(table);
            Assert.Equal(new[] { "RU|1", "RU|3.5", "RU|1", "RU|3.5" }, Schemes.Records(Schemes.Run(tf), "/GTD/Goods"));
        }

        [Fact]
        public void RuleMovedToAnotherTableNoLongerClearsGroupingOfItsOldTable()
        {
            var tf = new Transformation();
            string file = Workbooks.Create(".xlsx", Rows);
            var table = Schemes.Goods(tf, file, "A1:B5", "Description", "Price");
            var other = Schemes.Goods(tf, file, "A1:B5");
            var moved = Schemes.Script(tf, table, "Priledor_UpperCase", table.Childs[1].Guid);
            table.Childs[1].GroupBy = true;

            // After the move, GroupBy is set on the rule in its new table, and the old table's
            // grouping must stay as it was.
            moved.MoveToAnotherRuleChilds(other);
            moved.GroupBy = true;
            Assert.True(table.Childs[1].GroupBy);
        }
    }
}
