namespace Converter2010.Core
{
    /// <summary>
    /// What one transfer run hands down to the rules and elements it walks.
    /// </summary>
    public class TransferExecutionContext
    {
        public TransferExecutionContext(RuleAccessor ruleAccessor, ProgressReporter progressReporter)
        {
            RuleAccessor = ruleAccessor;
            ProgressReporter = progressReporter;
        }

        public RuleAccessor RuleAccessor { get; private set; }

        public ProgressReporter ProgressReporter { get; private set; }
    }
}
