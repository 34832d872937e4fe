/*
 * Rules map a source, either a table or a field, to a destination element, and walk a table source
 * record by record for the transfer. A table rule keeps child field rules in a RuleList and keeps
 * them in step with the source's fields. Every change goes through OnModified, which reports the
 * rule's Guid to the RuleModificationNotifier reached through the parent chain. Other rules whose
 * Guid-based filter reads from that rule pick up the report and raise their own change. MoveFirst
 * must be called before reading. It can run a sum pre-pass and a sort pre-pass, then skips records
 * that fail child filters or repeat a grouping value. Child GetValue reads the parent's totals or
 * sorted snapshot before it falls back to the source.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Converter2010.Core.Excel;
using log4net;

namespace Converter2010.Core
{
	/// <summary>
	/// A node in the rule tree. Table rules own child field rules and a record cursor. Field rules
	/// read the current value of their parent's record.
	/// </summary>
	public class Rule : IRule, EnhancedBindingList<IRule>.IChildsAsEnhancedBindingList
	{
		public Guid Origin { get; set; }

		/// <summary>
		/// Gives the new rule a fresh Guid. Use the other constructor to keep an existing identity.
		/// </summary>
		public Rule(IRule parent, IRuleDataSource ds, bool autogenerateFieldRules)
            : this(parent, ds, autogenerateFieldRules, Guid.NewGuid())
		{
		}

        /// <summary>
        /// Guids of children that UpdateFieldRules keeps even when no source field matches them.
        /// Add and insert calls fill it, and the DeletingItem handler removes entries from it.
        /// </summary>
        private List<Guid> _independedFieldRulesGuidList = new List<Guid>(); 
        /// <summary>
        /// The Empty sentinel means no filter. FilterIsSet compares against it.
        /// </summary>
        private FieldFilter _fieldFilter = Converter2010.Core.FieldFilter.Empty;

        /// <summary>
        /// The child list must exist before Initialize adds generated field rules to it. Handlers
        /// are attached last, so those additions raise no ListChanged-driven OnModified on this
        /// rule.
        /// </summary>
        public Rule(IRule parent, IRuleDataSource ds, bool autogenerateFieldRules, Guid guid)
		{
			GroupBy = false;
			Sum = false;

			_fieldRules = new RuleList(this);
			_parent = parent;
            _guid = guid;
			_ds = ds;
            Initialize(autogenerateFieldRules);
			AttachHandlers();
		}

		/// <summary>
		/// Only table rules generate children. A generated child that is itself a table generates
		/// its own children in its constructor, so the tree is built recursively.
		/// </summary>
		private void Initialize(bool autogenerateFieldRules)
		{
			if (IsTable())
			{
				if (autogenerateFieldRules)
				{
					UpdateFieldRules();
				}
			}

			//names initialization
            foreach (IRule fieldRule in _fieldRules)
            {
                // Sets each child's name to its source name. The Name setter raises OnModified
                // only when the value changes.
                fieldRule.Name = fieldRule.Source.Name;
            }
		}

		/// <summary>
		/// GetRuleModificationNotifier walks up through Parent, so every Rule built by these
		/// constructors needs a parent chain that can supply the notifier.
		/// </summary>
		private void AttachHandlers()
		{
			if (IsTable())
			{
				TableSource.FieldsChanged += SourceFieldsChanged;
			}

			Source.Modified += SourceModified;

			_fieldRules.ListChanged += _fieldRules_ListChanged;
			_fieldRules.DeletingItem += _fieldRules_DeletingItem;

            // Subscribing to the shared notifier lets this rule react when a rule its filter
            // depends on changes.
            GetRuleModificationNotifier().RuleModified += _ruleModificationNotifier_RuleModified;
		}

        /// <summary>
        /// List handlers are left attached. MakeSafeToDestroy documents this.
        /// </summary>
        private void DetachHandlers()
        {
            if (IsTable())
            {
                TableSource.FieldsChanged -= SourceFieldsChanged;
            }

            Source.Modified -= SourceModified;

            GetRuleModificationNotifier().RuleModified -= _ruleModificationNotifier_RuleModified;
        }

        /// <summary>
        /// Passes a change on only when this rule's filter takes its value from the modified rule.
        /// Such a change alters which records pass the filter.
        /// </summary>
        private void _ruleModificationNotifier_RuleModified(object sender, RuleModifiedEventArgs e)
        {
            if (this.Guid == e.ModifiedRuleGuid)
            {
                return;
            }

            // Its own notifications are skipped, as are those of rules it does not depend on.
            // Without this, OnModified would notify the notifier and feed back endlessly.
            if ((FieldFilter as GuidFieldFilter) == null || (FieldFilter as GuidFieldFilter).GetsValueFrom(e.ModifiedRuleGuid) == false)
            {
                return;
            }

            OnModified();
        }

        /// <summary>
        /// Runs before the item leaves the list, so e.NewIndex still points at the rule being
        /// removed. A removed rule stops being independent.
        /// </summary>
        void _fieldRules_DeletingItem(object sender, ListChangedEventArgs e)
        {
            var removingRule = _fieldRules[e.NewIndex];

            if (removingRule != null)
            {
                _independedFieldRulesGuidList.Remove(removingRule.Guid);
            }
        }

        void _fieldRules_ListChanged(object sender, ListChangedEventArgs e)
		{
			OnModified();
		}

        void SourceModified(object sender, EventArgs e)
        {
            OnModified();
        }


		/// <summary>
		/// Linear search by the source's ID. It returns the first match, or null.
		/// </summary>
		private IRule FindFieldRuleByDataSourceID(string id)
		{
            foreach (IRule fieldRule in _fieldRules)
            {
                if (fieldRule.Source.ID == id)
                {
                    return fieldRule;
                }
            }

			return null;
		}

		/// <summary>
		/// Syncs the children with the table's current field sources. For example, with source
		/// fields A and B and children A, C (independent) and D: A is kept, B is created, C
		/// survives because it is independent, and D is removed.
		/// </summary>
		private void UpdateFieldRules()
		{
			var fieldSources = TableSource.GetFieldDataSources();
			var newFieldRules = new List<IRule>();
		    var existingFieldRules = new List<IRule>();

            foreach (var sourceDataSource in fieldSources)
		    {
		        var existingFieldRule = FindFieldRuleByDataSourceID(sourceDataSource.ID);
                if (existingFieldRule != null)
                {
                    existingFieldRules.Add(existingFieldRule);
                    continue;
                }

                // The new child is added as not independent. It is listed in newFieldRules, so the
                // removal pass below does not remove it.
                var newFieldRule = new Rule(this, sourceDataSource, autogenerateFieldRules: true);
                newFieldRules.Add(newFieldRule);

                AddChildRule(newFieldRule, false);
            }

		    // Removals are collected first, so _fieldRules is not changed while the loop below
		    // enumerates it.
		    var fieldRulesToDelete = new List<IRule>();

            foreach (var fieldRule in _fieldRules)
            {
                if (!newFieldRules.Contains(fieldRule) && 
                    !existingFieldRules.Contains(fieldRule) && 
                    !CheckChildRuleIsIndependend(fieldRule))
                {
                    fieldRulesToDelete.Add(fieldRule);
                }
            }

		    foreach (var fieldRuleToDelete in fieldRulesToDelete)
		    {
                // RemoveChildRule also unbinds and detaches the removed rule and its descendants.
                RemoveChildRule(fieldRuleToDelete);
		    }

			// Refreshes bound UI after the batch of adds and removes.
			_fieldRules.ResetBindings();
		}

        void SourceFieldsChanged(object sender, EventArgs e)
		{
			UpdateFieldRules();
		}

		/// <summary>
		/// Builds text only for field rules whose source is an Excel document. It names the cells
		/// and, when bound, the destination field, its table and the module. All other rules get an
		/// empty string.
		/// </summary>
		public string GetDescription()
		{
			var description = "";
            if (!IsTable() && Source.Document.DocumentType == SrcDocumentType.Excel)
			{
				description = "Ячейка(и) '" + Name;
				if (BoundTo != null)
				{
					description += "' переносится в поле '" + BoundTo.Description + "' [" + BoundTo.Name + "]' таблицы '" + BoundTo.Parent.Description + "' модуля '" + DestinationModuleName + "'";
				}
			}

			return description;
		}

        private ITableDataSource TableSource
        {
            get {
                return Source as ITableDataSource;
            }
        }

        public IRule Parent
        {
            get { return _parent; }
        }

        public IRuleDataSource Source 
        {
            get
            {
                return _ds;
            }
        }

        /// <summary>
        /// Raises OnModified only on an actual change. Bind and Unbind rely on this setter to
        /// report binding changes.
        /// </summary>
        public IElement BoundTo
        {
            get
            {
                return _boundTo;
            }
            set
            {
                if (_boundTo != value)
                {
                    _boundTo = value;
                    OnModified();
                }
            }
        }

        public RuleList Childs
        {
            get
            {
                return _fieldRules;
            }
        }

        public bool IsRoot()
        {
            return Parent == null;
        }

        /// <summary>
        /// Delegates to the parent. A rule with no parent that can answer cannot reach the
        /// notifier.
        /// </summary>
        public RuleModificationNotifier GetRuleModificationNotifier()
        {
            return Parent.GetRuleModificationNotifier();
        }

        public void AddChildRule(IRule rule, bool ruleIsIndepended)
        {
            _fieldRules.Add(rule);
            if (ruleIsIndepended)
            {
                _independedFieldRulesGuidList.Add(rule.Guid);
            }
        }

        /// <summary>
        /// insertNear must be in the list. Otherwise IndexOf gives -1, which After turns into 0
        /// (the front) and Before passes on unchanged. Example: [A,B,C] with near B and After gives
        /// index 2, so the result is [A,B,X,C].
        /// </summary>
        public void InsertChildRule(IRule insertedRule, IRule insertNear, RuleInsertDirection direction, bool ruleIsIndepended)
        {
            var insertIndex = _fieldRules.IndexOf(insertNear);
            if (direction == RuleInsertDirection.After)
            {
                insertIndex++;
            }

            InsertChildRule(insertIndex, insertedRule, ruleIsIndepended);
        }

        private void InsertChildRule(int index, IRule rule, bool ruleIsIndepended)
        {
            _fieldRules.Insert(index, rule);
            if (ruleIsIndepended)
            {
                _independedFieldRulesGuidList.Add(rule.Guid);
            }
        }

        /// <summary>
        /// Example: in [A,B,C], moving A after C removes it to get [B,C]. IndexOf(C) is 1, plus 1
        /// gives 2, so the result is [B,C,A].
        /// </summary>
        public void MoveChildRule(IRule movedRule, IRule moveToRule, RuleInsertDirection direction)
        {
            // Read before Remove, because Remove fires DeletingItem, which clears the independent
            // flag. The reinsert restores it.
            var independed = CheckChildRuleIsIndependend(movedRule);

            _fieldRules.Remove(movedRule);

            // The index is taken after the removal, so it refers to the list without the moved
            // rule.
            var insertIndex = _fieldRules.IndexOf(moveToRule);
            if (direction == RuleInsertDirection.After)
            {
                insertIndex++;
            }

            InsertChildRule(insertIndex, movedRule, independed);
        }

        /// <summary>
        /// The rule is made safe to destroy before Remove. Remove then fires DeletingItem, which
        /// drops its independent flag, and ListChanged, which calls OnModified.
        /// </summary>
        public void RemoveChildRule(IRule rule)
        {
            if (rule == null)
            {
                throw new ArgumentNullException("rule", "rule is null.");
            }

            rule.MakeSafeToDestroy();

            _fieldRules.Remove(rule);
        }

        /// <summary>
        /// Recurses through all descendants. The notifier and source handlers are detached; list
        /// handlers stay attached.
        /// </summary>
        public void MakeSafeToDestroy()
        {
            // Unbind clears the destination element's side too. It runs while handlers are still
            // attached, so its OnModified is still delivered.
            Unbind();
            DetachHandlers();
            foreach (var childRule in Childs)
            {
                childRule.MakeSafeToDestroy();
            }

        }

        public bool CheckChildRuleIsIndependend(IRule rule)
        {
            return _independedFieldRulesGuidList.Contains(rule.Guid);
        }

        /// <summary>
        /// Joins names with a backslash up to the first ancestor whose FQName is empty. Example:
        /// parent "Orders" with child "Total" gives "Orders\Total".
        /// </summary>
        public string FQName
        {
            get
            {
                if (Parent != null && !string.IsNullOrEmpty(Parent.FQName))
                {
                    return Parent.FQName + @"\" + Name;
                }
                return Name;
            }
        }

        /// <summary>
        /// A null name falls back to the source name on read and is cached. Setting null resets the
        /// rule to that default.
        /// </summary>
        public string Name
        {
            get
            {
                if (_name == null)
                {
                    _name = Source.Name;
                }

                return _name;
            }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    OnModified();
                }
            }
        }

        /// <summary>
        /// Setting null triggers the source-name fallback in the Name getter, and each child raises
        /// OnModified.
        /// </summary>
        public void ResetFieldRuleNames()
        {
            foreach (var fieldRule in _fieldRules)
            {
                fieldRule.Name = null;
            }
        }

        public SrcDocumentType SourceModuleType { get { return Source.Document.DocumentType; } }

        public string SourceModuleName { get { return Source != null ? Source.Document.ModuleName : ""; } }

        /// <summary>
        /// Field or table label for display, empty when there is no source.
        /// </summary>
        public string SourceTypeName { get { return Source != null ? (!IsTable() ? "Поле" : "Таблица") : ""; } }

        public string SourcePath { get { return Source != null ? Source.Path : ""; } }

        public string DestinationModuleName { get { return BoundTo != null ? BoundTo.Document.ModuleName : ""; } }

        public string DestinationDocumentName { get { return BoundTo != null ? BoundTo.Document.Name : ""; } }

        public string DestinationType { get { return BoundTo != null ? (!BoundTo.IsTable() ? "Поле" : "Таблица") : ""; } }

        public string DestinationPath { get { return BoundTo != null ? BoundTo.Description + " (" + BoundTo.GetPath() + ")" : ""; } }

        public Guid Guid
        {
            get { return _guid; }
        }

        public string SourceFileName
        {
            // Spreadsheet-specific details are empty for sources that are not
            // ISpreadsheetDataSource.
            get { return Source as ISpreadsheetDataSource != null ? (Source as ISpreadsheetDataSource).SourceFileName : string.Empty; }
        }

        public string SourceSheetName
        {
            get { return Source as ISpreadsheetDataSource != null ? (Source as ISpreadsheetDataSource).SourceSheetName : string.Empty; }
        }

        public string SourceRangeName
        {
            get { return Source as ISpreadsheetDataSource != null ? (Source as ISpreadsheetDataSource).RangeName : string.Empty; }
        }

        /// <summary>
        /// An ExcelRuleDataSource decides for itself. The ITableDataSource check is used only for
        /// other source types.
        /// </summary>
        public bool IsTable()
        {
            if (Source is ExcelRuleDataSource)
            {
                return (Source as ExcelRuleDataSource).IsTable();
            }
            return Source is ITableDataSource;
        }

        /// <summary>
        /// Only children of a Rule use the parent's pre-pass results. Root rules and rules under
        /// other IRule parents read their source directly.
        /// </summary>
        public string GetValue()
        {
            var rule = Parent as Rule;

            if (rule != null)
            {
                if (_parent.EOF)
                {
                    //eof on source table
                    return null;
                }
                if (Sum && !GroupBy)
                {
                    // Sums only apply when a sibling groups. The grouped value of the current
                    // record selects the total computed in MoveFirst. The grouping field itself
                    // is never summed, so it gives its own value.
                    if (rule.Childs.Any(r => r.GroupBy) && rule._sumCalculator != null)
                    {
                        // Single expects exactly one grouping sibling. Example: Region groups and
                        // Amount sums; if SumValues[Amount]["North"] is 150 and the current Region
                        // is North, this returns "150".
                        IRule groupingRule = rule.Childs.Single(r => r.GroupBy);
                        var groupingValue = groupingRule.GetValue() ?? "";

                        // A grouping value with no total gives null, not zero.
                        if (!rule._sumCalculator.SumValues[this.Guid].ContainsKey(groupingValue))
                        {
                            return null;
                        }
                        return rule._sumCalculator.SumValues[this.Guid][groupingValue].ToString();
                    }
                }

                // The parent's row counter indexes the sorted snapshot. Rules absent from the
                // snapshot, such as table children, get null from the record indexer.
                if (rule.OrderingEnabled && rule._orderedData != null)
                {
                    return rule._orderedData[rule._orderedDsRowNumber][this.Guid];
                }
            }

            return DataSourceGetValue();
        }

        private string DataSourceGetValue()
        {
            return Source.GetValue();
        }

        public string GetCurrentCellName()
        {
            return Source.GetCurrentCellName();
        }

        public object GetCurrentCell() 
        {
            return Source.GetCurrentCell();
        }

        #region Childs aggretages/sorts
        /// <summary>
        /// Both a summing child and a grouping child are needed.
        /// </summary>
        private bool AggregationEnabled
        {
            get
            {
                return _fieldRules.Any(r => r.Sum) && _fieldRules.Any(r => r.GroupBy);
            }
        }

        private bool OrderingEnabled
        {
            get
            {
                return _fieldRules.Any(r => r.OrderBy || r.OrderByDesc);
            }
        }

        /// <summary>
        /// Field-level children only. Nested table rules are left out of sums and sorting.
        /// </summary>
        private IEnumerable<Rule> GetCellRules()
        {
            return _fieldRules.Where(r => r.IsTable() == false).OfType<Rule>();
        }
        #endregion

        private TransferExecutionContext _transferExecutionContext;
        /// <summary>
        /// Stores the context before any pre-pass, because CurrentRecordMeetsFilter uses its
        /// RuleAccessor during the sum pass.
        /// </summary>
        public void MoveFirst(TransferExecutionContext transferExecutionContext)
        {
            _transferExecutionContext = transferExecutionContext;
            // The record count and the sorted snapshot of a previous run are cleared first, so
            // that the pre-passes below are not stopped at once by the first-records limit and
            // the sums read the live source, not the old snapshot.
            _recordNumber = 0;
            _orderedData = null;

            if (AggregationEnabled)
            {
                // Cleared before the pass, so GetValue calls made by summed children during the
                // pre-pass read the source, not stale totals.
                _sumCalculator = null;
                var sumCalculator = new SumCalculator(this);
                sumCalculator.CalcSumFields();
                _sumCalculator = sumCalculator;
            }

            if (OrderingEnabled)
            {
                _orderedData = null;
                // The first cell child with either order flag is the only sort key.
                var orderByGuid = GetCellRules().First(r => r.OrderBy || r.OrderByDesc).Guid;
                var orderedData = new OrderedData(this, orderByGuid);
                orderedData.Order();
                _orderedData = orderedData;
            }

            // The pre-passes leave the source at its end. MoveFirstInner rewinds it and positions
            // on the first accepted record.
            MoveFirstInner();
        }

        /// <summary>
        /// A fresh Hashtable forgets the groups seen in a previous run. After the first accepted
        /// record, _recordNumber is 1.
        /// </summary>
        private void MoveFirstInner()
        {
            _groupingValues = new Hashtable();
            _recordNumber = 0;

            DataSourceMoveFirst();
            MoveNextInner();
        }

        /// <summary>
        /// The snapshot row counter is reset together with the source, so the two stay in step.
        /// </summary>
        private void DataSourceMoveFirst()
        {
            TableSource.MoveFirst();
            _orderedDsRowNumber = 0;
        }

        /// <summary>
        /// Any read error is logged at debug level and gives null, so one bad cell does not stop a
        /// pre-pass.
        /// </summary>
        private string DataSourceGetValueSafe()
        {
            try
            {
                return DataSourceGetValue();
            }
            catch (Exception ex)
            {
                log.Debug("Error while trying to get value", ex);
                return null;
            }
            
        }

        /// <summary>
        /// Each call skips RecordsNumberToTransfer accepted records and stops early at EOF. For
        /// example, with 3 it advances up to three accepted records. With 0 or less the loop does
        /// not run.
        /// </summary>
        public void MoveNext()
        {
            if (EOF)
                throw new InvalidOperationException("MoveNext with EOF = true");

            var recordNumberCounter = 0;
            while (recordNumberCounter <= TableSource.RecordsNumberToTransfer - 1)
            {
                if (EOF) 
                    return;

                // Leaves the current accepted record, then searches forward for the next one.
                DataSourceMoveNext();
                MoveNextInner();
                recordNumberCounter += 1;
            }
        }

        private void DataSourceMoveNext()
        {
            TableSource.MoveNext();
            _orderedDsRowNumber++;
        }

        private bool DataSourceEOF
        {
            get
            {
                return TableSource.EOF;
            }
        }

        /// <summary>
        /// Compares against the Empty sentinel.
        /// </summary>
        public bool FilterIsSet()
        {
            return FieldFilter != Converter2010.Core.FieldFilter.Empty;
        }

        /// <summary>
        /// Advances until a record passes all child filters and grouping, or EOF. _recordNumber is
        /// incremented even when EOF ends the search.
        /// </summary>
        private void MoveNextInner()
        {
            while (!EOF)
            {
                // Because && short-circuits, a filtered-out record never registers its grouping
                // value, since the grouping check has a side effect.
                if (CurrentRecordMeetsFilter() &&
                    CurrentRecordMeetsGrouping()
                    )
                    break;
                else
                    DataSourceMoveNext();
            }

            _recordNumber++;
        }

        /// <summary>
        /// Every child with a filter must accept its current value. The filter gets the
        /// RuleAccessor from the context stored in MoveFirst.
        /// </summary>
        private bool CurrentRecordMeetsFilter()
        {
            foreach (var fieldRule in _fieldRules)
            {
                if (fieldRule.FilterIsSet() 
                    && !fieldRule.FieldFilter.CheckValueMeetsFilter(fieldRule.GetValue(), _transferExecutionContext.RuleAccessor))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// With no grouping child, every record passes. The first grouping child whose value is new
        /// accepts the record. Example: North, South, North gives accept, accept, skip.
        /// </summary>
        private bool CurrentRecordMeetsGrouping()
        {
            var recordMeetsGrouping = true;

            foreach (var fieldRule in _fieldRules)
            {
                if (fieldRule.GroupBy)
                {
                    if (!_groupingValues.Contains(fieldRule.GetValue() ?? ""))
                    {
                        // GetValue is read twice. A Hashtable key cannot be null, so a null
                        // grouping value is kept as an empty one, as in the sums.
                        _groupingValues.Add(fieldRule.GetValue() ?? "", null);
                        return true;
                    }
                    recordMeetsGrouping = false;
                }
            }

            return recordMeetsGrouping;
        }

        /// <summary>
        /// GroupByChanged is raised only when grouping is turned on.
        /// </summary>
        public bool GroupBy
        {
            get { return _groupBy; }
            set
            {
                if (_groupBy != value)
                {
                    _groupBy = value;
                    if (_groupBy)
                    {
                        OnGroupByChanged();
                    }
                    OnModified();
                }
            }
        }

        public bool Sum
        {
            get { return _sum; }
            set
            {
                if (_sum != value)
                {
                    _sum = value;
                    OnModified();
                }
            }
        }

        /// <summary>
        /// OrderBy and OrderByDesc exclude each other. Turning one on turns the other off, and
        /// turning one off leaves the other alone.
        /// </summary>
        public bool OrderBy
        {
            get
            {
                return _orderBy;
            }

            set
            {
                if (_orderBy != value)
                {
                    _orderBy = value;
                    if (value)
                    {
                        _orderByDesc = !value;
                    }
                    OnModified();
                }
            }
        }

        public bool OrderByDesc
        {
            get
            {
                return _orderByDesc;
            }

            set
            {
                if (_orderByDesc != value)
                {
                    _orderByDesc = value;
                    if (value)
                    {
                        _orderBy = !value;
                    }
                    OnModified();
                }
            }
        }

        public bool EOF
        {
            get
            {
                if (OrderingEnabled && _orderedData != null && _orderedDsRowNumber >= _orderedData.Count)
                {
                    // While ordered data is active, the row counter reaching the end of the sorted
                    // snapshot ends the table; the first-records limit below still applies.
                    return true;
                }

                // Integer division over accepted records. Example: with 2 per step and a limit of
                // 3, _recordNumber 7 gives 3, which is not past the limit, and 8 gives 4, which is
                // EOF.
                if (TableSource.FirstRecordsToTransfer != null)
                {
                    var completedRecordsNumber = _recordNumber / TableSource.RecordsNumberToTransfer;
                    if (completedRecordsNumber > TableSource.FirstRecordsToTransfer)
                    {
                        return true;
                    }
                }
                
                return DataSourceEOF;
            }
        }

        /// <summary>
        /// The element must match the rule's table or field kind. Any earlier binding is released
        /// first, through the setter, which raises OnModified.
        /// </summary>
        public void Bind(IElement elementBindTo, RuleBindingDirection direction)
        {
            if(elementBindTo == null)
            {
                throw new ArgumentNullException("element", "element is null.");
            }

            if (elementBindTo.IsTable() != this.IsTable())
            {
                throw new ConverterException();
            }

            // Record-number sources are never bound and return without an error.
            if (Source is ExcelRecordNumberDataSource)
            {
                return;
            }

            if (BoundTo != null)
            {
                BoundTo.UnbindRule(Guid);
                BoundTo = null;
            }

            if (IsTable())
            {
                elementBindTo.BindRule(Guid, direction);
            }
            else
            {
                // A field binding carries the parent's Guid, so field rules need a non-null Parent
                // here.
                elementBindTo.BindRule(Guid, Parent.Guid);
            }

            BoundTo = elementBindTo;
        }

        /// <summary>
        /// Does nothing when the rule is not bound.
        /// </summary>
        public void Unbind()
        {
            if (BoundTo != null)
            {
                BoundTo.UnbindRule(Guid); //reciprocal
                BoundTo = null;
            }
        }

        /// <summary>
        /// A Guid-based filter takes its value from another rule. The notifier handler reacts to
        /// that rule's changes.
        /// </summary>
        public void SetFilter(Guid guidOfRuleFilterBy)
        {
            SetFilter(new GuidFieldFilter(guidOfRuleFilterBy));
        }

        public void SetFilter(string filterValue)
        {
            // Null or empty values are passed through as they are. Anything else is trimmed before
            // the factory builds the filter.
            var trimmedFilterValue = string.IsNullOrEmpty(filterValue) ? filterValue : filterValue.Trim();

            SetFilter(FieldFilterFactory.Create(trimmedFilterValue));
        }

        private void SetFilter(FieldFilter filter)
        {
            FieldFilter = filter;
        }

        public string GetFilterDisplayValue(RuleAccessor ruleAccessor)
        {
            return FieldFilter.GetDisplayValue(ruleAccessor);
        }

        public void ClearFilter()
        {
            FieldFilter = Converter2010.Core.FieldFilter.Empty;
        }

        public FieldFilter FieldFilter
        {
            get
            {
                return _fieldFilter;
            }
            private set
            {
                // Raises OnModified on every assignment, even one with the same filter.
                _fieldFilter = value;
                OnModified();
            }
        }

        public event EventHandler Modified;
        public event EventHandler GroupByChanged;

        /// <summary>
        /// Only children marked independent in their current parent may move. Removal drops that
        /// mark there, and the new owner adds the rule as independent.
        /// </summary>
        public void MoveToAnotherRuleChilds(IRule anotherRuleListOwner)
        {
            if (!Parent.CheckChildRuleIsIndependend(this))
            {
                throw new ConverterException("Only independed rules can be moved to another rulelist");
            }

            Parent.Childs.Remove(this);
            anotherRuleListOwner.AddChildRule(this, ruleIsIndepended: true);

            // The parent is switched only after the list moves are done.
            _parent = anotherRuleListOwner;

        }

        public int ColorARGB
        {
            get { return _colorARGB; }
            set
            {
                _colorARGB = value;
                OnModified();
            }
        }

        /// <summary>
        /// Reports to the notifier first, so dependent rules update, then raises Modified.
        /// </summary>
        protected virtual void OnModified()
        {
            GetRuleModificationNotifier().NotifyAboutModifications(Guid);
            if (Modified != null) Modified(this, EventArgs.Empty);
        }

        protected virtual void OnGroupByChanged()
        {
            if (GroupByChanged != null) GroupByChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Exposes the child list through the EnhancedBindingList interface.
        /// </summary>
        public EnhancedBindingList<IRule> ChildsAsEnhanceBindingList
        {
            get
            {
                return Childs;
            }
        }

        /// <summary>
        /// Cleans this rule's source, then recurses through all descendants.
        /// </summary>
        public void CleanTemporary()
        {
            Source.CleanTemporary();
            foreach (var childRule in Childs)
            {
                
                childRule.CleanTemporary();
            }
        }

        /// <summary>
        /// The count of accepted records since MoveFirst; the current record is at that position,
        /// counting from 1.
        /// </summary>
        public int GetRecordNumber()
        {
            return _recordNumber;
        }

        /// <summary>
        /// Exchanges the sources of two rules and moves each Modified subscription, so each rule
        /// keeps listening only to the source it now holds. Cached names are not reset.
        /// </summary>
        public static void SwapFieldDataSources(Rule fieldRule1, Rule fieldRule2)
        {
            var dataSource1 = fieldRule1.Source;
            dataSource1.Modified -= fieldRule1.SourceModified;
            var dataSource2 = fieldRule2.Source;
            dataSource2.Modified -= fieldRule2.SourceModified;

            fieldRule1._ds = dataSource2;
            dataSource2.Modified += fieldRule1.SourceModified;

            fieldRule2._ds = dataSource1;
            dataSource1.Modified += fieldRule2.SourceModified;

        }

	    public bool UnfindedField
	    {
	        get { return _unfindedField; }
            set { _unfindedField = value; }
	    }

	    private IRuleDataSource _ds;
        private RuleList _fieldRules;

		private IElement _boundTo;

		private string _name;
		private Guid _guid;
		
		private IRule _parent;
		private int _colorARGB;

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);



        /// <summary>
        /// Counts accepted records; the first-records limit in EOF reads it.
        /// </summary>
        private int _recordNumber;


        private bool _unfindedField;

        #region InnerData

        private SumCalculator _sumCalculator;
        private OrderedData _orderedData;
        /// <summary>
        /// The row index into the sorted snapshot. It advances with every source move.
        /// </summary>
        private int _orderedDsRowNumber = 0;


	    /// <summary>
	    /// Grouping values already accepted during the current run. Only the keys are used.
	    /// </summary>
	    private Hashtable _groupingValues;

        #region FieldRule properties

        #region Aggregations
        private bool _groupBy;
	    private bool _sum;
        #endregion

        #region Sortings
        private bool _orderBy;
        private bool _orderByDesc;
        #endregion

        #endregion

        /// <summary>
        /// Pre-pass that totals each summed cell child per grouping value over all records that
        /// pass the filters.
        /// </summary>
        private class SumCalculator
        {
            private readonly Rule _rule;
            /// <summary>
            /// Keyed first by the summed rule's Guid, then by grouping value. Every cell rule gets
            /// an entry, so GetValue lookups by Guid succeed.
            /// </summary>
            public readonly Dictionary<Guid, Dictionary<string, double>> SumValues = new Dictionary<Guid, Dictionary<string, double>>();

            public SumCalculator(Rule rule)
            {
                _rule = rule;
            }
            
            /// <summary>
            /// The pass starts from the first source record. The repeated-group check does not
            /// apply, so every filtered record counts.
            /// </summary>
            public void CalcSumFields()
            {
                SumValues.Clear();
                //fill sum container
                foreach (var cellRule in _rule.GetCellRules())
                {
                    SumValues.Add(cellRule.Guid, new Dictionary<string, double>());
                }

                //recordsets iteration
                _rule.DataSourceMoveFirst();
                // _orderedData is null during this pass, so EOF depends only on the source and the
                // first-records limit.
                while (!_rule.EOF)
                {
                    if (_rule.CurrentRecordMeetsFilter())
                    {
                        AggregateCurrentRecord();
                    }
                    _rule.DataSourceMoveNext();
                }

            }

            /// <summary>
            /// Requires exactly one grouping cell child, through Single.
            /// </summary>
            private void AggregateCurrentRecord()
            {

                 /*
                  * проверяем есть ли значение в текущей записи плана видов
                  * если есть, то для каждого поля по которому ведется суммирование
                  * записываем в нужную ячейку табличной части
                  */

                var groupingRule = _rule.GetCellRules().Single(r => r.GroupBy);
                // A null grouping value is summed with the empty one: a dictionary key cannot be
                // null.
                var groupingValue = groupingRule.GetValue() ?? "";

                string fieldGroupValue;

                // The grouping child is excluded even if it also has Sum set.
                foreach (var sumRule in _rule.GetCellRules().Where(r => r.Sum).Except(new[]{groupingRule}))
                {
                    /* проверка о существовании записи в табличной части.
                     * если нет, то создаем и
                     * добавляем строку в таблицу
                     */
                    if (!SumValues[sumRule.Guid].ContainsKey(groupingValue))
                    {
                        // The group entry is created even if the value below is skipped, so such a
                        // group totals 0.
                        SumValues[sumRule.Guid].Add(groupingValue, 0);
                    }

                    fieldGroupValue = sumRule.GetValue();
                    double fieldGroupValueNumber;

                    // Parsing uses the current culture. Example: "10", "abc", " " and "5" give 15:
                    // "abc" is skipped, and blank or null counts as 0.
                    if (!double.TryParse(fieldGroupValue, out fieldGroupValueNumber))
                    {
                        if (fieldGroupValue != null && !string.IsNullOrEmpty(fieldGroupValue.Trim()))
                        {
                            continue;
                        }
                        else
                        {
                            fieldGroupValueNumber = 0;
                        }
                    }

                    SumValues[sumRule.Guid][groupingValue] += fieldGroupValueNumber;
                }
            }
        }


        /// <summary>
        /// Pre-pass that snapshots every cell child's value for each record, sorted by the order
        /// field's value.
        /// </summary>
        private class OrderedData
        {
            private readonly Rule _rule;
            private readonly Guid _orderByGuid;

            private List<OrderedDataRecord> _data = new List<OrderedDataRecord>();

		    public OrderedData(Rule rule, Guid orderByGuid)
            {
                _rule = rule;
                _orderByGuid = orderByGuid;
            }

            /// <summary>
            /// The order direction is read from the key rule's OrderByDesc flag.
            /// </summary>
            public void Order()
            {
                bool orderByDesc = _rule.GetCellRules().Single(r => r.Guid == _orderByGuid).OrderByDesc;

                // Only one branch runs, so the source is read once. The keys are compared as
                // strings, so "10" sorts before "9". The sort is stable, so ties keep source
                // order.
                _data = orderByDesc ? GetData().OrderByDescending(r => r.Key).ToList() : GetData().OrderBy(r => r.Key).ToList();                 
            }

            /// <summary>
            /// One source row: the sort key plus a value container per cell rule Guid.
            /// </summary>
            public class OrderedDataRecord
            {
                public string Key { get; set; }
                /// <summary>
                /// Gives null for a Guid that has no container.
                /// </summary>
                public string this[Guid guid]
                {
                    get { return GetValue(guid); }
                }

                private string GetValue(Guid guid)
                {
                    if (!Values.ContainsKey(guid))
                    {
                        return null;
                    }
                    return Values[guid].Value;
                }

                public Dictionary<Guid, ValueContainer> Values { get; set; }

                /// <summary>
                /// Both kinds below hold a value fixed when the container is built.
                /// </summary>
                public abstract class ValueContainer
                {
                    public abstract string Value { get; }
                }

                /// <summary>
                /// Used for Excel sources. It stores the value read through DataSourceGetValueSafe,
                /// so a failed read is stored as null.
                /// </summary>
                public class ConstValueContainer : ValueContainer
                {
                    private readonly string _value;
                    public ConstValueContainer(string value)
                    {
                        _value = value;
                    }

                    public override string Value
                    {
                        get { return _value; }
                    }
                }

                /// <summary>
                /// Used for non-Excel sources. It reads once, on construction.
                /// </summary>
                public class DynamicValueContainer : ValueContainer
                {
                    private readonly Rule _rule;
                    
                    private readonly string _value;
                    public DynamicValueContainer(Rule rule)
                    {
                        _rule = rule;
                        // This read is not wrapped, so an exception here ends the sort pass.
                        _value = _rule.DataSourceGetValue();
                    }

                    public override string Value
                    {
                        get
                        {
                            return _value;
                        }
                    }
                }
            }

            /// <summary>
            /// A lazy pass from the first record to EOF. ToList in Order drives it, and
            /// MoveFirstInner rewinds the source afterwards.
            /// </summary>
            private IEnumerable<OrderedDataRecord> GetData()
            {
                _rule.DataSourceMoveFirst();

                while (!_rule.EOF)
                {
                    // The sort key is read safely, so a failing read sorts as null.
                    var dsRowValue = _rule.GetCellRules().Single(r => r.Guid == _orderByGuid).DataSourceGetValueSafe();
                    var values = _rule.GetCellRules().ToDictionary(r => r.Guid, 
                                                                                    r => r.Source is ExcelRuleDataSource ? 
                                                                                                                    (OrderedDataRecord.ValueContainer) new OrderedDataRecord.ConstValueContainer(r.DataSourceGetValueSafe()) : 
                                                                                                                    new OrderedDataRecord.DynamicValueContainer(r)
                                                                                    );

                    // Yielded before the source moves, so every record captures its own row.
                    yield return new OrderedDataRecord() { Key = dsRowValue, Values = values };

                    _rule.DataSourceMoveNext();
                }
            }

            /// <summary>
            /// No bounds check here. EOF stops reads when the row counter reaches Count.
            /// </summary>
            public OrderedDataRecord this[int index]
            {
                get
                {
                    return _data[index];
                }
            }

            public int Count
            {
                get
                {
                    return _data.Count;
                }
            }

            
        }

        #endregion
    }

}
