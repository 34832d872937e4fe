/*
 * Event arguments for sorting a worksheet's conditional formattings, carrying the comparison
 * delegate that defines the order; the constructor rejects a null comparer through Guard.
 */
using System;
namespace DevExpress.XtraSpreadsheet.Model {
	#region ConditionalFormattingCollectionSortEventArgs
	public class ConditionalFormattingCollectionSortEventArgs : WorksheetsObjectChangedEventArgsBase {
		Comparison<ConditionalFormatting> modelComparer;
		public ConditionalFormattingCollectionSortEventArgs(Worksheet worksheet, Comparison<ConditionalFormatting> modelComparer) : base(worksheet) {
			DevExpress.Utils.Guard.ArgumentNotNull(modelComparer, "modelComparer");
			this.modelComparer = modelComparer;
		}
		public Comparison<ConditionalFormatting> ModelComparer { get { return modelComparer; } }
	}
	#endregion
}
