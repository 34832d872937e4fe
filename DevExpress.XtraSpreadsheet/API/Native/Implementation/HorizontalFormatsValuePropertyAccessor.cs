/*
 * Applies a horizontal-border property (the edges between rows) across a cell range inside one
 * history transaction. Subclasses supply four modifiers by row position: one for the first row,
 * one for the last row, and two for inner rows, which need both edges. SetValueCore first formats
 * whole rows or columns when the range is a row or column interval. It then splits the range into
 * first, last and inner row sub-ranges and applies the matching modifiers cell by cell. A range
 * only one row high has no border between rows, and the method returns false for it.
 */
using System;
using System.Collections.Generic;
using DevExpress.Utils;
using DevExpress.Office.History;
using DevExpress.XtraSpreadsheet.API.Native;
using DevExpress.XtraSpreadsheet.Model;
using DevExpress.XtraSpreadsheet.Model.History;
namespace DevExpress.XtraSpreadsheet.API.Native.Implementation {
	#region HorizontalFormatsValuePropertyAccessor<T>
	public abstract class HorizontalFormatsValuePropertyAccessor<T> : RangeFormatsValuePropertyAccessor<T> {
		protected abstract FormatBasePropertyModifierBase CreateFirstRowModifier(T value);
		protected abstract FormatBasePropertyModifierBase CreateInnerRowsModifier1(T value);
		protected abstract FormatBasePropertyModifierBase CreateInnerRowsModifier2(T value);
		protected abstract FormatBasePropertyModifierBase CreateLastRowModifier(T value);
		protected HorizontalFormatsValuePropertyAccessor(CellRange range)
			: base(range) {
		}
		/// <summary>
		/// Returns false for an empty range or a range one row high, and true once the borders are
		/// applied. All changes, including the row or column formats of an interval, are made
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
					SetValueToRowColumnInterval(value, intervalRange);
					intervalRangePresented = true;
				}
				CellRange firstRowCellRange = null;
				CellRange lastRowCellRange = null;
				CellRange innerRowCellRange = null;
				// Example: Height 5 gives first row 0, last row 4 and inner rows 1 to 3. Height 2
				// gives only a first and a last row, and the inner range stays null. Height 1
				// returns false.
				if (Range.Height >= 3) {
					firstRowCellRange = Range.GetSubRowRange(0, 0);
					lastRowCellRange = Range.GetSubRowRange(Range.Height - 1, Range.Height - 1);
					innerRowCellRange = Range.GetSubRowRange(1, Range.Height - 2);
				}
				else if (Range.Height == 2) {
					firstRowCellRange = Range.GetSubRowRange(0, 0);
					lastRowCellRange = Range.GetSubRowRange(1, 1);
				}
				else
					return false;
				// Each modifier is built once and reused for every cell of its sub-range.
				FormatBasePropertyModifierBase firstRowModifier = CreateFirstRowModifier(value);
				FormatBasePropertyModifierBase innerRowModifier1 = CreateInnerRowsModifier1(value);
				FormatBasePropertyModifierBase innerRowModifier2 = CreateInnerRowsModifier2(value);
				FormatBasePropertyModifierBase lastRowModifier = CreateLastRowModifier(value);
				if (firstRowCellRange != null) {
					// For an interval, only existing cells are enumerated, so no cell is created
					// at every position of the whole rows or columns. Positions without a cell
					// keep only the row or column format written above.
					if (intervalRangePresented) {
						foreach (ICellBase cell in firstRowCellRange.GetExistingCellsEnumerable()) {
							ICell iCell = cell as ICell;
							if (iCell != null)
								firstRowModifier.ModifyFormat(iCell);
						}
					}
					else
						foreach (ICell cell in firstRowCellRange)
							firstRowModifier.ModifyFormat(cell);
				}
				if (lastRowCellRange != null) {
					if (intervalRangePresented) {
						foreach (ICellBase cell in lastRowCellRange.GetExistingCellsEnumerable()) {
							ICell iCell = cell as ICell;
							if (iCell != null)
								lastRowModifier.ModifyFormat(iCell);
						}
					}
					else
						foreach (ICell cell in lastRowCellRange)
							lastRowModifier.ModifyFormat(cell);
				}
				// Inner cells take two modifiers, one for the top edge and one for the bottom
				// edge. BeginUpdate and EndUpdate bracket both changes as one update, and the
				// finally block ensures EndUpdate runs even if a modifier throws.
				if (innerRowCellRange != null) {
					if (intervalRangePresented) {
						foreach (ICellBase cell in innerRowCellRange.GetExistingCellsEnumerable()) {
							ICell iCell = cell as ICell;
							if (iCell != null)
								try {
									iCell.BeginUpdate();
									if (innerRowModifier1 != null)
										innerRowModifier1.ModifyFormat(iCell);
									if (innerRowModifier2 != null)
										innerRowModifier2.ModifyFormat(iCell);
								}
								finally {
									iCell.EndUpdate();
								}
						}
					}
					else
						foreach (ICell cell in innerRowCellRange) {
							try {
								cell.BeginUpdate();
								if (innerRowModifier1 != null)
									innerRowModifier1.ModifyFormat(cell);
								if (innerRowModifier2 != null)
									innerRowModifier2.ModifyFormat(cell);
							}
							finally {
								cell.EndUpdate();
							}
						}
				}
			}
			return true;
		}
		void SetValueToRowColumnInterval(T value, CellIntervalRange intervalRange) {
			if (intervalRange.IsColumnInterval)
				SetValueCoreToColumnInterval(value, intervalRange);
			else
				SetValueCoreToRowInterval(value, intervalRange);
		}
		/// <summary>
		/// Every column in the interval gets both inner-row modifiers, top and bottom, on its
		/// column format. GetColumnRangesEnsureExist supplies Column objects covering the first
		/// through the last index and creates them when needed.
		/// </summary>
		void SetValueCoreToColumnInterval(T value, CellIntervalRange intervalRange) {
			int firstColumnIndexFromRange = intervalRange.TopLeft.Column;
			int lastColumnIndexFromRange = intervalRange.BottomRight.Column;
			FormatBasePropertyModifierBase columnMaxModifier = CreateInnerRowsModifier1(value);
			FormatBasePropertyModifierBase columnMinModifier = CreateInnerRowsModifier2(value);
			IList<Column> columns = ModelWorksheet.Columns.GetColumnRangesEnsureExist(firstColumnIndexFromRange, lastColumnIndexFromRange);
			foreach (Column column in columns) {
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
		/// <summary>
		/// Example: rows 3 to 6 give row 3 the first-row modifier and row 6 the last-row modifier,
		/// and rows 4 and 5 get both inner modifiers. Rows 3 to 4 get only the first and last
		/// modifiers. A single row gets nothing, although the four modifiers have already been
		/// built.
		/// </summary>
		void SetValueCoreToRowInterval(T value, CellIntervalRange intervalRange) {
			int firstRowIndexFromRange = intervalRange.TopLeft.Row;
			int lastRowIndexFromRange = intervalRange.BottomRight.Row;
			bool moreThanTwoRows = lastRowIndexFromRange - firstRowIndexFromRange >= 2;
			bool twoRows = lastRowIndexFromRange - firstRowIndexFromRange == 1;
			bool oneRow = lastRowIndexFromRange - firstRowIndexFromRange == 0;
			FormatBasePropertyModifierBase firstRowModifier = CreateFirstRowModifier(value);
			FormatBasePropertyModifierBase lastRowModifier = CreateLastRowModifier(value);
			FormatBasePropertyModifierBase rowMaxModifier = CreateInnerRowsModifier1(value);
			FormatBasePropertyModifierBase rowMinModifier = CreateInnerRowsModifier2(value);
			if (oneRow)
				return;
			if (twoRows) {
				Row row0 = ModelWorksheet.Rows[firstRowIndexFromRange];
				Row row1 = ModelWorksheet.Rows[lastRowIndexFromRange];
				firstRowModifier.ModifyFormat(row0);
				lastRowModifier.ModifyFormat(row1);
				return;
			}
			if (moreThanTwoRows) {
				Row row0 = ModelWorksheet.Rows[firstRowIndexFromRange];
				Row row1 = ModelWorksheet.Rows[lastRowIndexFromRange];
				firstRowModifier.ModifyFormat(row0);
				lastRowModifier.ModifyFormat(row1);
				for (int i = firstRowIndexFromRange + 1; i <= lastRowIndexFromRange - 1; i++) {
					Row row = ModelWorksheet.Rows[i];
					row.BeginUpdate();
					try {
						rowMaxModifier.ModifyFormat(row);
						rowMinModifier.ModifyFormat(row);
					}
					finally {
						row.EndUpdate();
					}
				}
			}
		}
		/// <summary>
		/// These base-class hooks throw InvalidOperationException, because SetValueCore here
		/// reaches cells, rows and columns without them.
		/// </summary>
		protected internal override IEnumerable<ICellBase> GetRangeExistingCellForModifyEnumerator() { throw new InvalidOperationException(); }
		protected override IList<Row> GetAffectedRows(int first, int last) { throw new InvalidOperationException(); }
		protected override IList<Column> GetAffectedColumns(int first, int last) { throw new InvalidOperationException(); }
	}
	#endregion
}
