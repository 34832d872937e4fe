/*
 * Pairs the rule data accessor that scripts read rule data through with a string-keyed concurrent
 * dictionary used as a compiled cache for this context.
 */
using System.Collections.Concurrent;

namespace Converter2010.Core
{
    public class ScriptExecutionContext
    {
        private RuleDataAccessor _ruleValuesAccessor;
        public readonly ConcurrentDictionary<string, object> CompiledCache = new ConcurrentDictionary<string, object>();
        public ScriptExecutionContext(RuleDataAccessor ruleValuesAccessor)
        {
            _ruleValuesAccessor = ruleValuesAccessor;
        }
        public RuleDataAccessor RuleValuesAccessor
        {
            get { return _ruleValuesAccessor; }
        }
    }
}
