/*
 * Raises RuleModified with the Guid of a changed rule to any subscribed handlers.
 * NotifyAboutModifications is the public entry point, and OnRuleModified is the overridable step
 * that does nothing when no handler is attached.
 */
using System;
namespace Converter2010.Core
{
    public class RuleModificationNotifier
    {
        public event RuleModifiedEventHandler RuleModified;

        protected virtual void OnRuleModified(RuleModifiedEventArgs e)
        {
            if (RuleModified != null)
            {
                RuleModified(this, e);
            }
        }

        public void NotifyAboutModifications(Guid modifiedRuleGuid)
        {
            OnRuleModified(new RuleModifiedEventArgs(modifiedRuleGuid));
        }
    }

    public class RuleModifiedEventArgs : EventArgs
    {
        public readonly Guid ModifiedRuleGuid;

        public RuleModifiedEventArgs(Guid modifiedRuleGuid)
        {
            this.ModifiedRuleGuid = modifiedRuleGuid;
        }
    }

}
