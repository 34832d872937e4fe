/*
 * Finds rules by Guid in the transformation passed at construction and reads their value, full
 * name or current spreadsheet cell, returning null when no rule has that Guid. It also finds which
 * table rule holds a given script, by walking the rule tree down from the transformation.
 */
using DevExpress.Spreadsheet;

namespace Converter2010.Core
{
    public class RuleDataAccessor
    {
        private Transformation _tf;
        public RuleDataAccessor(Transformation tf)
        {
            _tf = tf;
        }

        private IRule GetRule(System.Guid guid)
        {
            return _tf.GetRuleByGuid(guid);
        }

        public string GetRuleValue(System.Guid ruleGuid)
        {
            var rule = GetRule(ruleGuid);
            if (rule == null)
                return null;
            return rule.GetValue();
        }

        public string GetRuleFQName(System.Guid ruleGuid)
        {
            var rule = GetRule(ruleGuid);
            if (rule == null)
                return null;
            return rule.FQName;
        }

        /// <summary>
        /// Throws ConverterException when no rule in the tree holds this script.
        /// </summary>
        public int GetRecordNumber(Script script)
        {
            var rule = GetScriptParent(script, _tf);
            if (rule == null)
                throw new ConverterException("Не найдено табличное правило для номера строки");
            return rule.GetRecordNumber();
        }

        public Cell GetCurrentCell(System.Guid ruleGuid)
        {
            var rule = GetRule(ruleGuid);
            if (rule == null)
                return null;
            // A null cell passes through as null, but a non-null cell that is not a spreadsheet
            // Cell makes the cast throw.
            return (Cell)rule.GetCurrentCell();
        }



        /// <summary>
        /// Depth-first search for the rule whose direct non-table child has a ScriptRuleDataSource
        /// whose Script compares equal by == to this one; null if none. Table children are searched
        /// recursively but are never checked as script rules themselves.
        /// </summary>
        private static IRule GetScriptParent(Script script, IRule root)
        {
            foreach (IRule rule in root.Childs)
            {
                if (rule.IsTable())
                {
                    IRule ret = GetScriptParent(script, rule);
                    if (ret == null)
                        continue;
                    return ret;
                }
                var scriptSource = rule.Source as ScriptRuleDataSource;
                if (scriptSource != null && scriptSource.Script == script)
                    return root;
            }
            return null;
        }
    }
}
