/*
 * Wraps a provider and gives it absolute values, so the wrapped format never sees a minus sign.
 * Round strips the sign before rounding and puts it back afterwards, and every other member passes
 * through to the wrapped provider.
 */
using System;
namespace DevExpress.XtraSpreadsheet.Model {
	#region NegativeNumberFormatProvider
	public class NegativeNumberFormatProvider : INumberFormatProvider {
		readonly INumberFormatProvider provider;
		public NegativeNumberFormatProvider(INumberFormatProvider provider) {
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
			if (value.IsNumeric)
				value = Math.Abs(value.NumericValue);
			return provider.Format(value, context, parameters);
		}
		public VariantValue Round(VariantValue value, WorkbookDataContext context) {
			if (value.IsNumeric && value.NumericValue < 0) {
				// Rounds the magnitude, for example 2.46 for an input of -2.46.
				VariantValue result = provider.Round(-value.NumericValue, context);
				// Restores the sign when the rounded result came back positive, so a result of 2.5
				// from that example becomes -2.5.
				if (Math.Sign(value.NumericValue) != Math.Sign(result.NumericValue))
					result.NumericValue = -result.NumericValue;
				return result;
			}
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
