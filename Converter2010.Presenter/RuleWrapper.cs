/*
 * Wraps an Excel-backed rule so its name, current column and header can be shown, and holds a
 * proposed new column plus a duplicate flag, both raising change notifications. The remapping
 * checks compare column indices: the rule's current column, the proposed one, and the parent
 * source's field count. UpdateHeader then writes the proposed column's header back into the rule's
 * data source.
 */
using System.ComponentModel;
using Converter2010.Core;
using Converter2010.Core.Excel;

namespace Converter2010.Presenter
{
    internal class RuleWrapper : INotifyPropertyChanged
    {
        private readonly IRule _rule;
        private Column _newAddress;
        private bool _isDuplicatedByNewAddress;

        public RuleWrapper(IRule rule)
        {
            _rule = rule;
        }

        public IRule Rule
        {
            get { return _rule; }
        }

        /// <summary>
        /// Null when the rule's source is not an ExcelFieldRuleDataSource; the members that read it
        /// assume it is not.
        /// </summary>
        private ExcelFieldRuleDataSource DataSource
        {
            get { return Rule.Source as ExcelFieldRuleDataSource; }
        }

        public string Name
        {
            get { return _rule.Name; }
        }

        public string Address
        {
            get { return DataSource.ColumnName; }
        }

        public string Header
        {
            get
            {
                // Any failure while reading the source's name, including a null DataSource, falls
                // back to the rule's own name.
                try
                {
                    return DataSource.Name;
                }
                catch
                {
                    return Name;
                }
            }
        }

        public Column NewAddress
        {
            get { return _newAddress; }
            set
            {
                NotifyPropertyChangedHelper.SetPropertyValue(this, PropertyChanged,
                    ref _newAddress, value, "NewAddress");
            }
        }

        public string BoundTo
        {
            get { return _rule.DestinationPath; }
        }

        public bool IsDuplicatedByNewAddress
        {
            get { return _isDuplicatedByNewAddress; }
            set
            {
                NotifyPropertyChangedHelper.SetPropertyValue(this, PropertyChanged,
                    ref _isDuplicatedByNewAddress, value, "IsDuplicatedByNewAddress");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;


        public bool IsRemapped
        {
            // Only the index is compared, so a column at index 3 moved to index 3 counts as not
            // remapped.
            get { return NewAddress != null && !(DataSource.ColumnIndex == NewAddress.ColumnIndex); }
        }

        public bool IsRemappedToExistingColumn
        {
            // Needs NewAddress set; with 5 fields, index 4 gives true and index 5 (past the last
            // column) gives false.
            get { return NewAddress.ColumnIndex < (Rule.Parent.Source as ExcelRuleDataSource).GetFieldCount(); }
        }

        public bool IsRemappedTo(RuleWrapper remappedTo)
        {
            // True when this rule's proposed column is the other wrapper's current column.
            return remappedTo.DataSource.ColumnIndex == NewAddress.ColumnIndex;
        }

        public void UpdateHeader()
        {
            // Needs NewAddress set; an unchanged header skips the write.
            if (Header == NewAddress.ColumnHeader)
            {
                return;
            }

            DataSource.UpdateHeaderName(NewAddress.ColumnHeader);
        }
    }
}
