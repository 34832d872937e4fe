using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Converter2010.Core;
using Converter2010.Core.Excel;
using Converter2010.Presenter.Interfaces;
using Converter2010.Presenter.UiTypeWrappers;

namespace Converter2010.Presenter
{
    /// <summary>
    /// Re-points a table rule (the IRule among the params) to another file, sheet, range and base
    /// cell. Each field rule of the table is mapped to a column of the new range, by its header or
    /// else by its sheet column; on apply the unmapped field rules, and the rules whose scripts or
    /// filters read them, are removed.
    /// </summary>
    [RequiresParam(typeof(IRule))]
    public class RangeSelectionPresenter : PresenterBase<IRangeSelectionView>
    {
        private readonly BindingList<RuleWrapper> _rules;
        private BindingList<Column> _columns = new BindingList<Column>();
        private List<RemovingRule> _removingRules = new List<RemovingRule>();
        private readonly string _oldSheetName;

        /// <summary>
        /// The workbook chosen as the new file, opened apart from the scheme's documents.
        /// </summary>
        private ExcelSrcDocument _newDocument;

        /// <summary>
        /// The new range as read from the new workbook; Empty while it cannot be read, with the
        /// reason in _newRangeError.
        /// </summary>
        private ExcelRangeAddress _newAddress = ExcelRangeAddress.Empty;
        private string _newRangeError = "";

        /// <summary>
        /// Set while the presenter itself fills the view, so the change events it causes are not
        /// taken for the user's.
        /// </summary>
        private bool _updating;

        internal RangeSelectionPresenter(IRangeSelectionView view, PresenterParam[] presenterParams)
            : base(view, presenterParams)
        {
            ExcelRangeAddress address = Source.ExcelRangeAddress;
            _oldSheetName = address.SheetName;

            _rules = new BindingList<RuleWrapper>(TableRule.Childs
                .Where(r => r.Source is ExcelFieldRuleDataSource)
                .Select(r => new RuleWrapper(r)).ToList());
            foreach (RuleWrapper rule in _rules)
                rule.PropertyChanged += RuleOnPropertyChanged;

            View.ChooseNewFileNameClicked += View_ChooseNewFileNameClicked;
            View.NewSheetNameChanged += View_NewRangeChanged;
            View.NewRangeNameChanged += View_NewRangeChanged;
            View.ApplyChangesEvent += View_ApplyChangesEvent;

            _updating = true;
            View.OldFileName = Source.Document.ID;
            View.OldSheetName = address.SheetName;
            View.OldRangeName = address.RangeName;
            View.OldBaseCell = address.BaseCellName;
            View.RuleListDataSource = _rules;
            View.NewFileName = Source.Document.ID;
            View.NewRangeName = address.RangeName;
            _updating = false;

            OpenNewDocument();
            View.NewBaseCell = address.BaseCellName;
        }

        private IRule TableRule
        {
            get { return Params.FindByType<IRule>(); }
        }

        private ExcelRuleDataSource Source
        {
            get { return (ExcelRuleDataSource)TableRule.Source; }
        }

        private void View_ChooseNewFileNameClicked(object sender, EventArgs e)
        {
            string fileName = View.ChooseExcelFile();
            if (string.IsNullOrEmpty(fileName))
                return;

            View.NewFileName = ExcelSrcDocument.GetUNCPath(fileName);
            OpenNewDocument();
        }

        /// <summary>
        /// Opens the new file and lists its sheets, the rule's own sheet first, so that the view
        /// (which selects the first sheet) stays on it when the file has it; then reads the range.
        /// </summary>
        private void OpenNewDocument()
        {
            string[] sheets;
            try
            {
                _newDocument = new ExcelSrcDocument();
                _newDocument.CreateDocument(View.NewFileName);
                sheets = _newDocument.GetAvailableSheetNames();
            }
            catch (Exception e)
            {
                View.ViewManager.ShowError(e.Message);
                sheets = new string[0];
            }

            _updating = true;
            View.NewSheetListDataSource = sheets.OrderBy(s => s != _oldSheetName).ToArray();
            _updating = false;
            LoadNewRange();
        }

        private void View_NewRangeChanged(object sender, EventArgs e)
        {
            if (!_updating)
                LoadNewRange();
        }

        /// <summary>
        /// Reads the columns of the new range (with the rule's header setting) and maps each field
        /// rule to the column with its header, or else to the column on its own sheet column.
        /// </summary>
        private void LoadNewRange()
        {
            _newAddress = ExcelRangeAddress.Empty;
            var columns = new List<Column>();
            try
            {
                var newSource = (ExcelRuleDataSource)_newDocument.CreateRuleDataSource(
                    View.NewFileName + "[" + View.NewSheetName + "]!" + View.NewRangeName);
                if (!newSource.IsTable())
                    throw new ConverterException("Диапазон должен быть таблицей.");
                newSource.FirstRecordIsHeader = Source.FirstRecordIsHeader;
                newSource.EOFCriteria = Source.EOFCriteria;
                columns = newSource.GetFieldDataSources().OfType<ExcelFieldRuleDataSource>()
                    .Select(f => new Column { ColumnIndex = f.ColumnIndex, ColumnAddress = f.ColumnName, ColumnHeader = f.Name })
                    .ToList();
                _newAddress = newSource.ExcelRangeAddress;
            }
            catch (Exception e)
            {
                _newRangeError = e.Message;
            }

            int oldOffset = Source.ExcelRangeAddress.GetAbsoluteColumnOffset();
            int newOffset = _newAddress == ExcelRangeAddress.Empty ? 0 : _newAddress.GetAbsoluteColumnOffset();
            var freeColumns = new List<Column>(columns);

            View.BeginUpdate();
            _updating = true;
            _columns = new BindingList<Column>(columns);
            View.NewFieldListDataSource = _columns;
            foreach (RuleWrapper rule in _rules)
            {
                int sheetColumn = oldOffset + ((ExcelFieldRuleDataSource)rule.Rule.Source).ColumnIndex;
                Column column = freeColumns.FirstOrDefault(c => c.ColumnHeader == rule.Header)
                                ?? freeColumns.FirstOrDefault(c => newOffset + c.ColumnIndex == sheetColumn);
                freeColumns.Remove(column);
                rule.NewAddress = column;
            }
            _updating = false;
            UpdateMapping();
            View.EndUpdate();
        }

        private void RuleOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "NewAddress" && !_updating)
                UpdateMapping();
        }

        /// <summary>
        /// Marks the columns in use and the rules that share a column, and lists the rules that
        /// would be removed.
        /// </summary>
        private void UpdateMapping()
        {
            foreach (Column column in _columns)
                column.IsMappedTo = _rules.Any(r => r.NewAddress == column);
            foreach (RuleWrapper rule in _rules)
                rule.IsDuplicatedByNewAddress = rule.NewAddress != null && _rules.Count(r => r.NewAddress == rule.NewAddress) > 1;

            IRule root = TableRule;
            while (root.Parent != null)
                root = root.Parent;
            List<IRule> allRules = AllRules(root).ToList();

            _removingRules = new List<RemovingRule>();
            foreach (RuleWrapper rule in _rules.Where(r => r.NewAddress == null))
                AddRemovingRule(rule.Rule, 0, DependencyReason.Unmapped, allRules);
            View.RemovingRuleListDataSource = _removingRules;
        }

        private static IEnumerable<IRule> AllRules(IRule parent)
        {
            return parent.Childs.SelectMany(r => new[] { r }.Concat(AllRules(r)));
        }

        /// <summary>
        /// Adds the rule and, under it, the rules whose script parameters or filter read it.
        /// </summary>
        private void AddRemovingRule(IRule rule, int parentId, DependencyReason reason, List<IRule> allRules)
        {
            if (_removingRules.Any(r => r.Rule == rule))
                return;

            var removingRule = new RemovingRule(_removingRules.Count + 1, parentId, rule, reason);
            _removingRules.Add(removingRule);
            foreach (IRule other in allRules)
            {
                var script = other.Source as ScriptRuleDataSource;
                var filter = other.FieldFilter as GuidFieldFilter;
                if (script != null && script.DependsOnRule(rule.Guid))
                    AddRemovingRule(other, removingRule.ID, DependencyReason.Script, allRules);
                else if (filter != null && filter.GetsValueFrom(rule.Guid))
                    AddRemovingRule(other, removingRule.ID, DependencyReason.FieldFilter, allRules);
            }
        }

        private void View_ApplyChangesEvent(object sender, CancelEventArgs e)
        {
            e.Cancel = !ApplyChanges();
        }

        private bool ApplyChanges()
        {
            if (_newAddress == ExcelRangeAddress.Empty)
            {
                View.ViewManager.ShowError("Новый диапазон не прочитан: " + _newRangeError);
                return false;
            }
            if (_rules.Any(r => r.IsDuplicatedByNewAddress))
            {
                View.ViewManager.ShowError("Несколько правил сопоставлены одной колонке нового диапазона.");
                return false;
            }
            if (_removingRules.Count > 0 && View.ViewManager.ShowDialog(
                    "Правила без колонки в новом диапазоне и зависящие от них будут удалены. Продолжить?",
                    "Подтверждение", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
            {
                return false;
            }

            // A range change keeps each field source on its sheet column (shifting its index by the
            // move of the range's first column), so every mapped rule first takes the source that
            // the change will bring onto its new column.
            int shift = _newAddress.GetAbsoluteColumnOffset() - Source.ExcelRangeAddress.GetAbsoluteColumnOffset();
            foreach (RuleWrapper rule in _rules.Where(r => r.NewAddress != null))
                TakeFieldSource(rule.Rule, rule.NewAddress.ColumnIndex + shift);

            foreach (RemovingRule removingRule in _removingRules)
                removingRule.Rule.Parent.RemoveChildRule(removingRule.Rule);

            ExcelRuleDataSource source = Source;
            if (View.NewFileName != source.Document.ID)
                source.ChangeDocument(SrcDocumentManager.CreateDocument(SrcDocumentType.Excel, View.NewFileName));
            // The sheet is set first, so the range change reads the old range's width from a sheet
            // that the new file has.
            source.ReplaceSheetUnsafe(_newAddress.SheetName);
            source.UpdateExcelRange(new ExcelRangeAddress(_newAddress.SheetName, _newAddress.TopLeftCellName,
                _newAddress.BottomRightCellName, View.NewBaseCell, _newAddress.RangeMode));

            if (source.FirstRecordIsHeader)
            {
                foreach (RuleWrapper rule in _rules.Where(r => r.NewAddress != null))
                    rule.UpdateHeader();
            }
            return true;
        }

        /// <summary>
        /// Gives the field rule the table's field source with the column index, taking it from the
        /// rule that holds it or, when none does, making it.
        /// </summary>
        private void TakeFieldSource(IRule rule, int columnIndex)
        {
            IRule holder = TableRule.Childs.FirstOrDefault(r =>
                               r.Source is ExcelFieldRuleDataSource && ((ExcelFieldRuleDataSource)r.Source).ColumnIndex == columnIndex)
                           ?? new Rule(TableRule, new ExcelFieldRuleDataSource(Source, columnIndex), false);
            if (holder != rule)
                Rule.SwapFieldDataSources((Rule)rule, (Rule)holder);
        }
    }
}
