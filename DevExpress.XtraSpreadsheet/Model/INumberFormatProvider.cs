/*
 * Defines the contract for one piece of a number format, which reports its code and classification
 * flags and formats or rounds a value in a workbook context. It also defines a factory contract
 * that builds such a piece from a regex match.
 */
using System.Text.RegularExpressions;

namespace DevExpress.XtraSpreadsheet.Model {
	#region INumberFormatProvider
	public interface INumberFormatProvider {
		string FormatCode { get; }
		bool IsDateTime { get; set; }
		bool Is12HourTime { get; set; } 
		bool IsFraction { get; set; }
		bool IsNumeric { get; set; }
		bool IsNumericNoFraction { get; set; }
		bool IsText { get; set; }
		bool HasMilliseconds { get; set; }
		bool SupportsRound { get; }
		NumberFormatResult Format(VariantValue value, WorkbookDataContext context, NumberFormatParameters parameters);
		VariantValue Round(VariantValue value, WorkbookDataContext context);
		bool SearchForSpecificProviderType(System.Type type);
		bool IsEnclosedInParentheses();
	}
	#endregion
	#region INumberFormatProviderFactory
	public interface INumberFormatProviderFactory {
		Regex Pattern { get; }
		/// <summary>
		/// Create is called once per successful Pattern match in a format code; a null result
		/// leaves that match as plain text.
		/// </summary>
		INumberFormatProvider Create(string formatCode, Match match);
	}
	#endregion
}
