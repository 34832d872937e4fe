/*
 * Holds a copy operation's target and selected cell ranges, both starting empty and exposed as
 * mutable lists, plus an error type.
 */
using System.Collections.Generic;
namespace DevExpress.XtraSpreadsheet.Model {
	public class CopyTargetRangesInfo {
		readonly List<CellRange> targetRanges;
		readonly List<CellRange> selectedRanges;
		public CopyTargetRangesInfo() {
			this.targetRanges = new List<CellRange>();
			this.selectedRanges = new List<CellRange>();
		}
		public List<CellRange> TargetRanges { get { return targetRanges; } }
		public List<CellRange> SelectedRanges { get { return selectedRanges; } }
		public ModelErrorType ErrorType { get; set; }
	}
}
