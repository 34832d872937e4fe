/*
 * Nested helpers for MainForm that show groups of bound rules as list items.
 * BoundRulesListDataSource builds one item per rule group from the table element, keeping only
 * groups whose first rule has the given parent GUID. Each BoundRulesListItem joins its rule names
 * with commas for display. Moving an item up or down reorders the binding list and then asks the
 * table element to move the matching rules row, using the item's first GUID. UnbindedRuleHelper
 * stores a rule-showing kind and raises an event each time it is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

using Converter2010.Core;
using Converter2010.Presenter;
using Converter2010.Presenter.Interfaces;


namespace Converter2010
{
    public partial class MainForm : FormViewBase
    {
        /// <summary>
        /// Logger named after the type that declares this field, found by reflection when the type
        /// initializes.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

        private class BoundRulesListItem
        {
            /// <summary>
            /// Rule GUID to rule name for one bound group, filled by Reset with only the rules the
            /// accessor resolved.
            /// </summary>
            private Dictionary<Guid, string> _ruleNamesList;
            
            public BoundRulesListItem(Dictionary<Guid, string> ruleNamesList)
            {
                this._ruleNamesList = ruleNamesList;
            }

            public string DisplayValue
            {
                get
                {
                    string displayValue = "";
                    int idx = 0;
                    foreach (var pair in _ruleNamesList)
                    {
                        displayValue += pair.Value;

                        // The separator goes only between entries, so names A, B, C give "A, B, C"
                        // and an empty dictionary gives "".
                        if (idx < _ruleNamesList.Count - 1)
                        {
                            displayValue += ", ";
                        }
                        idx++;
                    }

                    return displayValue;
                }
            }

            /// <summary>
            /// Dictionary keys; the move methods use only the first one.
            /// </summary>
            public ICollection<Guid> Guids
            {
                get { return _ruleNamesList.Keys; }
            }
        }

        private class BoundRulesListDataSource : EnhancedBindingList<BoundRulesListItem>
        {
            private TableElement _tableElement;
            private RuleAccessor _ruleAccessor;
            private Guid _ruleParentGuid;

            public BoundRulesListDataSource(TableElement tableElement, RuleAccessor ruleAccessor, Guid ruleParentGuid)
            {
                this._ruleAccessor = ruleAccessor;
                this._tableElement = tableElement;
                this._ruleParentGuid = ruleParentGuid;
                Reset();
            }

            public void Reset()
            {
                // Per-item notifications are off during Clear and Add, so bound controls get one
                // full refresh from ResetBindings at the end.
                this.RaiseListChangedEvents = false;

                this.Clear();
                foreach (List<Guid> rulesList in _tableElement.GetBoundRules())
                {
                    // Empty groups are skipped because the parent check needs a first rule.
                    if (rulesList.Count == 0)
                    {
                        continue;
                    }

                    // Check parent
                    var firstRule = _ruleAccessor.GetRule(rulesList[0]);
                    // The whole group is judged by its first rule alone, so a group whose first
                    // GUID does not resolve is dropped even if later GUIDs would.
                    if (firstRule == null || firstRule.Parent.Guid != _ruleParentGuid)
                    {
                        continue;
                    }

                    Dictionary<Guid, string> ruleNamesList = new Dictionary<Guid, string>();
                    foreach (Guid ruleGuid in rulesList)
                    {
                        var rule = _ruleAccessor.GetRule(ruleGuid);
                        // Unresolved GUIDs are left out, so an item can list fewer names than its
                        // group has GUIDs.
                        if (rule != null)
                        {
                            ruleNamesList.Add(ruleGuid, rule.Name);
                        }
                    }

                    this.Add(new BoundRulesListItem(ruleNamesList));
                }
                this.RaiseListChangedEvents = true;
                this.ResetBindings();
            }

            public void MoveItemUp(BoundRulesListItem item)
            {
                // With zero or one item there is nothing to reorder.
                if (this.Count <= 1)
                {
                    return;
                }

                int idx = this.IndexOf(item);
                // Index 0 is already at the top, and -1 means the item is not in this list.
                if (idx < 1)
                {
                    return;
                }

                // An item at 2 moves to 1, and the item that was at 1 shifts to 2.
                this.RemoveAt(idx);
                this.Insert(idx-1, item);

                // The loop runs at most once and takes the first GUID; an item with no GUIDs
                // reorders only this list, not the table element.
                foreach(Guid g in item.Guids)
                {
                    // Call with first item from the list - others will be moved automatically
                    _tableElement.MoveRulesRowUp(g);
                    break;
                }
            }

            public void MoveItemDown(BoundRulesListItem item)
            {
                if (this.Count <= 1)
                {
                    return;
                }

                int idx = this.IndexOf(item);
                // The last item is already at the bottom, and -1 means the item is not in this
                // list.
                if (idx < 0 || idx >= this.Count - 1)
                {
                    return;
                }

                // Removing shifts later items up, so inserting at idx + 1 puts the item after its
                // old successor: in a list of 3, an item at 1 ends at 2.
                this.RemoveAt(idx);
                this.Insert(idx + 1, item);

                
                // As in MoveItemUp, only the first GUID is used, and an item with no GUIDs leaves
                // the table element unchanged.
                foreach (Guid g in item.Guids)
                {
                    // Call with first item from the list - others will be moved automatically
                    _tableElement.MoveRulesRowDown(g);
                    break;
                }
            }
        }

        private class UnbindedRuleHelper
        {
            public event Core.HideUnbindedEventHandler UnbindedKindChangedEvent;

            private Core.UnbindedRuleShowing _unbindedRuleKind;
            public Core.UnbindedRuleShowing UnbindedRuleKind
            {
                get { return _unbindedRuleKind; }
                // The event fires on every set, even when the value is unchanged; the null check
                // skips it when no handler is subscribed.
                set
                {
                    _unbindedRuleKind = value;
                    if (UnbindedKindChangedEvent != null)
                    {
                        UnbindedKindChangedEvent(this,
                            new Core.HideUnbindedEventArgs(_unbindedRuleKind));
                    }
                }
            }
        }
    }
}
