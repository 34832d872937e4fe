/*
 * Adds to the formula conditional-formatting commands a suggested value taken from the selection:
 * the midpoint of the floored smallest and ceilinged largest numeric cell values, rounded to two
 * decimals and formatted in the workbook culture. Non-numeric and empty cells are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Utils.Commands;
using DevExpress.XtraSpreadsheet.Commands;
using DevExpress.XtraSpreadsheet.Commands.Internal;
using DevExpress.XtraSpreadsheet.Model;
using DevExpress.XtraSpreadsheet.Utils;
using DevExpress.XtraSpreadsheet.Model.History;
using DevExpress.XtraSpreadsheet.Forms;
namespace DevExpress.XtraSpreadsheet.Commands {
	public abstract class ApplyConditionalFormattingHighlightCellsRuleCommandBase<TCommand, TViewModel, TComparer> : ApplyFormulaConditionalFormattingCommand<TCommand, TViewModel, TComparer>
	where TCommand : ConditionalFormattingCreationCommand
		where TViewModel : ConditionalFormattingViewModelBase
		where TComparer : ConditionalFormattingComparerBase {
		protected ApplyConditionalFormattingHighlightCellsRuleCommandBase(ISpreadsheetControl control) 
			: base(control) {
		}
		protected struct MinMaxValue {
			public double Min { get; set; }
			public double Max { get; set; }
		}
		protected MinMaxValue CalculateMinMaxValue() {
			IList<CellRange> ranges = ActiveSheet.Selection.SelectedRanges;
			// The start values are sentinels; if no numeric cell updates them, GetAverageValue
			// returns 0.
			double minValue = double.MaxValue, maxValue = double.MinValue;
			for (int i = 0; i < ranges.Count; i++) {
				foreach (VariantValue value in new Enumerable<VariantValue>(ranges[i].GetExistingValuesEnumerator())) {
					if (!value.IsNumeric)
						continue;
					// Example: numeric cells 2.3 and 7.6 give Min 2 and Max 8, so the average is
					// (2 + 8) / 2 = 5.
					minValue = Math.Min(minValue, Math.Floor(value.NumericValue));
					maxValue = Math.Max(maxValue, Math.Ceiling(value.NumericValue));
				}
			}
			return new MinMaxValue() { Min = minValue, Max = maxValue };
		}
		protected string GetAverageValueText() {
			return GetAverageValue().ToString(DocumentModel.DataContext.Culture);
		}
		protected double GetAverageValue() {
			MinMaxValue minMaxValue = CalculateMinMaxValue();
			if (minMaxValue.Max == double.MinValue || minMaxValue.Min == double.MaxValue)
				return 0;
			// Example: Min 1 and Max 4 give 2.5; Math.Round keeps at most two decimals.
			return Math.Round((minMaxValue.Min + minMaxValue.Max) / 2, 2);
		}
	}
}
