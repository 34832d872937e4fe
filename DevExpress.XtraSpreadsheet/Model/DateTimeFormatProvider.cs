/*
 * Base for providers that render serial numbers as dates or times. Format returns empty text for
 * non-numeric values and an error result for negatives, and hands every other number to
 * FormatCore. SystemDateTimeFormatProvider implements FormatCore with a NumberFormatBase built
 * from a culture pattern that its subclass supplies through GetPattern. It caches that formatter
 * per culture in a table, also supplied by the subclass.
 */
using System;
using System.Globalization;
namespace DevExpress.XtraSpreadsheet.Model {
	#region DateTimeFormatProvider
	public abstract class DateTimeFormatProvider : INumberFormatProvider {
		#region Properties
		public virtual string FormatCode { get { return string.Empty; } }
		/// <summary>
		/// Always reports a date/time format; writes are ignored.
		/// </summary>
		public bool IsDateTime { get { return true; } set { } }
		public virtual bool Is12HourTime				{ get { return false; } set { } }
		public bool IsFraction { get { return false; } set { } }
		public bool IsNumeric { get { return false; } set { } }
		public bool IsNumericNoFraction { get { return false; } set { } }
		public bool IsText { get { return false; } set { } }
		public virtual bool HasMilliseconds { get { return false; } set { } }
		public bool SupportsRound {
			get { return false; }
		}
		#endregion
		protected internal abstract NumberFormatResult FormatCore(VariantValue value, WorkbookDataContext context, NumberFormatParameters parameters);
		public NumberFormatResult Format(VariantValue value, WorkbookDataContext context, NumberFormatParameters parameters) {
			if (!value.IsNumeric)
				return new NumberFormatResult() { Text = string.Empty };
			// A negative serial number has no date, so the result is flagged as an error with
			// empty text.
			if (value.NumericValue < 0) { 
				NumberFormatResult result = new NumberFormatResult() { Text = String.Empty };
				result.IsError = true;
				return result;
			}
			return FormatCore(value.NumericValue, context, parameters);
		}
		public VariantValue Round(VariantValue value, WorkbookDataContext context) {
			// Returns the value unchanged, matching SupportsRound being false.
			return value;
		}
		public abstract bool SearchForSpecificProviderType(Type type);
		public abstract bool IsEnclosedInParentheses();
	}
	#endregion
	#region SystemDateTimeFormatProvider
	public abstract class SystemDateTimeFormatProvider : DateTimeFormatProvider {
		protected abstract System.Collections.Generic.Dictionary<CultureInfo, NumberFormatBase> FormatTable { get; }
		protected abstract string GetPattern(WorkbookDataContext context);
		protected internal override NumberFormatResult FormatCore(VariantValue value, WorkbookDataContext context, NumberFormatParameters parameters) {
			NumberFormatBase format;
			// The lock makes the lookup and the add a single step, so concurrent callers sharing a
			// table build only one formatter per culture.
			lock (FormatTable) {
				if (!FormatTable.TryGetValue(context.Culture, out format)) {
					format = new NumberFormatBase(0, GetPattern(context));
					FormatTable.Add(context.Culture, format);
				}
			}
			// Formatting runs outside the lock on the cached formatter.
			return format.Format(value, context, parameters);
		}
		public override bool IsEnclosedInParentheses() {
			return false;
		}
	}
	#endregion
}
