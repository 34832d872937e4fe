using System;
using Converter2010.Core;
using Xunit;

namespace Converter2010.Tests
{
    /// <summary>Script rules whose inputs are other rules' values.</summary>
    public class ScriptTests
    {
        [Fact]
        public void ScriptsReadingEachOtherStopTransferAsCycle()
        {
            var tf = new Transformation();
            var first = Schemes.Script(tf, tf, "Priledor_UpperCase");
            var second = Schemes.Script(tf, tf, "Priledor_UpperCase", first.Guid);
            ((ScriptRuleDataSource)first.Source).Script.InputParams[0].Value = second.Guid;
            first.Bind(Schemes.Gtd().GetElement("/GTD/DocNumber"), RuleBindingDirection.ToNewRow);

            var error = Assert.ThrowsAny<Exception>(() => tf.DoTransferToString(new TransformationProperties()));
            Assert.Contains("цикл", error.Message);
        }

        /// <summary>
        /// A range formula that does not compile stops the transfer; the next run, with the formula
        /// put right, is not taken for a cycle.
        /// </summary>
        [Fact]
        public void FormulaThatFailsToCompileStopsTransfer()
        {
            var tf = new Transformation();
            var cell = Schemes.Cell(tf, Workbooks.Create(".xlsx", new object[] { "болты" }), "A1");
            var formula = Schemes.Script(tf, tf, "Priledor_CellFormula", cell.Guid, "result = ;");
            Schemes.Script(tf, tf, "Priledor_UpperCase", formula.Guid).Bind(Schemes.Gtd().GetElement("/GTD/DocNumber"), RuleBindingDirection.ToNewRow);

            Assert.Contains("компиляции", Assert.ThrowsAny<Exception>(() => Schemes.Run(tf)).Message);
            ((ScriptRuleDataSource)formula.Source).Script.InputParams[1].Value = "result = cell.Value.TextValue;";
            Assert.Equal("БОЛТЫ", Schemes.Run(tf).SelectSingleNode("/GTD/DocNumber").InnerText);
        }
    }
}
