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
    }
}
