/*
 * Applies a vertical-border property (the edges between columns) across a cell range inside one
 * history transaction. Subclasses supply four modifiers by column position: one for the first
 * column, one for the last column, and two for inner columns, which need both edges. SetValueCore
 * first formats whole rows or columns when the range is a row or column interval. It then splits
 * the range into first, last and inner column sub-ranges and applies the matching modifiers cell
 * by cell. A range only one column wide has no border between columns, and the method returns
 * false for it.
 */
using System;
using System.Collections.Generic;
using DevExpress.Utils;
using DevExpress.Office.History;
using DevExpress.XtraSpreadsheet.API.Native;
using DevExpress.XtraSpreadsheet.Model;
using DevExpress.XtraSpreadsheet.Model.History;
namespace DevExpress.XtraSpreadsheet.API.Native.Implementation {
	#region VerticalFormatsValuePropertyAccessor<T>
	public abstract class VerticalFormatsValuePropertyAccessor<T> : RangeFormatsValuePropertyAccessor<T> {
		protected abstract FormatBasePropertyModifierBase CreateFirstColumnModifier(T value);
		protected abstract FormatBasePropertyModifierBase CreateInnerColumnsModifier1(T value);
		protected abstract FormatBasePropertyModifierBase CreateInnerColumnsModifier2(T value);
		protected abstract FormatBasePropertyModifierBase CreateLastColumnModifier(T value);
		protected VerticalFormatsValuePropertyAccessor(CellRange range)
			: base(range) {
		}
		/// <summary>
		/// Returns false for an empty range or a range one column wide, and true once the borders
		/// are applied. All changes, including the row or column formats of an interval, are made
		/// inside one HistoryTransaction on the workbook history.
		/// </summary>
		protected internal override bool SetValueCore(T value) {
			if (Range.CellCount == 0)
				return false;
			// Range.Worksheet must be a model Worksheet, because the result of this cast is used
			// without a null check on the next line.
			Worksheet worksheet = Range.Worksheet as Worksheet;
			using (HistoryTransaction transaction = new HistoryTransaction(worksheet.Workbook.History)) {
				bool intervalRangePresented = false;
				// For a whole-row or whole-column interval, the row or column formats are written
				// first. The flag then limits the cell loops below to cells that already exist.
				CellIntervalRange intervalRange = Range as CellIntervalRange;
				if (intervalRange != null) {
					SetValueCoreToRowColumnInterval(value, intervalRange);
					intervalRangePresented = true;
				}
				CellRange firstColumnCellRange = null;
				CellRange lastColumnCellRange = null;
				CellRange innerColumnCellRange = null;
				// Example: Width 4 gives first column 0, last column 3 and inner columns 1 to 2.
				// Width 2 gives only a first and a last column, and the inner range stays null.
				// Width 1 returns false.
				if (Range.Width >= 3) {
					firstColumnCellRange = Range.GetSubColumnRange(0, 0);
					lastColumnCellRange = Range.GetSubColumnRange(Range.Width - 1, Range.Width - 1);
					innerColumnCellRange = Range.GetSubColumnRange(1, Range.Width - 2);
				}
				else if (Range.Width == 2) {
					firstColumnCellRange = Range.GetSubColumnRange(0, 0);
					lastColumnCellRange = Range.GetSubColumnRange(1, 1);
				}
				else
					return false;
				FormatBasePropertyModifierBase firstColumnModifier = CreateFirstColumnModifier(value);
				FormatBasePropertyModifierBase innerColumnModifier1 = CreateInnerColumnsModifier1(value);
				FormatBasePropertyModifierBase innerColumnModifier2 = CreateInnerColumnsModifier2(value);
				FormatBasePropertyModifierBase lastColumnModifier = CreateLastColumnModifier(value);
				if (firstColumnCellRange != null) {
					// For an interval, only existing cells are enumerated, so no cell is created
					// at every position of the whole rows or columns. Positions without a cell
					// keep only the row or column format written above.
					if (intervalRangePresented) {
						foreach (ICellBase cell in firstColumnCellRange.GetExistingCellsEnumerable()) {
							ICell iCell = cell as ICell;
							if (iCell != null)
								firstColumnModifier.ModifyFormat(iCell);
						}
					}
					else
						foreach (ICell cell in firstColumnCellRange)
							firstColumnModifier.ModifyFormat(cell);
				}
				if (lastColumnCellRange != null) {
					if (intervalRangePresented) {
						foreach (ICellBase cell in lastColumnCellRange.GetExistingCellsEnumerable()) {
							ICell iCell = cell as ICell;
							if (iCell != null)
								lastColumnModifier.ModifyFormat(iCell);
						}
					}
					else
						foreach (ICell cell in lastColumnCellRange)
							lastColumnModifier.ModifyFormat(cell);
				}
				// Inner cells take two modifiers, one for the left edge and one for the right
				// edge. BeginUpdate and EndUpdate bracket both changes as one update, and the
				// finally block ensures EndUpdate runs even if a modifier throws.
				if (innerColumnCellRange != null) {
					if (intervalRangePresented) {
						foreach (ICellBase cell in innerColumnCellRange.GetExistingCellsEnumerable()) {
							ICell iCell = cell as ICell;
							if (iCell != null)
								try {
									iCell.BeginUpdate();
									if (innerColumnModifier1 != null)
										innerColumnModifier1.ModifyFormat(iCell);
									if (innerColumnModifier2 != null)
										innerColumnModifier2.ModifyFormat(iCell);
								}
								finally {
									iCell.EndUpdate();
								}
						}
					}
					else
						foreach (ICell cell in innerColumnCellRange) {
							try {
								cell.BeginUpdate();
								if (innerColumnModifier1 != null)
									innerColumnModifier1.ModifyFormat(cell);
								if (innerColumnModifier2 != null)
									innerColumnModifier2.ModifyFormat(cell);
							}
							finally {
								cell.EndUpdate();
							}
						}
				}
			}
			return true;
		}
		void SetValueCoreToRowColumnInterval(T value, CellIntervalRange intervalRange) {
			if (intervalRange.IsColumnInterval)
				SetValueCoreToColumnInterval(value, intervalRange);
			else
				SetValueCoreToRowInterval(value, intervalRange);
		}
		/// <summary>
		/// Example: columns 2 to 5 give column 2 the first-column modifier and column 5 the
		/// last-column modifier, and columns 3 and 4 get both inner modifiers. Columns 2 to 3 get
		/// only the first and last modifiers. A single column gets nothing.
		/// </summary>
		void SetValueCoreToColumnInterval(T value, CellIntervalRange intervalRange) {
			int firstColumnIndexFromRange = intervalRange.TopLeft.Column;
			int lastColumnIndexFromRange = intervalRange.BottomRight.Column;
			bool moreThanTwoColumns = lastColumnIndexFromRange - firstColumnIndexFromRange >= 2;
			bool twoColumns = lastColumnIndexFromRange - firstColumnIndexFromRange == 1;
			bool oneColumn = lastColumnIndexFromRange - firstColumnIndexFromRange == 0;
			FormatBasePropertyModifierBase firstColumnModifier = CreateFirstColumnModifier(value);
			FormatBasePropertyModifierBase lastColumnModifier = CreateLastColumnModifier(value);
			FormatBasePropertyModifierBase columnMaxModifier = CreateInnerColumnsModifier1(value);
			FormatBasePropertyModifierBase columnMinModifier = CreateInnerColumnsModifier2(value);
			if (oneColumn)
				return;
			if (twoColumns) {
				// The first and last columns are fetched one index at a time with
				// GetIsolatedColumn, while the middle span comes from GetColumnRangesEnsureExist.
				Column column0 = ModelWorksheet.Columns.GetIsolatedColumn(firstColumnIndexFromRange);
				Column column1 = ModelWorksheet.Columns.GetIsolatedColumn(lastColumnIndexFromRange);
				firstColumnModifier.ModifyFormat(column0);
				lastColumnModifier.ModifyFormat(column1);
				return;
			}
			if (moreThanTwoColumns) {
				Column column0 = ModelWorksheet.Columns.GetIsolatedColumn(firstColumnIndexFromRange);
				Column column1 = ModelWorksheet.Columns.GetIsolatedColumn(lastColumnIndexFromRange);
				IList<Column> middleColumns = ModelWorksheet.Columns.GetColumnRangesEnsureExist(firstColumnIndexFromRange + 1, lastColumnIndexFromRange - 1);
				firstColumnModifier.ModifyFormat(column0);
				lastColumnModifier.ModifyFormat(column1);
				foreach (Column column in middleColumns) {
					column.BeginUpdate();
					try {
						columnMaxModifier.ModifyFormat(column);
						columnMinModifier.ModifyFormat(column);
					}
					finally {
						column.EndUpdate();
					}
				}
			}
		}
		/// <summary>
		/// Every row in the interval gets both inner-column modifiers, left and right, on its row
		/// format. ApplyStyle is set to true on each row inside the same BeginUpdate and EndUpdate
		/// bracket.
		/// </summary>
		void SetValueCoreToRowInterval(T value, CellIntervalRange intervalRange) {
			int firstRowIndexFromRange = intervalRange.TopLeft.Row;
			int lastRowIndexFromRange = intervalRange.BottomRight.Row;
			FormatBasePropertyModifierBase rowMaxModifier = CreateInnerColumnsModifier1(value);
			FormatBasePropertyModifierBase rowMinModifier = CreateInnerColumnsModifier2(value);
			for (int rowIndex = firstRowIndexFromRange; rowIndex <= lastRowIndexFromRange; rowIndex++) {
				Row row = ModelWorksheet.Rows[rowIndex];
				row.BeginUpdate();
				try {
					rowMaxModifier.ModifyFormat(row);
					rowMinModifier.ModifyFormat(row);
					row.ApplyStyle = true;
				}
				finally {
					row.EndUpdate();
				}
			}
		}
		/// <summary>
		/// These base-class hooks throw InvalidOperationException, because SetValueCore here
		/// reaches cells, rows and columns without them.
		/// </summary>
		protected internal override IEnumerable<ICellBase> GetRangeExistingCellForModifyEnumerator() { throw new InvalidOperationException(); }
		protected override IList<Column> GetAffectedColumns(int firstColumnIndex, int lastColumnIndex) { throw new InvalidOperationException(); }
		protected override IList<Row> GetAffectedRows(int first, int last) { throw new InvalidOperationException(); }
	}
	#endregion
}
