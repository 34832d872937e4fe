/*
 * Keeps a format code string without acting on it. Format returns an empty result, Round returns
 * the value unchanged, every flag is false and writes to the flags are ignored.
 */
namespace DevExpress.XtraSpreadsheet.Model {
	#region FakeNumberFormatProvider
	public class FakeNumberFormatProvider : INumberFormatProvider {
		readonly string formatCode;
		public FakeNumberFormatProvider(string formatCode) {
			this.formatCode = formatCode;
		}
		public string FormatCode { get { return this.formatCode; } }
		public bool IsDateTime { get { return false; } set { } }
		public bool Is12HourTime				{ get { return false; } set { } }
		public bool IsFraction { get { return false; } set { } }
		public bool IsNumeric { get { return false; } set { } }
		public bool IsNumericNoFraction { get { return false; } set { } }
		public bool IsText { get { return false; } set { } }
		public bool HasMilliseconds { get { return false; } set { } }
		public bool SupportsRound {
			get { return false; }
		}
		public NumberFormatResult Format(VariantValue value, WorkbookDataContext context, NumberFormatParameters parameters) {
			return new NumberFormatResult();
		}
		public VariantValue Round(VariantValue value, WorkbookDataContext context) {
			return value;
		}
		/// <summary>
		/// Returns false even for its own type, unlike the other providers.
		/// </summary>
		public bool SearchForSpecificProviderType(System.Type type) {
			return false;
		}
		public bool IsEnclosedInParentheses() {
			return false;
		}
	}
	#endregion
}
