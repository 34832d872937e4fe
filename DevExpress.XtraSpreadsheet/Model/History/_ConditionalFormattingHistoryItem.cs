/*
 * Records undoable changes to a worksheet's conditional formatting collection: adding one,
 * removing one at an index, and clearing all. Every change is announced first through the
 * workbook's InternalAPI (before add, before remove at an index, or collection clear) and then
 * followed by Workbook.IncrementContentVersion. So each undo or redo both notifies and bumps the
 * content version. The remove and clear items keep what they removed so UndoCore can restore it.
 */
using System;
using System.Collections.Generic;
namespace DevExpress.XtraSpreadsheet.Model.History {
	#region ConditionalFormattingAddHistoryItem
	public class ConditionalFormattingAddHistoryItem : SpreadsheetHistoryItem {
		readonly ConditionalFormatting conditionalFormatting;
		readonly ConditionalFormattingCollection conditionalFormattings;
		public ConditionalFormattingAddHistoryItem(ConditionalFormatting conditionalFormatting, Worksheet sheet)
			: base(sheet) {
			this.conditionalFormatting = conditionalFormatting;
			this.conditionalFormattings = sheet.ConditionalFormattings;
		}
		protected override void UndoCore() {
			// The position is looked up at undo time, so the formatting is found even if it has
			// moved since it was added.
			int indexToRemove = conditionalFormattings.IndexOf(conditionalFormatting);
			// The notification goes out while the formatting is still at indexToRemove.
			conditionalFormatting.Sheet.Workbook.InternalAPI.OnConditionalFormattingBeforeRemoveAt(conditionalFormatting.Sheet, indexToRemove);
			conditionalFormattings.RemoveAt(indexToRemove);
			Workbook.IncrementContentVersion();
		}
		protected override void RedoCore() {
			conditionalFormatting.Sheet.Workbook.InternalAPI.OnConditionalFormattingBeforeAdd(conditionalFormatting.Sheet, conditionalFormatting);
			conditionalFormattings.Add(conditionalFormatting);
			Workbook.IncrementContentVersion();
		}
	}
	#endregion
	#region ConditionalFormattingRemoveAtHistoryItem
	public class ConditionalFormattingRemoveAtHistoryItem : SpreadsheetHistoryItem {
		readonly int index;
		readonly Worksheet sheet;
		/// <summary>
		/// Set by RedoCore and null until then, so UndoCore has something to insert only after a
		/// redo.
		/// </summary>
		ConditionalFormatting conditionalFormatting;
		public ConditionalFormattingRemoveAtHistoryItem(int index, Worksheet sheet)
			: base(sheet.Workbook.ActiveSheet) {
			this.index = index;
			this.sheet = sheet;
		}
		protected override void UndoCore() {
			sheet.Workbook.InternalAPI.OnConditionalFormattingBeforeAdd(sheet, conditionalFormatting);
			sheet.ConditionalFormattings.Insert(index, conditionalFormatting);
			Workbook.IncrementContentVersion();
		}
		protected override void RedoCore() {
			// The listener is notified before the item is read and removed, so it still sees the
			// item at index.
			sheet.Workbook.InternalAPI.OnConditionalFormattingBeforeRemoveAt(sheet, index);
			this.conditionalFormatting = sheet.ConditionalFormattings[index];
			sheet.ConditionalFormattings.RemoveAt(index);
			Workbook.IncrementContentVersion();
		}
	}
	#endregion
	#region ConditionalFormattingClearHistoryItem
	public class ConditionalFormattingClearHistoryItem : SpreadsheetHistoryItem {
		readonly List<ConditionalFormatting> conditionalFormattingList;
		readonly ConditionalFormattingCollection conditionalFormattings;
		public ConditionalFormattingClearHistoryItem(ConditionalFormattingCollection conditionalFormattings, Worksheet sheet)
			: base(sheet) {
			this.conditionalFormattings = conditionalFormattings;
			this.conditionalFormattingList = new List<ConditionalFormatting>();
			// The copy is made at construction, before RedoCore clears the collection.
			this.conditionalFormattingList.AddRange(conditionalFormattings);
		}
		protected override void UndoCore() {
			// Re-adds the formattings in their original order, appending after any already
			// present. Each gets its own before-add notification, and the version is bumped once
			// after the loop.
			foreach (ConditionalFormatting conditionalFormatting in conditionalFormattingList) {
				Workbook.InternalAPI.OnConditionalFormattingBeforeAdd(this.Worksheet, conditionalFormatting);
				conditionalFormattings.Add(conditionalFormatting);
			}
			Workbook.IncrementContentVersion();
		}
		protected override void RedoCore() {
			Workbook.InternalAPI.OnConditionalFormattingCollectionClear(this.Worksheet);
			conditionalFormattings.Clear();
			Workbook.IncrementContentVersion();
		}
	}
	#endregion
}
