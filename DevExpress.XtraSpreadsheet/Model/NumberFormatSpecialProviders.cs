/*
 * Formats the special tokens of spreadsheet number format codes: a composite that runs child
 * providers and joins their text, AM/PM designators, bracketed elapsed hours, minutes or seconds,
 * fractions with an implicit or fixed divisor, seconds with a millisecond fraction, and a fill
 * symbol after an asterisk. Each factory exposes a Regex Pattern and a Create(formatCode, match)
 * that builds a provider from the matched part of the code, or returns null when the match cannot
 * be used. After its Providers list is filled, the composite's CalculateFormats must run: it ORs
 * the children's flags and writes the merged flags back into every child. That write-back later
 * steers how fraction and elapsed-hour children format. Format and Round on the composite push an
 * optional culture onto the shared WorkbookDataContext and pop it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Drawing;
namespace DevExpress.XtraSpreadsheet.Model {
	#region ConcatenateNumberFormatProvider
	/// <summary>
	/// Composite provider for one format section. It formats a value with each child in list order
	/// and concatenates the pieces. Its flag fields hold the merged flags of all children, set by
	/// CalculateFormats or directly through the setters.
	/// </summary>
	public class ConcatenateNumberFormatProvider : INumberFormatProvider {
		bool isDateTime;
		bool is12HourTime;
		bool isFraction;
		bool isNumeric;
		bool isNumericNoFraction;
		bool isText;
		bool hasMilliseconds;
		/// <summary>
		/// Live list with no copy. Callers add children here and must then call CalculateFormats so
		/// the flags match the contents.
		/// </summary>
		public IList<INumberFormatProvider> Providers { get { return providers; } }
		public string FormatCode { get { return String.Empty; } }
		public bool IsDateTime { get { return isDateTime; } set { isDateTime = value; } }
		public bool Is12HourTime { get { return is12HourTime; } set { is12HourTime = value; } }
		public bool IsFraction { get { return isFraction; } set { isFraction = value; } }
		public bool IsNumeric { get { return isNumeric; } set { isNumeric = value; } }
		public bool IsNumericNoFraction { get { return isNumericNoFraction; } set { isNumericNoFraction = value; } }
		public bool IsText { get { return isText; } set { isText = value; } }
		public bool HasMilliseconds { get { return hasMilliseconds; } set { hasMilliseconds = value; } }
		/// <summary>
		/// True as soon as any child can round. Round below uses only the first such child.
		/// </summary>
		public bool SupportsRound {
			get {
				for (int i = providers.Count, k = 0; k < i; k++)
					if (providers[k].SupportsRound)
						return true;
				return false;
			}
		}
		/// <summary>
		/// When set, this culture is active on the context for the length of one Format or Round
		/// call. When null, the context's current culture is used unchanged.
		/// </summary>
		public CultureInfo Culture { get; set; }
		/// <summary>
		/// ApplyCulture and RestoreCulture test the same condition, so a push is always matched by
		/// exactly one pop as long as Culture does not change in between.
		/// </summary>
		void ApplyCulture(WorkbookDataContext context) {
			if (Culture != null)
				context.PushCulture(Culture);
		}
		void RestoreCulture(WorkbookDataContext context) {
			if (Culture != null)
				context.PopCulture();
		}
		/// <summary>
		/// The finally block pops the pushed culture even if a child throws, so the context's
		/// culture stack stays balanced.
		/// </summary>
		public VariantValue Round(VariantValue value, WorkbookDataContext context) {
			ApplyCulture(context);
			try {
				return RoundCore(value, context);
			}
			finally {
				RestoreCulture(context);
			}
		}
		/// <summary>
		/// Only the first child that supports rounding is asked. If none does, the value comes back
		/// unchanged.
		/// </summary>
		VariantValue RoundCore(VariantValue value, WorkbookDataContext context) {
			for (int i = providers.Count, k = 0; k < i; k++)
				if (providers[k].SupportsRound)
					return providers[k].Round(value, context);
			return value;
		}
		public NumberFormatResult Format(VariantValue value, WorkbookDataContext context, NumberFormatParameters parameters) {
			ApplyCulture(context);
			try {
				return FormatCore(value, context, parameters);
			}
			finally {
				RestoreCulture(context);
			}
		}
		/// <summary>
		/// Each child formats either the value, its truncated integer part, or its fractional part,
		/// depending on the merged flags. The first child that reports an error aborts the loop,
		/// and its result is returned as is.
		/// </summary>
		NumberFormatResult FormatCore(VariantValue value, WorkbookDataContext context, NumberFormatParameters parameters) {
			VariantValue newValue;
			// A fraction next to an integer-part placeholder gets only the absolute fractional
			// part. For -2.75, (int) truncates to -2, so the fraction child sees 0.75 while the
			// other children see -2.
			if (value.IsNumeric && IsFraction && IsNumericNoFraction)
				newValue = Math.Abs(value.NumericValue - (int)value.NumericValue);
			else
				newValue = value;
			int count = providers.Count;
			string[] result = new string[count];
			int i;
			INumberFormatProvider provider;
			NumberFormatResult providerResult;
			FractionFormatProvider fractionFormatProvider;
			for (i = 0; i < count; i++) {
				provider = providers[i];
				if (provider.IsFraction) {
					fractionFormatProvider = (FractionFormatProvider)provider;
					// With no integer part in the format, a whole number must still show as a
					// fraction such as 3/1. With an integer part, a denominator of 1 is blanked
					// instead.
					fractionFormatProvider.FormatOneDividerValue = !IsNumericNoFraction;
					providerResult = provider.Format(newValue, context, parameters);
				}
				else if (IsFraction && value.Type == VariantValueType.Numeric)
					providerResult = provider.Format(WorksheetFunctionBase.Truncate(value.NumericValue), context, parameters);
				else
					providerResult = provider.Format(value, context, parameters);
				if (providerResult.IsError)
					return providerResult;
				result[i] = providerResult.Text;
			}
			StringBuilder sb = new StringBuilder();
			for (i = 0; i < count; i++)
				sb.Append(result[i]);
			NumberFormatResult results = new NumberFormatResult();
			results.Text = sb.ToString();
			// If a numeric value produced only blanks, for example a whole number whose fraction
			// part was blanked, a "0" replaces them at the same width. Three spaces become "0"
			// plus two spaces, and empty text becomes "0".
			if (IsFraction && value.IsNumeric && String.IsNullOrEmpty(results.Text.Trim())) {
				int length = results.Text.Length;
				results.Text = "0";
				if (length > 1)
					results.Text += new string(' ', length - 1);
			}
			return results;
		}
		/// <summary>
		/// Matches on this composite's own type, then searches every child recursively.
		/// </summary>
		public bool SearchForSpecificProviderType(Type type) {
			if (GetType() == type)
				return true;
			for (int i = providers.Count, k = 0; k < i; k++)
				if (providers[k].SearchForSpecificProviderType(type))
					return true;
			return false;
		}
		/// <summary>
		/// Resets all flags, ORs in each child's flags, applies the text override, and then writes
		/// the merged values back into every child. Children with fixed flags have empty setters
		/// and ignore the write-back.
		/// </summary>
		public void CalculateFormats() {
			this.isDateTime = false;
			this.is12HourTime = false;
			this.isFraction = false;
			this.isNumeric = false;
			this.isNumericNoFraction = false;
			this.isText = false;
			this.hasMilliseconds = false;
			int count = providers.Count;
			for (int i = 0; i < count; i++) {
				INumberFormatProvider provider = providers[i];
				isDateTime = isDateTime || provider.IsDateTime;
				is12HourTime = is12HourTime || provider.Is12HourTime;
				isFraction = isFraction || provider.IsFraction;
				isNumeric = isNumeric || provider.IsNumeric;
				isNumericNoFraction = isNumericNoFraction || provider.IsNumericNoFraction;
				isText = isText || provider.IsText;
				hasMilliseconds = hasMilliseconds || provider.HasMilliseconds;
			}
			// Any text child makes the whole section text-only, so every numeric, date and
			// fraction flag is cleared.
			if (isText) {
				isNumeric = false;
				isNumericNoFraction = false;
				isDateTime = false;
				isFraction = false;
				is12HourTime = false;
				hasMilliseconds = false;
			}
			// The write-back lets each child react to the whole format. For example, an
			// elapsed-hours child changes the case of its format string when Is12HourTime is set.
			for (int i = 0; i < count; i++) {
				INumberFormatProvider provider = providers[i];
				provider.IsDateTime = isDateTime;
				provider.Is12HourTime = is12HourTime;
				provider.IsFraction = isFraction;
				provider.IsNumeric = isNumeric;
				provider.IsNumericNoFraction = isNumericNoFraction;
				provider.IsText = isText;
				provider.HasMilliseconds = hasMilliseconds;
			}
		}
		/// <summary>
		/// Keeps the first simple numeric child as is. Each later one is replaced, at the same
		/// index, by an ExplicitTextFormatProvider built from its format code, so only one child
		/// formats the number itself.
		/// </summary>
		public void ReplaceTrailingNumberFormats() {
			int numericProvidersCount = 0;
			for (int i = providers.Count, k = 0; k < i; k++) {
				NumberFormatBase provider = providers[k] as NumberFormatBase;
				if (provider != null && IsSimpleNumericFormatProvider(provider)) {
					if (numericProvidersCount != 0)
						providers[k] = new ExplicitTextFormatProvider(provider.FormatCode);
					numericProvidersCount++;
				}
			}
		}
		/// <summary>
		/// True only when at least one simple numeric child exists and every other child is an
		/// explicit text or symbol provider. An empty list returns false.
		/// </summary>
		public bool CanBeConvertedToComplexNumericFormatProvider() {
			bool numericFound = false;
			for (int i = providers.Count, k = 0; k < i; k++) {
				INumberFormatProvider prov = providers[k];
				NumberFormatBase numFormat = prov as NumberFormatBase;
				if (numFormat != null && IsSimpleNumericFormatProvider(numFormat))
					numericFound = true;
				else if (!(prov is ExplicitTextFormatProvider) && !(prov is ExplicitSymbolFormatProvider))
					return false;
			}
			return numericFound;
		}
		/// <summary>
		/// A child counts as simple numeric when it shows whole-number digits only, with no text,
		/// no date and at least one numeric specifier.
		/// </summary>
		bool IsSimpleNumericFormatProvider(NumberFormatBase provider) {
			return provider.IsNumeric && provider.IsNumericNoFraction &&
				   !provider.IsText && !provider.IsDateTime && provider.ContainsNumericSpecifiers;
		}
		/// <summary>
		/// Checks only the first child's code for a leading "(" and the last child's code for a
		/// trailing ")". An empty list returns false.
		/// </summary>
		public bool IsEnclosedInParentheses() {
			int count = providers.Count;
			if (count <= 0)
				return false;
			return providers[0].FormatCode.StartsWith("(") && providers[count - 1].FormatCode.EndsWith(")");
		}
		/// <summary>
		/// The composite owns this list. Its contents are exposed through Providers.
		/// </summary>
		readonly List<INumberFormatProvider> providers = new List<INumberFormatProvider>();
	}
	#endregion
	#region TimeDesignatorFormatProvider
	/// <summary>
	/// Outputs one of two designator strings, chosen by the time of day. Its flags are fixed and
	/// their setters ignore the composite's write-back.
	/// </summary>
	public class TimeDesignatorFormatProvider : INumberFormatProvider {
		string amText;
		string pmText;
		public TimeDesignatorFormatProvider(string amText, string pmText) {
			this.amText = amText;
			this.pmText = pmText;
		}
		public string FormatCode { get { return String.Empty; } }
		public bool IsDateTime { get { return true; } set { } }
		public bool Is12HourTime { get { return true; } set { } }
		public bool IsFraction { get { return false; } set { } }
		public bool IsNumeric { get { return false; } set { } }
		public bool IsNumericNoFraction { get { return false; } set { } }
		public bool IsText { get { return false; } set { } }
		public bool HasMilliseconds { get { return false; } set { } }
		public bool SupportsRound { get { return false; } }
		/// <summary>
		/// Non-numeric values give the AM text, and negative numbers give an error with empty text.
		/// Otherwise only the fractional day counts: 1.75 leaves 0.75, which gives PM, and exactly
		/// 0.5 also gives PM.
		/// </summary>
		public NumberFormatResult Format(VariantValue value, WorkbookDataContext context, NumberFormatParameters parameters) {
			NumberFormatResult result = new NumberFormatResult();
			if (!value.IsNumeric) {
				result.Text = amText;
				return result;
			}
			double val = value.NumericValue;
			if (val < 0) {
				result.IsError = true;
				result.Text = String.Empty;
				return result;
			}
			val = val - Math.Floor(val);
			if (val < 0.5)
				result.Text = amText;
			else
				result.Text = pmText;
			return result;
		}
		public VariantValue Round(VariantValue value, WorkbookDataContext context) {
			return value;
		}
		public bool SearchForSpecificProviderType(Type type) {
			return GetType() == type;
		}
		public bool IsEnclosedInParentheses() {
			return false;
		}
	}
	/// <summary>
	/// Four shared instances, one for each designator spelling. None of them uses IgnoreCase, so
	/// each matches only its own casing, such as "AM/PM" or "a/p".
	/// </summary>
	public class TimeDesignatorNumberFormatProviderFactory : INumberFormatProviderFactory {
		static readonly TimeDesignatorNumberFormatProviderFactory uppercaseAmPm = new TimeDesignatorNumberFormatProviderFactory("AM", "PM");
		static readonly TimeDesignatorNumberFormatProviderFactory lowercaseAmPm = new TimeDesignatorNumberFormatProviderFactory("am", "pm");
		static readonly TimeDesignatorNumberFormatProviderFactory uppercaseAP = new TimeDesignatorNumberFormatProviderFactory("A", "P");
		static readonly TimeDesignatorNumberFormatProviderFactory lowercaseAP = new TimeDesignatorNumberFormatProviderFactory("a", "p");
		string amText;
		string pmText;
		Regex pattern;
		TimeDesignatorNumberFormatProviderFactory(string amText, string pmText) {
			this.amText = amText;
			this.pmText = pmText;
			// The pattern is the two texts joined by a slash. The texts contain only letters, so
			// they match literally.
			this.pattern = new Regex(amText + "/" + pmText);
		}
		public Regex Pattern { get { return pattern; } }
		public static TimeDesignatorNumberFormatProviderFactory UppercaseAmPm { get { return uppercaseAmPm; } }
		public static TimeDesignatorNumberFormatProviderFactory LowercaseAmPm { get { return lowercaseAmPm; } }
		public static TimeDesignatorNumberFormatProviderFactory UppercaseAP { get { return uppercaseAP; } }
		public static TimeDesignatorNumberFormatProviderFactory LowercaseAP { get { return lowercaseAP; } }
		/// <summary>
		/// The match is not used. Every call returns a new provider with this factory's two texts.
		/// </summary>
		public INumberFormatProvider Create(string formatCode, Match match) {
			return new TimeDesignatorFormatProvider(amText, pmText);
		}
	}
	#endregion
	#region ElapsedTimeFormatProvider
	/// <summary>
	/// Shows a total elapsed count of one time unit that does not wrap at 24 hours or 60 minutes.
	/// The count comes from CalculateActualValue, and FormatString pads it with zeros.
	/// </summary>
	public abstract class ElapsedTimeFormatProvider : DateTimeFormatProvider {
		string formatString;
		readonly string formatCode;
		bool is12HourTime;
		bool hasMilliseconds;
		protected ElapsedTimeFormatProvider(string formatString, string formatCode) {
			this.formatString = formatString;
			this.formatCode = formatCode;
		}
		public override string FormatCode { get { return formatCode; } }
		public override bool Is12HourTime { get { return is12HourTime; } set { is12HourTime = value; } }
		protected string FormatString { get { return formatString; } set { formatString = value; } }
		public override bool HasMilliseconds { get { return hasMilliseconds; } set { hasMilliseconds = value; } }
		/// <summary>
		/// With "00" and 1.5 days, elapsed hours give 36 and the text "36". With 0.1 days, 2.4
		/// hours truncate to 2 and show as "02".
		/// </summary>
		protected internal override NumberFormatResult FormatCore(VariantValue value, WorkbookDataContext context, NumberFormatParameters parameters) {
			NumberFormatResult result = new NumberFormatResult();
			double newValue = CalculateActualValue(value, context);
			result.Text = newValue.ToString(formatString, context.Culture);
			return result;
		}
		public abstract void ApplyRoundingParameters(int millisecondsCount);
		protected internal abstract long CalculateActualValue(VariantValue value, WorkbookDataContext context);
	}
	#endregion
	#region ElapsedTimeFormatProviderFactory
	/// <summary>
	/// The factory strips the brackets from the match. For "[hh]" (length 4) it passes the format
	/// string "00" and the format code "hh" to CreateCore.
	/// </summary>
	public abstract class ElapsedTimeFormatProviderFactory : INumberFormatProviderFactory {
		public abstract Regex Pattern { get; }
		public INumberFormatProvider Create(string formatCode, Match match) {
			// A match of two characters or fewer would leave nothing between the brackets, so no
			// provider is created.
			if (match.Length <= 2)
				return null;
			return CreateCore(new string('0', match.Length - 2), formatCode.Substring(match.Index + 1, match.Length - 2));
		}
		protected internal abstract INumberFormatProvider CreateCore(string formatString, string formatCode);
	}
	#endregion
	#region ElapsedHoursFormatProvider
	/// <summary>
	/// Elapsed hours that are rounded only when the minutes and seconds shown alongside them would
	/// read as zero. Otherwise the hours are truncated.
	/// </summary>
	public class ElapsedHoursFormatProvider : ElapsedTimeFormatProvider {
		string millisecondsFormatString;
		public ElapsedHoursFormatProvider(string formatString, string formatCode) :
			base(formatString, formatCode) {
		}
		/// <summary>
		/// Besides storing the flag, lowercases FormatString for 12-hour time and uppercases it
		/// otherwise.
		/// </summary>
		public override bool Is12HourTime {
			get { return base.Is12HourTime; }
			set {
				base.Is12HourTime = value;
				if (!value)
					FormatString = FormatString.ToUpperInvariant();
				else
					FormatString = FormatString.ToLowerInvariant();
			}
		}
		/// <summary>
		/// For 1.25 days, mmss reads "0000", so Math.Round(30) gives 30. For 0.51 days (12.24
		/// hours, 14 minutes 24 seconds) the digits are not all zero, so the cast truncates to 12.
		/// </summary>
		protected internal override long CalculateActualValue(VariantValue value, WorkbookDataContext context) {
			if (HasOnlyZeroValues(FormatMinutesAndSeconds(value, context) + FormatMilliseconds(value, context)))
				return (long)Math.Round(value.NumericValue * 24);
			return (long)(value.NumericValue * 24);
		}
		/// <summary>
		/// Without millisecond digits, half a second is added so the minutes and seconds checked
		/// here round the same way displayed seconds would. 59.6 seconds rolls into the next
		/// minute.
		/// </summary>
		DateTime ToDateTime(VariantValue value, WorkbookDataContext context) {
			DateTime dateTimeValue = value.ToDateTime(context);
			if (String.IsNullOrEmpty(millisecondsFormatString))
				dateTimeValue += TimeSpan.FromMilliseconds(500);
			return dateTimeValue;
		}
		string FormatMinutesAndSeconds(VariantValue value, WorkbookDataContext context) {
			return ToDateTime(value, context).ToString("mmss", context.Culture);
		}
		/// <summary>
		/// Returns empty when no millisecond digits were configured, so then only the "mmss" text
		/// decides the rounding.
		/// </summary>
		string FormatMilliseconds(VariantValue value, WorkbookDataContext context) {
			if (string.IsNullOrEmpty(millisecondsFormatString))
				return string.Empty;
			// Formats the millisecond part as a fraction of a second, Millisecond / 1000.0, with
			// the zero string built by ApplyRoundingParameters.
			return ((ToDateTime(value, context).Millisecond / 1000.0)).ToString(millisecondsFormatString, context.Culture);
		}
		/// <summary>
		/// An empty string is not treated as all zeros. "0000" returns true and "0030" returns
		/// false.
		/// </summary>
		bool HasOnlyZeroValues(string value) {
			if (String.IsNullOrEmpty(value))
				return false;
			for (int i = value.Length, k = 0; k < i; k++)
				if (value[k] != '0')
					return false;
			return true;
		}
		public override bool SearchForSpecificProviderType(Type type) {
			return GetType() == type;
		}
		public override bool IsEnclosedInParentheses() {
			return false;
		}
		/// <summary>
		/// Appends one '0' per millisecond digit. Zero or negative counts change nothing, and
		/// repeated calls keep lengthening the string.
		/// </summary>
		public override void ApplyRoundingParameters(int millisecondsCount) {
			if (millisecondsCount > 0)
				millisecondsFormatString += new string('0', millisecondsCount);
		}
	}
	#endregion
	#region ElapsedHoursFormatProviderFactory
	public class ElapsedHoursFormatProviderFactory : ElapsedTimeFormatProviderFactory {
		/// <summary>
		/// IgnoreCase lets "[HH]" match as well as "[hh]".
		/// </summary>
		static readonly Regex pattern = new Regex(@"\[h+\]", RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);
		public override Regex Pattern { get { return pattern; } }
		protected internal override INumberFormatProvider CreateCore(string formatString, string formatCode) {
			return new ElapsedHoursFormatProvider(formatString, formatCode);
		}
	}
	#endregion
	#region ElapsedMinutesFormatProvider
	/// <summary>
	/// Total elapsed minutes, always truncated and never rounded. ApplyRoundingParameters does
	/// nothing here.
	/// </summary>
	public class ElapsedMinutesFormatProvider : ElapsedTimeFormatProvider {
		public ElapsedMinutesFormatProvider(string formatString, string formatCode) :
			base(formatString, formatCode) {
		}
		/// <summary>
		/// For 0.75 days: 0.75 * 24 * 60 = 1080 minutes. The (long) cast drops any fraction, toward
		/// zero.
		/// </summary>
		protected internal override long CalculateActualValue(VariantValue value, WorkbookDataContext context) {
			return (long)(value.NumericValue * 24 * 60);
		}
		public override bool SearchForSpecificProviderType(Type type) {
			return GetType() == type;
		}
		public override bool IsEnclosedInParentheses() {
			return false;
		}
		public override void ApplyRoundingParameters(int millisecondsCount) {
		}
	}
	#endregion
	#region ElapsedMinutesFormatProviderFactory
	public class ElapsedMinutesFormatProviderFactory : ElapsedTimeFormatProviderFactory {
		static readonly Regex pattern = new Regex(@"\[m+\]", RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);
		public override Regex Pattern { get { return pattern; } }
		protected internal override INumberFormatProvider CreateCore(string formatString, string formatCode) {
			return new ElapsedMinutesFormatProvider(formatString, formatCode);
		}
	}
	#endregion
	#region ElapsedSecondsFormatProvider
	/// <summary>
	/// Total elapsed seconds, truncated the same way as minutes.
	/// </summary>
	public class ElapsedSecondsFormatProvider : ElapsedTimeFormatProvider {
		public ElapsedSecondsFormatProvider(string formatString, string formatCode) :
			base(formatString, formatCode) {
		}
		/// <summary>
		/// For 0.5 days: 0.5 * 86400 = 43200 seconds.
		/// </summary>
		protected internal override long CalculateActualValue(VariantValue value, WorkbookDataContext context) {
			return (long)(value.NumericValue * 24 * 60 * 60);
		}
		public override bool SearchForSpecificProviderType(Type type) {
			return GetType() == type;
		}
		public override bool IsEnclosedInParentheses() {
			return false;
		}
		public override void ApplyRoundingParameters(int millisecondsCount) {
		}
	}
	#endregion
	#region ElapsedSecondsFormatProviderFactory
	/// <summary>
	/// Matches one or more s characters in brackets, in any case, such as "[ss]".
	/// </summary>
	public class ElapsedSecondsFormatProviderFactory : ElapsedTimeFormatProviderFactory {
		static readonly Regex pattern = new Regex(@"\[s+\]", RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);
		public override Regex Pattern { get { return pattern; } }
		protected internal override INumberFormatProvider CreateCore(string formatString, string formatCode) {
			return new ElapsedSecondsFormatProvider(formatString, formatCode);
		}
	}
	#endregion
	#region FractionFormatProvider
	/// <summary>
	/// Formats a number as numerator/denominator. The best fraction is searched with a mediant
	/// (Stern–Brocot) walk whose denominators are limited by IsDivisorOk. The numerator and
	/// denominator are each formatted by their own NumberFormatBase, created from the matched
	/// placeholder text.
	/// </summary>
	public abstract class FractionFormatProvider : INumberFormatProvider {
		readonly NumberFormatBase dividentFormatProvider;
		readonly NumberFormatBase divisorFormatProvider;
		bool formatOneDividerValue;
		protected FractionFormatProvider(string dividentFormatCode, string divisorFormatCode) {
			this.dividentFormatProvider = new NumberFormatBase(-1, dividentFormatCode);
			this.divisorFormatProvider = new NumberFormatBase(-1, divisorFormatCode);
		}
		public string FormatCode { get { return String.Empty; } }
		public bool IsDateTime { get { return false; } set { } }
		public bool Is12HourTime { get { return false; } set { } }
		public bool IsFraction { get { return true; } set { } }
		public bool IsNumeric { get { return true; } set { } }
		public bool IsNumericNoFraction { get { return false; } set { } }
		public bool IsText { get { return false; } set { } }
		public bool HasMilliseconds { get { return false; } set { } }
		public bool FormatOneDividerValue { get { return formatOneDividerValue; } set { formatOneDividerValue = value; } }
		public bool SupportsRound { get { return false; } }
		/// <summary>
		/// Non-numeric values give empty text. Numbers are cast to decimal first, so doubles
		/// outside decimal's range make the cast throw OverflowException.
		/// </summary>
		public NumberFormatResult Format(VariantValue value, WorkbookDataContext context, NumberFormatParameters parameters) {
			NumberFormatResult result = new NumberFormatResult();
			if (!value.IsNumeric) {
				result.Text = string.Empty;
				return result;
			}
			result.Text = FormatFraction((decimal)value.NumericValue, context);
			return result;
		}
		public VariantValue Round(VariantValue value, WorkbookDataContext context) {
			return value;
		}
		/// <summary>
		/// The fraction is found for the magnitude, and the sign is put on the numerator: -0.75
		/// becomes 3/4 with the numerator shown as -3. A zero numerator that formats as blanks gets
		/// a visible '0'. Leading blanks of the denominator move to its end so it sits right after
		/// the slash.
		/// </summary>
		protected internal string FormatFraction(decimal value, WorkbookDataContext context) {
			Size fraction = CalculateRationalApproximation(Math.Abs(value));
			string dividentText = dividentFormatProvider.FormatNumeric((double)(Math.Sign(value) * fraction.Width), context);
			if (fraction.Width == 0)
				dividentText = ReplaceSpacesWithZero(dividentText);
			string divisor = ConvertLeadingSpacesToTrailingSpaces(divisorFormatProvider.FormatNumeric((double)fraction.Height, context));
			string formattedValue = dividentText + "/" + divisor;
			// A whole number (denominator 1) is replaced by spaces of the same length unless
			// FormatOneDividerValue is set, which keeps column alignment.
			if ((fraction.Height == 1) && (!FormatOneDividerValue))
				formattedValue = new string(' ', formattedValue.Length);
			return formattedValue;
		}
		/// <summary>
		/// Returns the input unchanged if it has any non-space character. An all-space string has
		/// its last space replaced by '0': "  " becomes " 0".
		/// </summary>
		string ReplaceSpacesWithZero(string value) {
			int count = 0;
			int length = value.Length;
			for (int i = 0; i < length; i++) {
				if (value[i] != ' ')
					break;
				count++;
			}
			if (count < length)
				return value;
			value = value.Remove(length - 1);
			value = value + '0';
			return value;
		}
		/// <summary>
		/// Moves leading spaces to the end without changing the length: " 4" becomes "4 ".
		/// </summary>
		string ConvertLeadingSpacesToTrailingSpaces(string value) {
			int count = 0;
			for (int i = value.Length, k = 0; k < i; k++) {
				if (value[k] != ' ')
					break;
				count++;
			}
			if (count == 0)
				return value;
			value = value.Substring(count);
			value = value + new string(' ', count);
			return value;
		}
		/// <summary>
		/// Splits off the integer part, then narrows the interval [0/1, 1/1] around the fractional
		/// part with mediants until the next denominator fails IsDivisorOk. For 0.75 with limit 9,
		/// the candidates are 1/2, 2/3, 3/4 (error 0), 4/5 and 7/9. Then 13 exceeds the limit, and
		/// the best is 3/4.
		/// </summary>
		protected virtual Size CalculateRationalApproximation(decimal value) {
			int integer = (int)value;
			value -= integer;
			int numerator1 = 0;
			int denominator1 = 1;
			int numerator2 = 1;
			int denominator2 = 1;
			int bestNumerator;
			int bestDenominator;
			decimal bestError;
			// The first best guess is the nearer of 0/1 and 1/1. A tie goes to 1/1.
			if (Math.Abs(value) < Math.Abs(value - numerator2)) {
				bestError = Math.Abs(value);
				bestNumerator = numerator1;
				bestDenominator = denominator1;
			}
			else {
				bestError = Math.Abs(value - numerator2);
				bestNumerator = numerator2;
				bestDenominator = denominator2;
			}
			while (true) {
				int denominator = denominator1 + denominator2;
				if (!IsDivisorOk(denominator))
					break;
				int numerator = numerator1 + numerator2;
				// A mediant above the value becomes the new upper bound, and otherwise the new
				// lower bound, so the interval always contains the value.
				if (value * denominator < numerator) {
					numerator2 = numerator;
					denominator2 = denominator;
				} else {
					numerator1 = numerator;
					denominator1 = denominator;
				}
				// The error is measured through the virtual CalculateApproximation so subclasses
				// can make some denominators lose.
				decimal approximation = CalculateApproximation(numerator, denominator, value);
				if (Math.Abs(value - approximation) < bestError) {
					bestError = Math.Abs(value - approximation);
					bestNumerator = numerator;
					bestDenominator = denominator;
				}
			}
			// Width holds the numerator including the whole part and Height holds the denominator.
			// 2.75 gives 11/4.
			return new Size(bestNumerator + integer * bestDenominator, bestDenominator);
		}
		protected virtual decimal CalculateApproximation(int divident, int divisor, decimal value) {
			return (decimal)divident / divisor;
		}
		protected internal abstract bool IsDivisorOk(int divisor);
		public abstract bool SearchForSpecificProviderType(Type type);
		public abstract bool IsEnclosedInParentheses();
	}
	#endregion
	#region FractionImplicitDivisorFormatProvider
	/// <summary>
	/// Accepts any denominator up to the limit set by the factory from the number of placeholders.
	/// </summary>
	public class FractionImplicitDivisorFormatProvider : FractionFormatProvider {
		int maxDivisor;
		public FractionImplicitDivisorFormatProvider(string dividentFormatCode, string divisorFormatCode, int maxDivisor) :
			base(dividentFormatCode, divisorFormatCode) {
			this.maxDivisor = maxDivisor;
		}
		protected internal override bool IsDivisorOk(int divisor) {
			return divisor <= maxDivisor;
		}
		public override bool SearchForSpecificProviderType(Type type) {
			return GetType() == type;
		}
		public override bool IsEnclosedInParentheses() {
			return false;
		}
	}
	#endregion
	#region FractionNumberFormatProviderFactory
	public abstract class FractionNumberFormatProviderFactory : INumberFormatProviderFactory {
		public abstract Regex Pattern { get; }
		/// <summary>
		/// Takes the placeholder text of the "divident" and "divisor" named groups from the format
		/// code and lets the subclass build the provider. A failed match gives null.
		/// </summary>
		public INumberFormatProvider Create(string formatCode, Match match) {
			if (!match.Success)
				return null;
			Group div = match.Groups["divident"];
			if (div == null)
				return null;
			Group d = match.Groups["divisor"];
			if (d == null)
				return null;
			string divident = formatCode.Substring(div.Index, div.Length);
			string divisor = formatCode.Substring(d.Index, d.Length);
			return CreateCore(divident, divisor);
		}
		protected internal abstract INumberFormatProvider CreateCore(string divident, string divisor);
	}
	#endregion
	#region FractionImplicitDivisorFormatProviderFactory
	public class FractionImplicitDivisorFormatProviderFactory : FractionNumberFormatProviderFactory {
		/// <summary>
		/// Both sides are runs of ?, # or 0. In "# ??/??" only "??/??" is matched.
		/// </summary>
		static readonly Regex pattern = new Regex(@"(?<divident>[\?#0]+)/(?<divisor>[\?#0]+)");
		public override Regex Pattern { get { return pattern; } }
		protected internal override INumberFormatProvider CreateCore(string divident, string divisor) {
			// Each placeholder digit allows one more decimal place in the divisor: "??" gives a
			// limit of 99, and an empty divisor gives 0, which yields no provider.
			int maxDivisor = Pow(10, divisor.Length) - 1;
			// The regex needs at least one divisor placeholder, so a matched code gives at least 9
			// here.
			if (maxDivisor <= 1)
				return null;
			return new FractionImplicitDivisorFormatProvider(divident, divisor, Math.Max(2, maxDivisor));
		}
		/// <summary>
		/// Plain integer power by repeated multiplication. A power of 0 returns 1.
		/// </summary>
		static int Pow(int value, int power) {
			int result = 1;
			for (int i = 0; i < power; i++)
				result *= value;
			return result;
		}
	}
	#endregion
	#region FractionExplicitDivisorFormatProvider
	/// <summary>
	/// Always shows the fraction over one fixed denominator, such as eighths for "?/8".
	/// </summary>
	public class FractionExplicitDivisorFormatProvider : FractionFormatProvider {
		int divisor;
		public FractionExplicitDivisorFormatProvider(string dividentFormatCode, string divisorFormatCode, int divisor)
			: base(dividentFormatCode, divisorFormatCode) {
			this.divisor = divisor;
		}
		protected internal override bool IsDivisorOk(int divisor) {
			return divisor <= this.divisor;
		}
		/// <summary>
		/// A found fraction whose denominator divides the fixed one is scaled up. For /8, 1/2 gets
		/// coef 4 and becomes 4/8. Other denominators are left as found.
		/// </summary>
		protected override Size CalculateRationalApproximation(decimal value) {
			Size result = base.CalculateRationalApproximation(value);
			if (result.Height != divisor && divisor % result.Height == 0) {
				int coef = divisor / result.Height;
				result.Width *= coef;
				result.Height = divisor;
			}
			return result;
		}
		/// <summary>
		/// Any denominator other than the fixed one gets an error of 1000, so it cannot win, unless
		/// it is exact and divides the fixed one. That exception lets 0.5 pick 1/2, which is then
		/// scaled to 4/8.
		/// </summary>
		protected override decimal CalculateApproximation(int divident, int divisor, decimal value) {
			if (divisor != this.divisor) {
				if (this.divisor % divisor == 0 && ((decimal)divident / divisor) == value)
					return value;
				return value + 1000;
			}
			return value;
		}
		public override bool SearchForSpecificProviderType(Type type) {
			return GetType() == type;
		}
		public override bool IsEnclosedInParentheses() {
			return false;
		}
	}
	#endregion
	#region FractionExplicitDivisorFormatProviderFactory
	public class FractionExplicitDivisorFormatProviderFactory : FractionNumberFormatProviderFactory {
		static readonly Regex pattern = new Regex(@"(?<divident>[\?#0]+)/(?<divisor>\d+)");
		public override Regex Pattern { get { return pattern; } }
		/// <summary>
		/// The divisor digits are parsed as an int. A parse failure gives no provider, and 0 is
		/// raised to 1. The denominator is always formatted with "0".
		/// </summary>
		protected internal override INumberFormatProvider CreateCore(string divident, string divisor) {
			Int32 maxDivisor;
			if (!Int32.TryParse(divisor, out maxDivisor))
				return null;
			return new FractionExplicitDivisorFormatProvider(divident, "0", Math.Max(1, maxDivisor));
		}
	}
	#endregion
	#region MillisecondsFormatProvider
	/// <summary>
	/// Writes the seconds as two digits, followed by the fraction of a second. The fraction is
	/// formatted with the part of the code after "ss" and uses the culture's decimal separator.
	/// </summary>
	public class MillisecondsFormatProvider : DateTimeFormatProvider {
		string formatString;
		public MillisecondsFormatProvider(string milliSecondsFormatString) {
			this.formatString = milliSecondsFormatString;
		}
		public override bool HasMilliseconds { get { return true; } set { } }
		public String MilliSecondsFormatString { get { return formatString; } }
		protected internal override NumberFormatResult FormatCore(VariantValue value, WorkbookDataContext context, NumberFormatParameters parameters) {
			NumberFormatResult result = new NumberFormatResult();
			DateTime dateTime = value.ToDateTime(context);
			double milliSeconds = (dateTime.Millisecond) / 1000.0;
			// With ".00" and 5.25 seconds this gives "05" followed by ".25".
			result.Text = dateTime.Second.ToString("00", context.Culture) + milliSeconds.ToString(formatString, context.Culture);
			return result;
		}
		public override bool SearchForSpecificProviderType(Type type) {
			return GetType() == type;
		}
		public override bool IsEnclosedInParentheses() {
			return false;
		}
	}
	#endregion
	#region MillisecondsNumberFormatProviderFactory
	public class MillisecondsNumberFormatProviderFactory : INumberFormatProviderFactory {
		static readonly Regex pattern = new Regex(@"ss\.0{1,3}", RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);
		public Regex Pattern { get { return pattern; } }
		/// <summary>
		/// Skips the two 's' characters, so "ss.000" gives the format string ".000".
		/// </summary>
		public INumberFormatProvider Create(string formatCode, Match match) {
			return new MillisecondsFormatProvider(formatCode.Substring(match.Index + 2, match.Length - 2));
		}
	}
	#endregion
	#region SymbolFillFormatProvider
	/// <summary>
	/// Outputs the fill character once as plain text, whatever the value.
	/// </summary>
	public class SymbolFillFormatProvider : INumberFormatProvider {
		string fillSymbol;
		public SymbolFillFormatProvider(string fillSymbol) {
			this.fillSymbol = fillSymbol;
		}
		public string FormatCode { get { return String.Empty; } }
		public bool IsDateTime { get { return false; } set { } }
		public bool Is12HourTime { get { return false; } set { } }
		public bool IsFraction { get { return false; } set { } }
		public bool IsNumeric { get { return false; } set { } }
		public bool IsNumericNoFraction { get { return false; } set { } }
		public bool IsText { get { return false; } set { } }
		public bool HasMilliseconds { get { return false; } set { } }
		public bool SupportsRound { get { return false; } }
		public NumberFormatResult Format(VariantValue value, WorkbookDataContext context, NumberFormatParameters parameters) {
			return new NumberFormatResult() { Text = fillSymbol };
		}
		public VariantValue Round(VariantValue value, WorkbookDataContext context) {
			return value;
		}
		public bool SearchForSpecificProviderType(Type type) {
			return GetType() == type;
		}
		public bool IsEnclosedInParentheses() {
			return false;
		}
	}
	#endregion
	#region SymbolFillNumberFormatProviderFactory
	public class SymbolFillNumberFormatProviderFactory : INumberFormatProviderFactory {
		/// <summary>
		/// An asterisk followed by one more character, such as "*-". Create keeps only that
		/// character.
		/// </summary>
		static readonly Regex pattern = new Regex(@"\*.");
		public Regex Pattern { get { return pattern; } }
		public INumberFormatProvider Create(string formatCode, Match match) {
			if (match.Length != 2)
				return null;
			return new SymbolFillFormatProvider(formatCode.Substring(match.Index + 1, 1));
		}
	}
	#endregion
}
