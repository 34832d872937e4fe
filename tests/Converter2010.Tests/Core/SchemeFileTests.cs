/*
 * Builds the Declaration scheme, sets extra ordering and grouping flags, saves it, loads it into a
 * new Transformation and compares rule descriptions, the unbound-rule setting and the full
 * transfer output.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Converter2010.Core;
using Xunit;

namespace Converter2010.Tests
{
    /// <summary>A scheme saved with Save and read back with Load.</summary>
    public class SchemeFileTests
    {
        [Fact]
        public void SavedSchemeLoadsWithSameRulesFiltersAndBindings()
        {
            var tf = new Transformation();
            Schemes.Declaration(tf, ".xlsx");
            // tf.Childs[2] is the goods table (it follows the F1 and G1 cells); its number and
            // price rules get non-default flags, so those flags must survive the save and load.
            tf.Childs[2].Childs[1].OrderByDesc = true;
            tf.Childs[2].Childs[3].GroupBy = true;
            string before = tf.DoTransferToString(new TransformationProperties());
            var rules = Describe(tf);
            string file = Path.Combine(Path.GetTempPath(), "conv2010tests", System.Guid.NewGuid() + ".cnvtx");
            tf.Save(file, UnbindedRuleShowing.Hide);

            var loaded = new Transformation();
            UnbindedRuleShowing? hideUnbinded = null;
            // The event reports the UnbindedRuleShowing stored by Save; if it never fires,
            // hideUnbinded stays null and the assert fails.
            loaded.ReadHideUnbindedEvent += (s, e) => hideUnbinded = e.UnbindedShowing;
            loaded.Load(file);

            Assert.Equal(rules, Describe(loaded));
            Assert.Equal(UnbindedRuleShowing.Hide, hideUnbinded);
            Assert.Equal(before, loaded.DoTransferToString(new TransformationProperties()));
        }

        /// <summary>Each rule at any depth: id, name, source, independence, filter, flags, binding.</summary>
        private static List<string> Describe(IRule parent)
        {
            var result = new List<string>();
            foreach (var rule in parent.Childs)
            {
                // Table rules leave out the four flags; script rules add their input values, which
                // is where the Guids of the rules they read are kept.
                result.Add(string.Join(" ", rule.Guid, rule.Name, rule.Source.ID, parent.CheckChildRuleIsIndependend(rule),
                    rule.FieldFilter.GetType().Name, rule.FieldFilter, rule.IsTable() ? "" : rule.GroupBy + "/" + rule.Sum + "/" + rule.OrderBy + "/" + rule.OrderByDesc,
                    rule.BoundTo == null ? "-" : rule.BoundTo.GetPath(),
                    rule.Source is ScriptRuleDataSource ? string.Join(",", ((ScriptRuleDataSource)rule.Source).Script.InputParams.Select(p => p.Value)) : ""));
                // Depth first: each rule's line is followed by the lines of its whole subtree.
                result.AddRange(Describe(rule));
            }
            return result;
        }
    }
}
