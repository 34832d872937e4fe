/*
 * Event arguments for a conditional formatting being added to a worksheet; the worksheet goes to
 * the base class, and a null formatting is rejected by Guard.
 */
namespace DevExpress.XtraSpreadsheet.Model {
	#region ConditionalFormattingAddEventArgs
	public class ConditionalFormattingAddEventArgs : WorksheetsObjectChangedEventArgsBase {
		readonly ConditionalFormatting conditionalFormatting;
		public ConditionalFormattingAddEventArgs(Worksheet worksheet, ConditionalFormatting ConditionalFormatting) : base(worksheet) {
			DevExpress.Utils.Guard.ArgumentNotNull(ConditionalFormatting, "ConditionalFormatting");
			conditionalFormatting = ConditionalFormatting;
		}
		public ConditionalFormatting ConditionalFormatting { get { return conditionalFormatting; } }
	}
	#endregion
}
