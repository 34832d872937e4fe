/*
 * Fallback provider with no format code. It prints any value as its own text through ToText, and
 * it rounds a number by formatting it and parsing that text back, so the rounded value equals what
 * is displayed. A single shared instance is exposed through Instance.
 */
using System;
namespace DevExpress.XtraSpreadsheet.Model {
	#region EmptyNumberFormatProvider
	public class EmptyNumberFormatProvider : INumberFormatProvider {
		static readonly EmptyNumberFormatProvider instance = new EmptyNumberFormatProvider();
		public static EmptyNumberFormatProvider Instance { get { return instance; } }
		public string FormatCode { get { return string.Empty; } }
		public bool IsDateTime { get { return false; } set { } }
		public bool Is12HourTime				{ get { return false; } set { } }
		public bool IsFraction { get { return false; } set { } }
		public bool IsNumeric { get { return false; } set { } }
		public bool IsNumericNoFraction { get { return false; } set { } }
		public bool IsText { get { return false; } set { } }
		public bool HasMilliseconds { get { return false; } set { } }
		public bool SupportsRound {
			get { return true; }
		}
		public NumberFormatResult Format(VariantValue value, WorkbookDataContext context, NumberFormatParameters parameters) {
			return new NumberFormatResult() { Text = value.ToText(context).InlineTextValue };
		}
		public VariantValue Round(VariantValue value, WorkbookDataContext context) {
			if (!value.IsNumeric)
				return value;
			// Round-trips the number through its display text; an error result keeps the original
			// value.
			NumberFormatResult result = Format(value, context, NumberFormatParameters.Empty);
			if (result.IsError)
				return value;
			VariantValue textValue = result.Text;
			// A parse that throws or yields a non-number keeps the original value.
			try {
				VariantValue numeric = textValue.ToNumeric(context, true);
				if (numeric.IsNumeric)
					return numeric;
				return value;
			}
			catch {
				return value;
			}
		}
		public bool SearchForSpecificProviderType(Type type) {
			return this.GetType() == type;
		}
		public bool IsEnclosedInParentheses() {
			return false;
		}
	}
	#endregion
}
