/*
 * Wraps a provider and, for negative numbers, formats the absolute value and then adds the sign
 * back in the culture's own negative pattern. Values are left untouched when they are non-numeric
 * or when the wrapped provider reports a date/time format. All other members pass straight
 * through.
 */
using System;
using System.Globalization;
namespace DevExpress.XtraSpreadsheet.Model {
	#region NegativeSignNumberFormatProvider
	public class NegativeSignNumberFormatProvider : INumberFormatProvider {
		readonly INumberFormatProvider provider;
		/// <summary>
		/// Indices 0 to 4 follow the values of NumberFormatInfo.NumberNegativePattern, with {0}
		/// standing for the formatted magnitude.
		/// </summary>
		static readonly string[] negativePatterns = new[] { "({0})", "-{0}", "- {0}", "{0}-", "{0} -" };
		public NegativeSignNumberFormatProvider(INumberFormatProvider provider) {
			DevExpress.Utils.Guard.ArgumentNotNull(provider, "provider");
			this.provider = provider;
		}
		public string FormatCode { get { return provider.FormatCode; } }
		public bool IsDateTime { get { return provider.IsDateTime; } set { provider.IsDateTime = value; } }
		public bool Is12HourTime				{ get { return provider.Is12HourTime; } set { provider.Is12HourTime = value; } }
		public bool IsFraction { get { return provider.IsFraction; } set { provider.IsFraction = value; } }
		public bool IsNumeric { get { return provider.IsNumeric; } set { provider.IsNumeric = value; } }
		public bool IsNumericNoFraction { get { return provider.IsNumericNoFraction; } set { provider.IsNumericNoFraction = value; } }
		public bool IsText { get { return provider.IsText; } set { provider.IsText = value; } }
		public bool HasMilliseconds { get { return provider.HasMilliseconds; } set { provider.HasMilliseconds = value; } }
		public bool SupportsRound {
			get { return provider.SupportsRound; }
		}
		public NumberFormatResult Format(VariantValue value, WorkbookDataContext context, NumberFormatParameters parameters) {
			bool isNegative = false;
			// IsDateTime comes from the wrapped provider, so date serials keep their sign and are
			// not re-signed.
			if (value.IsNumeric && !IsDateTime) {
				isNegative = value.NumericValue < 0;
				value = Math.Abs(value.NumericValue);
			}
			NumberFormatResult result = provider.Format(value, context, parameters);
			// For example -1234 whose magnitude formats as "1,234" becomes "-1,234" under pattern
			// 1 or "(1,234)" under pattern 0.
			if (isNegative)
				result.Text = ApplyNegativeSign(result.Text, context.Culture);
			return result;
		}
		string ApplyNegativeSign(string text, CultureInfo culture) {
			int index = culture.NumberFormat.NumberNegativePattern;
			// Clamps the culture's index into 0 to 4, so an out-of-range value picks the nearest
			// pattern instead of throwing.
			string pattern = negativePatterns[Math.Min(negativePatterns.Length - 1, Math.Max(0, index))];
			return string.Format(pattern, text);
		}
		public VariantValue Round(VariantValue value, WorkbookDataContext context) {
			// Rounding gets the signed value, unlike Format.
			return provider.Round(value, context);
		}
		public bool SearchForSpecificProviderType(Type type) {
			if (GetType() == type)
				return true;
			return provider.SearchForSpecificProviderType(type);
		}
		public bool IsEnclosedInParentheses() {
			return provider.IsEnclosedInParentheses();
		}
	}
	#endregion
}
