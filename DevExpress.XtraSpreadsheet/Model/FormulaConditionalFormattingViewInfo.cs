/*
 * Holds a worksheet together with a settable comparer, style and cell range that describe a
 * formula-based conditional format, exposed through an interface.
 */
using DevExpress.Utils;
using DevExpress.XtraSpreadsheet.Forms;
namespace DevExpress.XtraSpreadsheet.Model {
	/// <summary>
	/// Worksheet is read-only; the other three can be replaced by any holder.
	/// </summary>
	public interface IFormulaConditionalFormattingViewInfo {
		#region Properties
		ConditionalFormattingComparerBase Comparer { get; set; }
		ConditionalFormattingStyle Style { get; set; }
		CellRangeBase CellRange { get; set; }
		Worksheet Worksheet { get; }
		#endregion
	}
	public class FormulaConditionalFormattingViewInfo : IFormulaConditionalFormattingViewInfo {
		#region Fields
		readonly Worksheet worksheet;
		ConditionalFormattingComparerBase comparer;
		ConditionalFormattingStyle style;
		CellRangeBase cellRange;
		#endregion
		/// <summary>
		/// The sheet must not be null; comparer, style and range stay null until assigned.
		/// </summary>
		public FormulaConditionalFormattingViewInfo(Worksheet sheet) {
			Guard.ArgumentNotNull(sheet, "sheet");
			this.worksheet = sheet;
		}
		#region Properties
		public ConditionalFormattingComparerBase Comparer {
			get { return comparer; }
			set { comparer = value; }
		}
		public ConditionalFormattingStyle Style {
			get { return style; }
			set { style = value; }
		}
		public CellRangeBase CellRange {
			get { return cellRange; }
			set { cellRange = value; }
		}
		public Worksheet Worksheet { get { return worksheet; } }
		#endregion
	}
}
