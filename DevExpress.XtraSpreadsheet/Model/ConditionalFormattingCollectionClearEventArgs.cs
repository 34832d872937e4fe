/*
 * Event arguments for clearing a worksheet's conditional formattings; they carry only the
 * worksheet, through the base class.
 */
namespace DevExpress.XtraSpreadsheet.Model {
	#region ConditionalFormattingCollectionClearEventArgs
	public class ConditionalFormattingCollectionClearEventArgs : WorksheetsObjectChangedEventArgsBase {
		public ConditionalFormattingCollectionClearEventArgs(Worksheet worksheet) : base(worksheet) {
		}
	}
	#endregion
}
