/*
 * Event arguments for removing the conditional formatting at an index; the worksheet and the index
 * both go to the base.
 */
namespace DevExpress.XtraSpreadsheet.Model {
	#region ConditionalFormattingRemoveAtEventArgs
	public class ConditionalFormattingRemoveAtEventArgs : WorksheetsObjectChangedEventArgs {
		public ConditionalFormattingRemoveAtEventArgs(Worksheet worksheet, int index) : base(worksheet, index) {
		}
	}
	#endregion
}
