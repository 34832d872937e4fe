/*
 * Looks up a rule by its Guid in the transformation given at construction.
 */
using System;
namespace Converter2010.Core
{
    public class RuleAccessor
    {
        private Transformation _tf;
        public RuleAccessor(Transformation tf)
        {
            _tf = tf;
        }
        public IRule GetRule(Guid ruleGuid)
        {
            return _tf.GetRuleByGuid(ruleGuid);
        }
    }
}
