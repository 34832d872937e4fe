/*
 * Declares the handler signatures for changes to a conditional formatting collection: adding an
 * item, removing one at an index, clearing, and sorting. Each handler takes the sender and an
 * event-args type specific to that change.
 */
using DevExpress.XtraSpreadsheet.Model;

namespace DevExpress.XtraSpreadsheet.Model {
	#region ConditionalFormattingAddEventHandler
	public delegate void ConditionalFormattingAddEventHandler(object sender, ConditionalFormattingAddEventArgs e);
	#endregion
	#region ConditionalFormattingRemoveAtEventHandler
	public delegate void ConditionalFormattingRemoveAtEventHandler(object sender, ConditionalFormattingRemoveAtEventArgs e);
	#endregion
	#region ConditionalFormattingCollectionClearEventHandler
	public delegate void ConditionalFormattingCollectionClearEventHandler(object sender, ConditionalFormattingCollectionClearEventArgs e);
	#endregion
	#region ConditionalFormattingSortEventHandler
	public delegate void ConditionalFormattingSortEventHandler(object sender, ConditionalFormattingCollectionSortEventArgs e);
	#endregion
}
