/*
 * Event data carrying one UnbindedRuleShowing value, fixed when constructed.
 */
namespace Converter2010.Core
{
    using System;

    public class HideUnbindedEventArgs : EventArgs
    {
        public readonly UnbindedRuleShowing UnbindedShowing;

        public HideUnbindedEventArgs(UnbindedRuleShowing unbindedShowing)
        {
            UnbindedShowing = unbindedShowing;
        }
    }
}
