/*
 * Two undo/redo history items for conditional formatting. One swaps the comparer through integers
 * given to SetComparerCore, the other swaps the active-present formula stored as byte arrays. Redo
 * applies the new value and Undo the old one. Both then increment the workbook's content version
 * so the change is registered.
 */
namespace DevExpress.XtraSpreadsheet.Model.History {
	public class ConditionalFormattingComparerChangeHistoryItem : SpreadsheetIntHistoryItem {
		#region Fields
		readonly FormulaConditionalFormatting conditionalFormatting;
		#endregion
		/// <summary>
		/// The item is bound to the document model's active sheet at creation, not to a sheet taken
		/// from the formatting.
		/// </summary>
		public ConditionalFormattingComparerChangeHistoryItem(DocumentModel documentModel, FormulaConditionalFormatting conditionalFormatting, int oldValue, int newValue)
			: base(documentModel.ActiveSheet, oldValue, newValue) {
			this.conditionalFormatting = conditionalFormatting;
		}
		#region Properties
		public FormulaConditionalFormatting ConditionalFormatting { get { return conditionalFormatting; } }
		#endregion
		/// <summary>
		/// The version bump follows SetComparerCore so it marks the content after the change.
		/// </summary>
		protected override void RedoCore() {
			this.ConditionalFormatting.SetComparerCore(NewValue);
			this.Workbook.IncrementContentVersion();
		}
		protected override void UndoCore() {
			this.ConditionalFormatting.SetComparerCore(OldValue);
			this.Workbook.IncrementContentVersion();
		}
	}
	public class ConditionalFormattingActivePresentChangeHistoryItem : SpreadsheetHistoryItem {
		readonly ConditionalFormatting conditionalFormatting;
		/// <summary>
		/// The byte arrays are stored as received, not copied, so changes made to them later show
		/// up on undo and redo.
		/// </summary>
		public ConditionalFormattingActivePresentChangeHistoryItem(ConditionalFormatting conditionalFormatting, byte[] oldValue, byte[] newValue)
			: base(conditionalFormatting.DocumentModel.ActiveSheet) {
			this.conditionalFormatting = conditionalFormatting;
			this.OldFormula = oldValue;
			this.NewFormula = newValue;
		}
		protected ConditionalFormatting Object { get { return conditionalFormatting; } }
		public byte[] OldFormula { get; protected set; }
		public byte[] NewFormula { get; protected set; }
		protected override void RedoCore() {
			Object.SetActivePresentCore(NewFormula);
			this.Workbook.IncrementContentVersion();
		}
		protected override void UndoCore() {
			Object.SetActivePresentCore(OldFormula);
			this.Workbook.IncrementContentVersion();
		}
	}
}
