/*
 * Prints one cell range by building a separate document model: an empty copy of the source with
 * document layout units and initial sheets, whose first sheet takes the source sheet's name and
 * receives the range.
 */
using DevExpress.Office.History;
using DevExpress.XtraSpreadsheet.Commands;
using DevExpress.XtraSpreadsheet.Internal;
using DevExpress.XtraSpreadsheet.Localization;
using DevExpress.XtraSpreadsheet.Model;
using DevExpress.Office;

namespace DevExpress.XtraSpreadsheet.Printing {
	public class RangePrinter : SpreadsheetPrinter {
		readonly CellRange range;
		public RangePrinter(InnerSpreadsheetDocumentServer server, CellRange range)
			: base(server) {
			this.range = range;
		}
		protected internal override DocumentModel CreatePrintingDocumentModel(DocumentModel sourceDocumentModel) {
			DocumentModel result = sourceDocumentModel.CreateEmptyCopy();
			result.LayoutUnit = DocumentLayoutUnit.Document;
			string sheetName = range.Worksheet.Name;
			result.AddInitialSheets();
			Worksheet worksheet = result.Sheets[0];
			worksheet.Name = sheetName;
			// Pasted at A1 with all paste-special flags, whatever the range's source address.
			CellRange target = CellRange.TryCreate(worksheet, "A1");
			RangeCopyOperation operation = new RangeCopyOperation(range, target, ModelPasteSpecialFlags.All);
			operation.Execute();
			return result;
		}
	}
}
