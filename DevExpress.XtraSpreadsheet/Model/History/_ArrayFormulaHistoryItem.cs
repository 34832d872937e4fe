/*
 * Records undoable changes to a worksheet's array formula ranges: adding one, removing one by
 * index, and clearing all. RedoCore applies each change and UndoCore reverts it, so RedoCore must
 * run first. The remove and clear items keep the removed ranges so that undo can restore them.
 */
using System.Collections.Generic;
namespace DevExpress.XtraSpreadsheet.Model.History {
	#region ArrayFormulaAddHistoryItem
	public class ArrayFormulaAddHistoryItem : SpreadsheetHistoryItem {
		readonly CellRange arrayFormulaRange;
		readonly ArrayFormulaRangesCollection arrayFormulas;
		public ArrayFormulaAddHistoryItem(CellRange arrayFormulaRange, Worksheet sheet)
			: base(sheet) {
			this.arrayFormulaRange = arrayFormulaRange;
			this.arrayFormulas = sheet.ArrayFormulaRanges;
		}
		/// <summary>
		/// Removes the last entry. That is the range RedoCore appended only if no other range was
		/// added after it.
		/// </summary>
		protected override void UndoCore() {
			arrayFormulas.RemoveAt(arrayFormulas.Count - 1);
		}
		protected override void RedoCore() {
			arrayFormulas.Add(arrayFormulaRange);
		}
	}
	#endregion
	#region ArrayFormulaRemoveAtHistoryItem
	public class ArrayFormulaRemoveAtHistoryItem : SpreadsheetHistoryItem {
		readonly int index;
		readonly ArrayFormulaRangesCollection arrayFormulas;
		CellRange arrayFormulaRange;
		public ArrayFormulaRemoveAtHistoryItem(Worksheet sheet, int index)
			: base(sheet.Workbook.ActiveSheet) {
			this.index = index;
			this.arrayFormulas = sheet.ArrayFormulaRanges; ;
		}
		protected override void UndoCore() {
			arrayFormulas.Insert(index, arrayFormulaRange);
		}
		protected override void RedoCore() {
			// The range is read before removal so UndoCore can reinsert it at the same index. It
			// stays null until RedoCore runs.
			this.arrayFormulaRange = arrayFormulas[index];
			arrayFormulas.RemoveAt(index);
		}
	}
	#endregion
	#region ArrayFormulaClearHistoryItem
	public class ArrayFormulaClearHistoryItem : SpreadsheetHistoryItem {
		readonly List<CellRange> arrayFormulaList;
		readonly ArrayFormulaRangesCollection arrayFormulas;
		public ArrayFormulaClearHistoryItem(ArrayFormulaRangesCollection arrayFormulas, Worksheet sheet)
			: base(sheet) {
			this.arrayFormulas = arrayFormulas;
			// The snapshot is taken at construction, before RedoCore clears the collection.
			this.arrayFormulaList = new List<CellRange>();
			this.arrayFormulaList.AddRange(arrayFormulas.InnerList);
		}
		protected override void UndoCore() {
			// Appends straight to the inner list, after any ranges already there at undo time.
			arrayFormulas.InnerList.AddRange(arrayFormulaList);
		}
		protected override void RedoCore() {
			arrayFormulas.Clear();
		}
	}
	#endregion
}
