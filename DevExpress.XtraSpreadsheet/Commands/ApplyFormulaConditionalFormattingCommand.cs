/*
 * Base for commands that put a formula-based conditional format on the active sheet's selection.
 * ForceExecute gathers the selected ranges into one CellUnion. With forms allowed, it builds a
 * view model and shows the subclass form, and ApplyChanges later turns that view model into a
 * change. Without forms, it stores a view info in the UI state and runs the creation command at
 * once. Subclasses supply the comparer, the creation command, the view model and the form.
 */
using System;
using System.Collections.Generic;
using DevExpress.Utils.Commands;
using DevExpress.XtraSpreadsheet.Commands;
using DevExpress.XtraSpreadsheet.Commands.Internal;
using DevExpress.XtraSpreadsheet.Model;
using DevExpress.XtraSpreadsheet.Utils;
using DevExpress.XtraSpreadsheet.Model.History;
using DevExpress.XtraSpreadsheet.Forms;
namespace DevExpress.XtraSpreadsheet.Commands {
	public abstract class ApplyFormulaConditionalFormattingCommand<TCommand, TViewModel, TComparer> : SpreadsheetCommand, IConditionalFormattingCommand 
		where TCommand : ConditionalFormattingCreationCommand 
		where TViewModel : ConditionalFormattingViewModelBase
		where TComparer : ConditionalFormattingComparerBase 
	{
		protected const int DefaultRank = 10;
		protected ApplyFormulaConditionalFormattingCommand(ISpreadsheetControl control)
			: base(control) {
		}
		#region ForceExecute		
		public override void ForceExecute(ICommandUIState state) {
			// NotifyEndCommandExecution sits in the finally block, so begin and end stay paired
			// even on the early return below.
			this.CheckExecutedAtUIThread();
			this.NotifyBeginCommandExecution(state);
			try {
				IValueBasedCommandUIState<IFormulaConditionalFormattingViewInfo> valueState = state as IValueBasedCommandUIState<IFormulaConditionalFormattingViewInfo>;
				if (valueState == null)
					return;
				DefaultValueBasedCommandUIState<IFormulaConditionalFormattingViewInfo> defaultState = state as DefaultValueBasedCommandUIState<IFormulaConditionalFormattingViewInfo>;
				List<CellRangeBase> ranges = new List<CellRangeBase>();
				// The selected ranges are copied into a list so that they can form one CellUnion.
				foreach (CellRangeBase item in ActiveSheet.Selection.SelectedRanges)
					ranges.Add(item);
				if (InnerControl.AllowShowingForms)
					ShowForm(CreateViewModel(new CellUnion(ranges)));
				else {
					FormulaConditionalFormattingViewInfo cf = new FormulaConditionalFormattingViewInfo(ActiveSheet);
					cf.CellRange = new CellUnion(ranges);
					defaultState.Value = cf;
					TCommand command = CreateCreationCommand(cf);
					command.Execute();
				}
			} finally {
				this.NotifyEndCommandExecution(state);
			}
		}
		#endregion
		#region UpdateUIState
		protected override void UpdateUIStateCore(ICommandUIState state) {
			// Disabled while a drawing is selected or the in-place cell editor is open; sheet
			// protection can also disable it.
			ApplyCommandRestrictionOnEditableControl(state, DocumentCapability.Default, !ActiveSheet.Selection.IsDrawingSelected && !InnerControl.IsInplaceEditorActive);
			ApplyActiveSheetProtection(state);
			state.Visible = true;
			state.Checked = false;
		}
		#endregion
		public override ICommandUIState CreateDefaultCommandUIState() {
			return new DefaultValueBasedCommandUIState<IFormulaConditionalFormattingViewInfo>();
		}
		public bool ApplyChanges(ConditionalFormattingViewModelBase viewModel) {
			// The cast throws if the view model is not this command's TViewModel.
			return ApplyChangesCore((TViewModel)viewModel);
		}
		bool ApplyChangesCore(TViewModel viewModel) {
			FormulaConditionalFormattingViewInfo createInfo = new FormulaConditionalFormattingViewInfo(ActiveSheet);
			createInfo.CellRange = viewModel.Range;
			TCommand command = CreateCreationCommand(createInfo);
			TComparer comparer = GetConditionalFormattingComparer();
			// The comparer is attached before the parameters are applied, so overrides of
			// ApplyViewModelParameters can fill it.
			command.ViewInfo.Comparer = comparer;
			ApplyViewModelParameters(command, viewModel, comparer);
			// Nothing changes and false is returned when Validate rejects the collected
			// parameters.
			if (command.Validate()) {
				command.PerformChanges();
				return true;
			}
			return false;
		}
		protected abstract TComparer GetConditionalFormattingComparer();
		protected abstract TCommand CreateCreationCommand(FormulaConditionalFormattingViewInfo formulaCF);
		protected internal virtual void ApplyViewModelParameters(TCommand command, TViewModel viewModel, TComparer comparer) {
			// The base copies only the style; overrides add their rule-specific values.
			command.ViewInfo.Style = viewModel.Style;
		}
		protected abstract void ShowForm(TViewModel viewModel);
		protected abstract TViewModel CreateViewModel(CellRangeBase range);
	}
}
