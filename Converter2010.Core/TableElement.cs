/*
 * Destination element for a repeating table. It holds child elements and the source rules bound to
 * it, arranged in rows of rule GUIDs. BindRule and UnbindRule edit those rows through the nested
 * BoundRulesArray, which also tracks a selected rule; Rules exposes that rule's row. During
 * transfer, SelectFirstRulesRow and then SelectNextRulesRow step through the rows until
 * EndOfRulesRows turns true. A row is kept only when its first rule has no parent rule, or when
 * that rule's parent is the parent element's selected rule. Child fields read Rules to pick their
 * own binding for the current row.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Converter2010.Core
{
    public class TableElement : Element
    {
        private IList<IElement> _childNodes;
        private BoundRulesArray _boundRules;
        private bool _endOfJoinedRules;
        /// <summary>
        /// Holds the first rule of the row chosen by the last SelectRulesRow, so SelectNextRulesRow
        /// can find where it left off. Starts as Guid.Empty.
        /// </summary>
        private Guid _currentAppendedRulesIterationMarker = new Guid();

        /// <summary>
        /// Tables always pass a minimum occurrence of 0 to the base.
        /// </summary>
        public TableElement(IDstDocument doc, string name, string description, string type, IElement parent)
            : base(doc, name, description, type, 0, parent)
        {
            _childNodes = new List<IElement>();
            _boundRules = new BoundRulesArray();
        }

        public override bool IsBinded()
        {
            // An array holding just one empty row counts as unbound.
            return !_boundRules.IsEmpty();
        }

        public override IList<IElement> Items
        {
            get { return _childNodes; }
        }

        public override List<Guid> Rules
        {
            get
            {
                // Returns the live row object, so callers see later changes to it.
                return _boundRules.GetSelectedRulesRow();
            }
        }

        public override bool IsTable()
        {
            return true;
        }

        public override void BindRule(Guid rule, RuleBindingDirection direction)
        {
            _boundRules.Add(rule, direction);
            base.BindRule(rule, direction);
        }

        public override void UnbindRule(Guid rule)
        {
            _boundRules.Remove(rule);
            base.UnbindRule(rule);
        }

        public override Guid SelectedRule
        {
            get
            {
                return _boundRules.SelectedRule;
            }
            set
            {
                _boundRules.SelectedRule = value;
            }
        }

        public override void SelectFirstRulesRow(TransferExecutionContext transferExecutionContext)
        {
            // Reset first, so an earlier finished iteration does not carry over into this one.
            EndOfRulesRows = false;

            if (_boundRules.IsEmpty())
            {
                EndOfRulesRows = true;
                return;
            }

            // With no context or no parent, row 0 is chosen without any parent check.
            if ((transferExecutionContext != null) && (Parent != null))
            {
                for (int i = 0; i < _boundRules.Count; i++)
                {
                    IRule rule = transferExecutionContext.RuleAccessor.GetRule(_boundRules[i][0]);
                    // Only each row's first rule is checked. The row qualifies when that rule has
                    // no parent rule, or when its parent is the rule currently selected in the
                    // parent element.
                    if ((rule.Parent.Guid == Guid.Empty) || (Parent.SelectedRule == rule.Parent.Guid))
                    {
                        SelectRulesRow(i);
                        return;
                    }
                }
            }
            else
            {
                SelectRulesRow(0);
                return;
            }

            // No row matches the parent's selection, so the iteration is empty.
            EndOfRulesRows = true;
        }

        private void SelectRulesRow(int rownum)
        {
            // Selecting a row means selecting its first rule. The marker records it for
            // SelectNextRulesRow.
            _currentAppendedRulesIterationMarker = _boundRules[rownum][0];
            _boundRules.SelectedRule = _currentAppendedRulesIterationMarker;
        }

        public override void SelectNextRulesRow(TransferExecutionContext transferExecutionContext)
        {
            // Calling past the end throws, so callers check EndOfRulesRows first.
            if (EndOfRulesRows)
                throw new ConverterException();

            for (int i = 0; i < _boundRules.Count; i++)
            {
                // Finds the current row by its first rule and tries only the row right after it.
                // If that row fails the parent check, no later row is tried and iteration ends.
                // Example: with rows [A1,A2],[B1],[C1] and no context, marker A1 selects B1; with
                // marker C1 there is no next row.
                if ( (_currentAppendedRulesIterationMarker == _boundRules[i][0]) && (i < (_boundRules.Count - 1)) )
                {
                    if (transferExecutionContext != null)
                    {
                        IRule rule = transferExecutionContext.RuleAccessor.GetRule(_boundRules[i + 1][0]);
                        if ((rule.Parent.Guid == Guid.Empty) || (Parent.SelectedRule == rule.Parent.Guid))
                        {
                            SelectRulesRow(i + 1);
                            return;
                        }
                    }
                    else
                    {
                        SelectRulesRow(i + 1);
                        return;
                    }
                }
            }

            EndOfRulesRows = true;
        }

        public override bool EndOfRulesRows
        {
            get
            {
                return _endOfJoinedRules;
            }
            protected set
            {
                _endOfJoinedRules = value;
            }
        }

        /// <summary>
        /// One bound row: a list of rule GUIDs whose first item identifies the row.
        /// </summary>
        private class RulesRow : List<Guid>
        {

        }

        /// <summary>
        /// Rows of bound rules plus a selected rule. It always holds at least one row, and a single
        /// empty row is the unbound state.
        /// </summary>
        private class BoundRulesArray
        {
            /// <summary>
            /// Field initializers run before this body, so _rulesRowList already exists here.
            /// </summary>
            public BoundRulesArray()
            {
                //at least one rules row should be in list always
                _rulesRowList.Add(new RulesRow());
            }

            /// <summary>
            /// Picks the current row through any rule that row contains. GetSelectedRulesRow falls
            /// back to the first row when the array is empty.
            /// </summary>
            private Guid _selectedRule = new Guid();

            public Guid SelectedRule
            {
                get
                {
                    return _selectedRule;
                }
                set
                {
                    _selectedRule = value;
                }
            }

            List<RulesRow> _rulesRowList = new List<RulesRow>();

            public void Add(Guid rule, RuleBindingDirection direction)
            {
                // A rule may appear only once across all rows, so a duplicate throws.
                if (Contains(rule))
                    throw new ConverterException();

                switch(direction)
                {
                    case RuleBindingDirection.ToNewRow:
                        // The first ToNewRow binding fills the initial empty row instead of adding
                        // a second one. Example: binding A then B with ToNewRow gives [A],[B];
                        // binding C with ToCurrentRow after that gives [A],[B,C].
                        if (IsEmpty())
                            this[0].Add(rule);
                        else
                        {
                            RulesRow newRow = new RulesRow();
                            newRow.Add(rule);
                            _rulesRowList.Add(newRow);
                        }
                        break;

                    case RuleBindingDirection.ToCurrentRow:
                        // Adds to the row of the selected rule. If that rule is in no row while
                        // rules are bound, GetSelectedRulesRow throws.
                        GetSelectedRulesRow().Add(rule);
                        break;
                }

                // The newly bound rule becomes selected, so a following ToCurrentRow binding joins
                // its row.
                SelectedRule = rule;
            }

            public void Remove(Guid rule)
            {
                // Rules that are not bound are ignored.
                RulesRow rulesRowToRemove = GetRulesRow(rule);

                // Example: with rows [A],[B], removing A empties the first row, which is dropped,
                // and B becomes selected. With row [A] alone, removing A leaves the single empty
                // row, which is kept as the unbound state.
                if (rulesRowToRemove != null)
                {
                    //delete from row
                    rulesRowToRemove.Remove(rule);

                    //if the row is empty then we delete row too
                    if ((rulesRowToRemove.Count == 0) && !IsEmpty())
                    {
                        _rulesRowList.Remove(rulesRowToRemove);
                    }

                    // update SelectedRule property
                    if (rulesRowToRemove.Count != 0)
                        SelectedRule = rulesRowToRemove[0];
                    else
                    {
                        // When the removed rule's row is gone, selection moves to the first rule
                        // of the first remaining row. If the array became empty, the selection is
                        // left as it was.
                        if (!IsEmpty())
                            SelectedRule = _rulesRowList[0][0];
                    }
                }
            }

            public int Count
            {
                get { return _rulesRowList.Count; }
            }

            public RulesRow this[int index]
            {
                get { return _rulesRowList[index]; }
            }

            public RulesRow GetSelectedRulesRow()
            {
                // Finds the row holding the selected rule.
                RulesRow selectedRulesRow = GetRulesRow(SelectedRule);
                
                if (selectedRulesRow != null)
                    return selectedRulesRow;

                if (IsEmpty())
                    return this[0];

                // Reached when the selected rule is in no row while rules are still bound.
                throw new ConverterException();
            }

            private bool Contains(Guid rule)
            {
                foreach (RulesRow rulesRow in _rulesRowList)
                {
                    foreach (Guid ruleInRow in rulesRow)
                    {
                        if (ruleInRow == rule)
                            return true;
                    }
                }

                return false;
            }

            private RulesRow GetRulesRow(Guid ruleSelectBy)
            {
                foreach (RulesRow rulesRow in _rulesRowList)
                {
                    foreach (Guid ruleInRow in rulesRow)
                    {
                        if (ruleInRow == ruleSelectBy)
                            return rulesRow;
                    }
                }

                return null; 
            }

            public bool IsEmpty()
            {
                // Count is never 0, so this is the only empty shape.
                return (Count == 1) && (this[0].Count == 0);
            }

            public void MoveRulesRowUp(Guid someGuidFromRow)
            {
                // Only the first row containing the GUID moves. Add keeps rules unique across
                // rows, so at most one row matches.
                foreach (RulesRow rulesRow in _rulesRowList)
                {
                    if (rulesRow.Contains(someGuidFromRow))
                    {
                        MoveRulesRowUp(rulesRow);
                        break;
                    }
                }
            }

            /// <summary>
            /// Swaps the row with the one before it. The first row, or a lone row, stays where it
            /// is.
            /// </summary>
            private void MoveRulesRowUp(RulesRow rulesRow)
            {
                // if amount is 1 or lower then exit
                if (_rulesRowList.Count <= 1)
                    return;

                int rulesRowPos = _rulesRowList.IndexOf(rulesRow);

                // if rulesRow is first already
                if (rulesRowPos < 1)
                    return;

                _rulesRowList.RemoveAt(rulesRowPos);
                _rulesRowList.Insert(rulesRowPos-1, rulesRow);
            }

            public void MoveRulesRowDown(Guid someGuidFromRow)
            {
                foreach (RulesRow rulesRow in _rulesRowList)
                {
                    if (rulesRow.Contains(someGuidFromRow))
                    {
                        MoveRulesRowDown(rulesRow);
                        break;
                    }
                }
            }

            /// <summary>
            /// Swaps the row with the one after it. The last row, or a lone row, stays where it is.
            /// </summary>
            private void MoveRulesRowDown(RulesRow rulesRow)
            {
                // if amount is 1 or lower then exit
                if (_rulesRowList.Count <= 1)
                    return;

                int rulesRowPos = _rulesRowList.IndexOf(rulesRow);

                // if rulesRow is latest already
                if (rulesRowPos >= _rulesRowList.Count-1)
                    return;

                _rulesRowList.RemoveAt(rulesRowPos);
                _rulesRowList.Insert(rulesRowPos+1, rulesRow);
            }
        }
        
        public List<List<Guid>> GetBoundRules()
        {
            // The outer list is new, but the rows in it are the live row lists, not copies.
            List<List<Guid>> rulesList = new List<List<Guid>>();

            for (int i = 0; i < _boundRules.Count; i++)
                rulesList.Add(_boundRules[i]);

            return rulesList;
        }

        public void MoveRulesRowUp(Guid someGuidFromRow)
        {
            _boundRules.MoveRulesRowUp(someGuidFromRow);
        }

        public void MoveRulesRowDown(Guid someGuidFromRow)
        {
            _boundRules.MoveRulesRowDown(someGuidFromRow);
        }

        public IElement FindElementByName(string elementName)
        {
            foreach (IElement element in Items)
            {
                // Tables among the children are skipped. The first field with a matching name is
                // returned, or null if none matches.
                if(element.IsTable() == false && element.Name == elementName)
                {
                    return element;
                }
            }
            return null;
        }
    }
}
