/*
 * Holds the child rules of one owner rule as a bindable list. It hooks each rule's Modified and
 * GroupByChanged events on insert and unhooks them on remove or clear. A modified rule is reported
 * as an ItemChanged notice at its index, and switching GroupBy on for one rule switches it off on
 * its non-table siblings. CloneItem builds a new table rule whose field rules are bound to a new
 * row. DuplicateItem copies a table rule and its children recursively, carrying field filters
 * over.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Converter2010.Core.Excel;

namespace Converter2010.Core
{
    public class RuleList : EnhancedBindingList<IRule>
    {
        IRule _owner;

        public RuleList(IRule owner)
        {
            _owner = owner;      
        }

        public IRule Owner
        {
            get { return _owner; }           
        }

        protected override void ClearItems()
        {
            foreach (IRule rule in this)
            {
                PrepareItemToDelete(rule);
            }
            base.ClearItems();
        }

        protected override void InsertItem(int index, IRule item)
        {
            // Inserting the owner into its own child list is silently ignored, so it is neither
            // added nor hooked.
            if (item == Owner) return;
            item.Modified += new EventHandler(item_Modified);
            item.GroupByChanged += new EventHandler(item_GroupByChanged);
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            PrepareItemToDelete(this[index]);
            base.RemoveItem(index);
        }

        private void PrepareItemToDelete(IRule removed_item)
        {
            // A freshly made delegate detaches the handler added in InsertItem because delegates
            // compare equal by target and method.
            removed_item.Modified -= new EventHandler(item_Modified);            
            removed_item.GroupByChanged -= new EventHandler(item_GroupByChanged);
        }

        private void item_Modified(object sender, EventArgs e)
        {
            IRule item = sender as IRule;
            // While list change events are off, rule changes are not reported.
            if (RaiseListChangedEvents)
                OnListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, IndexOf(item)));
        }

        private void item_GroupByChanged(object sender, EventArgs e)
        {
            IRule item = sender as IRule;
            // Only one non-table rule per list keeps GroupBy: switching it on clears it on the
            // other non-table rules, table rules keep theirs, and switching it off changes
            // nothing.
            if (item.GroupBy)
            {
                foreach (IRule cur_item in this)
                {
                    if (cur_item != item && !cur_item.IsTable())
                        cur_item.GroupBy = false;
                }
            }
        }
        
        /// <summary>
        /// Clones the cloned field's parent table source without a parent and adds it under Owner
        /// as an independent rule, bound to a new row of bindingElement.Parent. One field rule is
        /// then added per field source of that new table. Only the rule whose Path equals the
        /// cloned field's path is bound to bindingElement and returned, so the result is null when
        /// no path matches. The new table's source must be an ITableDataSource.
        /// </summary>
        public IRule CloneItem(IRule cloned_item, IElement bindingElement, Transformation tr)
        {
            IRule result = null;
            IRuleDataSource parent_rds = cloned_item.Parent.Source.Clone(null, tr);
            IRule parent_rule = AddItem(Owner, parent_rds, true);
            parent_rule.Bind(bindingElement.Parent, RuleBindingDirection.ToNewRow);
            ITableDataSource tds = parent_rule.Source as ITableDataSource;
            IList<IRuleDataSource> childs = tds.GetFieldDataSources();
            foreach (IRuleDataSource rds in childs)
            {
                if (rds is ExcelRecordNumberDataSource)
                {
                    AddItem(parent_rule, rds, false);
                }
                else
                {
                    IRule rule = AddItem(parent_rule, rds, false);
                    if (rds.Path == cloned_item.Source.Path)
                    {
                        rule.Bind(bindingElement, RuleBindingDirection.ToNewRow);
                        result = rule;
                    }
                }
            }
            // If the element two levels above bindingElement is bound to a rule anywhere in this
            // tree, the new table moves under that rule; otherwise it stays under Owner.
            IElement masterElement = bindingElement.Parent.Parent;
            IRule masterRule = null;
            if (masterElement != null)
                masterRule = FindRuleByElement(masterElement, this);
            if (masterRule != null)
                parent_rule.MoveToAnotherRuleChilds(masterRule);
            return result;
        }
        
        /// <summary>
        /// Copies duplicated_item under parent_item with the same binding, then walks its children.
        /// Field rules are cloned and rebound, record-number fields get a new source over the
        /// copy's source, and nested tables are duplicated recursively under the copy.
        /// </summary>
        public void DuplicateItem(IRule duplicated_item, IRule parent_item, Transformation tr)
        {
            IRule result = CreateClone(duplicated_item, parent_item, tr);
            
            BindItem(result, duplicated_item.BoundTo);

            foreach (IRule rule in duplicated_item.Childs)
            {
                if (!rule.IsTable())
                {
                    IRule new_rule;
                    // The copy's source is cast to ExcelRuleDataSource, so a table holding a
                    // record-number field must have an Excel source.
                    if (rule.Source is ExcelRecordNumberDataSource)
                    {
                        new_rule = AddItem(result,
                                                    new ExcelRecordNumberDataSource((ExcelRuleDataSource)result.Source), false);
                    }
                    else
                    {
                        new_rule = CreateClone(rule, result, tr);
                        BindItem(new_rule, rule.BoundTo);
                    }
                    
                    // Filter types are matched exactly, so a subclass of these filters is not
                    // copied; string and script filters carry over as their text.
                    if (!rule.FieldFilter.Equals(FieldFilter.Empty))
                    {
                        Type type = rule.FieldFilter.GetType();
                        if (type == typeof(StringFieldFilter) || type == typeof(JsFieldFilter))
                        {
                            new_rule.SetFilter(rule.FieldFilter.ToString());
                        }
                        else if (type == typeof(GuidFieldFilter))
                        {
                            GuidFieldFilter filter = rule.FieldFilter as GuidFieldFilter;
                            // The copy is pointed at the first rule, depth-first in its own
                            // grandparent's subtree, that is bound to the same element as the
                            // original target.
                            IRule filteredRule = FindRuleByGuid(filter.Guid, rule.Parent.Parent.Childs);
                            
                            // A rule outside the copied table's parent is not found here.
                            IElement element = filteredRule != null ? filteredRule.BoundTo : null;
                            if (element != null)
                            {
                                IRule newFilteredRule = FindRuleByElement(element, new_rule.Parent.Parent.Childs);
                                new_rule.SetFilter(newFilteredRule.Guid);
                            }
                            else
                            {
                                // An unbound rule, or one outside, has no element to find its match
                                // by, so the copy filters by the same rule.
                                new_rule.SetFilter(filter.Guid);
                            }
                        }
                    }
                }
                else
                {
                    DuplicateItem(rule, result, tr);
                }
            }
        }

        /// <summary>
        /// After the parent is bound to a table element, each bound non-table child is rebound to
        /// that table's element of the same name, or unbound when none exists. For example, a child
        /// bound to a column named Date follows to the new table's Date element. Unbound children,
        /// and parents not bound to a TableElement, are left alone.
        /// </summary>
        public void RebindChilds(IRule parent_item)
        {
            TableElement te = parent_item.BoundTo as TableElement;
            if (te == null)
                return;
            foreach (IRule cur_item in parent_item.Childs)
            {
                if (cur_item.IsTable())
                    continue;
                IElement boundToElement = cur_item.BoundTo;
                if (boundToElement != null)
                {
                    IElement be = te.FindElementByName(boundToElement.Name);
                    if (be != null)
                        cur_item.Bind(be, RuleBindingDirection.ToNewRow);
                    else
                        cur_item.Unbind();
                }
            }
        }

        /// <summary>
        /// The clone's source gets the parent's data source only when parent_item itself has a
        /// parent. Its independence follows what the original's parent reports for the original.
        /// Origin keeps the original's Guid and Name is copied, but the clone is left unbound.
        /// </summary>
        public IRule CreateClone(IRule cloned_item, IRule parent_item, Transformation tr)
        {
            IRuleDataSource parentDataSource = null;
            if (parent_item.Parent != null)
                parentDataSource = parent_item.Source;
            IRuleDataSource new_rds = cloned_item.Source.Clone(parentDataSource, tr);
            IRule result = AddItem(parent_item, new_rds, cloned_item.Parent.CheckChildRuleIsIndependend(cloned_item));
            result.Origin = cloned_item.Guid;
            result.Name = cloned_item.Name;
            return result;
        }

        /// <summary>
        /// A null element skips binding.
        /// </summary>
        void BindItem(IRule bindedRule, IElement bindedElement)
        {
            if (bindedElement != null)
                bindedRule.Bind(bindedElement, RuleBindingDirection.ToNewRow);
        }
       
        /// <summary>
        /// Depth-first, parent before children, returning the first rule whose BoundTo is this same
        /// element object; null when none.
        /// </summary>
        public IRule FindRuleByElement(IElement element, RuleList ruleList)
        {
            foreach (IRule r in ruleList)
            {
                if (element == r.BoundTo)
                    return r;
                if (r.Childs.Count > 0)
                {
                    IRule ret = FindRuleByElement(element, r.Childs);
                    if (ret != null)
                        return ret;
                }
            }
            return null;
        }

        /// <summary>
        /// Unlike the other searches, this checks only the given list, not nested children, and
        /// returns the first path match.
        /// </summary>
        public IRule FindRuleByPath(string path, RuleList ruleList)
        {
            foreach (IRule r in ruleList)
            {
                if (r.Source.Path == path)
                    return r;                
            }
            return null;
        }
        
        private IRule AddItem(IRule parentRule, IRuleDataSource rds, bool isIndependend)
        {
            IRule rule = new Rule(parentRule, rds, false);
            parentRule.AddChildRule(rule, isIndependend);
            return rule;
        }

        /// <summary>
        /// Same depth-first order as FindRuleByElement, matching on Guid.
        /// </summary>
        private IRule FindRuleByGuid(Guid guid, RuleList ruleList)
        {
            foreach (IRule r in ruleList)
            {
                if (guid == r.Guid)
                    return r;
                if (r.Childs.Count > 0)
                {
                    IRule ret = FindRuleByGuid(guid, r.Childs);
                    if (ret != null)
                        return ret;
                }
            }
            return null;
        }
    }
}
