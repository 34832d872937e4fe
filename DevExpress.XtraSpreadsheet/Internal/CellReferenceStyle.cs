/*
 * Lists the cell reference notations: A1, R1C1 and WorkbookDefinded, valued -1.
 */
namespace DevExpress.XtraSpreadsheet.Internal {
	public enum CellReferenceStyle {
		A1 = 0,
		R1C1 = 1,
		WorkbookDefinded = -1,
	}
}
