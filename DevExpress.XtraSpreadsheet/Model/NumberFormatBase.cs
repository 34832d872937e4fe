/*
 * Turns spreadsheet number format codes into display text for cell values by rewriting them into
 * .NET numeric or DateTime format strings and then adjusting the .NET output. NumberFormatBase
 * works out facts about a code in Initialize: whether it is date/time or text, where its decimal
 * point is, and whether it has '?' or '#' placeholders. Initialize runs in the constructor and
 * again through EnsureIsReady after InnerFormatCode changes. FormatSimple sends each value type to
 * FormatText or FormatNumeric, and Round parses the displayed text back into a number. The
 * culture-dependent currency formats build one NumberFormat per culture from that culture's
 * currency pattern and cache it in a per-thread table that each concrete class owns.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using DevExpress.Office.Utils;
using DevExpress.Office.NumberConverters;
using DevExpress.XtraSpreadsheet.Localization;
namespace DevExpress.XtraSpreadsheet.Model {
	#region NumberFormatBase
	public class NumberFormatBase : INumberFormatProvider {
		#region Static Members
		/// <summary>
		/// Digit placeholders. If one appears outside quotes and escapes, the code is not
		/// date/time, and containsNumericSpecifiers is set.
		/// </summary>
		static readonly char[] numericFormatChars = new char[] { '0', '#', '?'};
		/// <summary>
		/// Date/time letters in both cases. A code counts as date/time only if it has one of these
		/// and no digit placeholder.
		/// </summary>
		static readonly char[] dateTimeFormatChars = new char[] { 'm', 'M', 's', 'S', 'y', 'Y', 'd', 'D', 'h', 'H'};
		/// <summary>
		/// Matches a dot followed by one to three zeros. In "mm:ss.000" the zeros would block
		/// date/time detection, so DetectDateTimeFormat removes the match and tries again with
		/// "mm:ss".
		/// </summary>
		static readonly Regex millisecondsPattern = new Regex(@"\.0{1,3}", RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);
		#endregion
		int id;
		string formatCode;
		/// <summary>
		/// Variant of formatCode used only for integral values. It may hold the "\.." patch from
		/// DetectPossibleDecimalPointProblem.
		/// </summary>
		string formatCodeFixedForDecimal;
		bool isDateTimeFormat;
		bool isInsignificantZerosPlaceholder;
		/// <summary>
		/// Index of the first '.' in formatCode, or -1 for date/time codes.
		/// ReplaceOptionalZeroesWithEmptyString depends on it.
		/// </summary>
		int decimalPointIndex;
		bool hasOptionalDigitsAfterDecimalPoint;
		/// <summary>
		/// Cleared by the InnerFormatCode setter. The flags keep describing the old code until
		/// EnsureIsReady runs Initialize again.
		/// </summary>
		bool isReady;
		bool isTextFormat;
		bool is12HourFormat;
		bool containsNumericSpecifiers;
		bool hasMilliseconds;
		/// <summary>
		/// Leaves every field at its default, with isReady false, until a derived class fills them,
		/// for example with CopyFrom.
		/// </summary>
		protected NumberFormatBase() {
		}
		public NumberFormatBase(int id, string formatCode) {
			this.id = id;
			this.formatCode = formatCode;
			Initialize();
		}
		#region Properties
		public int Id { get { return id; } set { id = value; } }
		public string FormatCode { get { return formatCode; } }
		public bool IsReady { get { return isReady; } }
		protected internal virtual string InnerFormatCode {
			get { return formatCode; }
			// Only a real change clears isReady. Setting the same code keeps the existing
			// analysis.
			set {
				if(formatCode == value)
					return;
				formatCode = value;
				isReady = false;
			}
		}
		public bool IsDateTimeFormat { get { return isDateTimeFormat; } }
		public bool IsDateTime {
			get { return isDateTimeFormat; }
			// Only ever turns the flag on; assigning false is ignored.
			set {
				if(value)
					isDateTimeFormat = value;
			}
		}
		public bool Is12HourTime { get { return is12HourFormat; } set { is12HourFormat = value; } }
		/// <summary>
		/// Always false, and the setter is ignored, so the !IsFraction term in SupportsRound always
		/// holds here.
		/// </summary>
		public bool IsFraction { get { return false; } set { } }
		/// <summary>
		/// Text codes also count as numeric, because Initialize clears isDateTimeFormat whenever it
		/// finds '@'.
		/// </summary>
		public virtual bool IsNumeric { get { return !IsDateTime; } set { } }
		public bool IsNumericNoFraction { get { return IsNumeric; } set { } } 
		public bool IsText { get { return isTextFormat; } set { } }
		public bool HasMilliseconds { get { return hasMilliseconds; } set { hasMilliseconds = value; } }
		public virtual bool IsCustom { get { return true; } }
		public bool ContainsNumericSpecifiers { get { return containsNumericSpecifiers; } }
		#endregion
		public void EnsureIsReady() {
			if(isReady)
				return;
			Initialize();
		}
		/// <summary>
		/// Order matters. Date/time detection runs on the whole code, then a text code overrides
		/// it, and only non-date codes get decimal handling. That handling can rewrite formatCode
		/// itself through EscapeTrailingDecimalPoints.
		/// </summary>
		void Initialize() {
			isDateTimeFormat = DetectDateTimeFormat(formatCode);
			// Only the first part returned by the splitter decides the text flag; the whole code
			// is searched only when no parts come back.
			string[] parts = NumberFormatSplitter.Split(formatCode);
			if(parts.Length > 0)
				isTextFormat = parts[0].Contains("@");
			else
				isTextFormat = formatCode.Contains("@"); 
			if(isTextFormat)
				isDateTimeFormat = false;
			// Any '?' turns on space padding, even one inside quotes.
			isInsignificantZerosPlaceholder = formatCode.Contains("?");
			if(!isDateTimeFormat) {
				decimalPointIndex = formatCode.IndexOf('.');
				if(decimalPointIndex >= 0) {
					// Every dot after the first becomes a literal "\.", so .NET sees one decimal
					// point; "0.0.0" becomes "0.0\.0".
					formatCode = EscapeTrailingDecimalPoints(formatCode, decimalPointIndex + 1);
					formatCodeFixedForDecimal = DetectPossibleDecimalPointProblem(formatCode);
					// True when a '#' follows the point: "0.0#" gives true, and "#,##0.00" gives
					// false.
					hasOptionalDigitsAfterDecimalPoint = formatCode.LastIndexOf('#') > decimalPointIndex;
				}
				else {
					formatCodeFixedForDecimal = formatCode;
					hasOptionalDigitsAfterDecimalPoint = false;
				}
			}
			else {
				formatCodeFixedForDecimal = formatCode;
				decimalPointIndex = -1;
				hasOptionalDigitsAfterDecimalPoint = false;
			}
			// Date/time codes skip this step, so their containsNumericSpecifiers keeps its earlier
			// value, which is false after construction.
			if(IsNumeric)
				containsNumericSpecifiers = IndexOfAny(formatCode, numericFormatChars) >= 0;
			isReady = true;
		}
		/// <summary>
		/// Returns the first index of any of chars that lies outside double-quoted text and does
		/// not directly follow a backslash. For "\"0\"#" it returns 3 (the '#'), and for "\\0" it
		/// returns -1.
		/// </summary>
		int IndexOfAny(string where, char[] chars) {
			bool inQuotedString = false;
			bool ignoreNextEscapingChar = false;
			for(int i = 0, n = where.Length; i < n; i++) {
				if(ignoreNextEscapingChar)
					ignoreNextEscapingChar = false;
				else {
					char chr = where[i];
					if(chr == '"')
						inQuotedString = !inQuotedString;
					else if(chr == '\\')
						ignoreNextEscapingChar = true;
					else if(!inQuotedString && IndexOf(chars, chr) >= 0)
						return i;
				}
			}
			return -1;
		}
		int IndexOf(char[] chars, char what) {
			for(int i = 0, n = chars.Length; i < n; i++)
				if(chars[i] == what)
					return i;
			return -1;
		}
		/// <summary>
		/// from points just past the first dot, but the output is rebuilt from index 0, so the
		/// first dot is kept as is. For "0.00.0" with from 2: "0.00" + "\." + "0". A dot at the
		/// very end returns right after its escape.
		/// </summary>
		protected virtual string EscapeTrailingDecimalPoints(string formatCode, int from) {
			if(from >= formatCode.Length)
				return formatCode;
			int index = formatCode.IndexOf('.', from);
			if(index < 0)
				return formatCode;
			from = 0;
			StringBuilder result = new StringBuilder();
			do {
				result.Append(formatCode.Substring(from, index - from));
				result.Append("\\."); 
				from = index + 1;
				if(from >= formatCode.Length)
					return result.ToString();
				index = formatCode.IndexOf('.', from);
			} while(index >= 0);
			result.Append(formatCode.Substring(from));
			return result.ToString();
		}
		/// <summary>
		/// Probes .NET with the value 5. If the output already shows a '.', the code is kept.
		/// Otherwise every '.' is patched to "\.." (a literal dot followed by a decimal point). The
		/// patch is returned only if 5 then shows a dot and 5.1 shows "..". Any exception from .NET
		/// keeps the code unchanged.
		/// </summary>
		protected virtual string DetectPossibleDecimalPointProblem(string formatCode) {
			try {
				string numericText = 5d.ToString(formatCode, CultureInfo.InvariantCulture);
				if(numericText.Contains(@".")) { 
					return formatCode;
				}
				string patch = formatCode.Replace(@".", @"\..");
				numericText = 5d.ToString(patch, CultureInfo.InvariantCulture);
				if(!numericText.Contains(@".")) { 
					return formatCode;
				}
				numericText = 5.1.ToString(patch, CultureInfo.InvariantCulture);
				return numericText.Contains(@"..") ? patch : formatCode;
			}
			catch { 
				return formatCode;
			}
		}
		/// <summary>
		/// Up to three tries, each on a more stripped copy: as is, then without ".0" to ".000",
		/// then also without a leading "[$...]" block. Only detection sees the stripped copies; the
		/// formatCode field is untouched.
		/// </summary>
		bool DetectDateTimeFormat(string formatCode) {
			bool dateTimeFormatDetected = DetectDateTimeFormatCore(formatCode);
			if(!dateTimeFormatDetected) {
				formatCode = RemoveMillisecondsSuffixes(formatCode);
				dateTimeFormatDetected = DetectDateTimeFormatCore(formatCode);
				if(!dateTimeFormatDetected) {
					formatCode = RemoveLocaleIdPrefix(formatCode);
					dateTimeFormatDetected = DetectDateTimeFormatCore(formatCode);
				}
			}
			return dateTimeFormatDetected;
		}
		/// <summary>
		/// "[$...]h:mm" becomes "h:mm", so characters inside the bracket cannot sway detection.
		/// Without a ']' the code is returned unchanged.
		/// </summary>
		string RemoveLocaleIdPrefix(string formatCode) {
			if(formatCode.StartsWith("[$")) { 
				int i = formatCode.IndexOf(']');
				if(i != -1) {
					formatCode = formatCode.Remove(0, i + 1);
				}
			}
			return formatCode;
		}
		string RemoveMillisecondsSuffixes(string formatCode) {
			MatchCollection matches = millisecondsPattern.Matches(formatCode);
			if(matches != null && matches.Count > 0) {
				// Removes matches from last to first so the indexes of earlier matches stay valid.
				for(int i = matches.Count - 1; i >= 0; i--) {
					Match match = matches[i];
					if(match.Success)
						formatCode = formatCode.Remove(match.Index, match.Length);
				}
			}
			return formatCode;
		}
		bool DetectDateTimeFormatCore(string formatCode) {
			// "yyyy-mm-dd" gives true, "0.00" gives false, and "\"d\"0" gives false because the
			// quoted 'd' is ignored.
			return !string.IsNullOrEmpty(formatCode) && IndexOfAny(formatCode, numericFormatChars) < 0 && IndexOfAny(formatCode, dateTimeFormatChars) >= 0;
		}
		public virtual NumberFormatResult Format(VariantValue value, WorkbookDataContext context, NumberFormatParameters parameters) {
			return FormatSimple(value, context);
		}
		/// <summary>
		/// None and Array become empty text. Booleans and errors are turned into their text names
		/// and then go through FormatText like strings. An unknown type throws an internal
		/// exception.
		/// </summary>
		public NumberFormatResult FormatSimple(VariantValue value, WorkbookDataContext context) {
			NumberFormatResult result = new NumberFormatResult();
			switch (value.Type) {
				case VariantValueType.None:
					result.Text = string.Empty;
					break;
				case VariantValueType.Numeric:
					result.Text = FormatNumeric(value, context);
					break;
				case VariantValueType.Boolean:
					VariantValue textValue = value.ToText(context);
					if(textValue.IsError)
						result.Text = FormatText(CellErrorFactory.GetErrorName(textValue.ErrorValue, context), context.Culture);
					else
						result.Text = FormatText(textValue.InlineTextValue, context.Culture);
					break;
				case VariantValueType.InlineText:
					result.Text = FormatText(value.InlineTextValue, context.Culture);
					break;
				case VariantValueType.SharedString:
					result.Text = FormatText(value.GetTextValue(context.StringTable), context.Culture);
					break;
				case VariantValueType.Array: 
					result.Text = string.Empty;
					break;
				case VariantValueType.Error:
					result.Text = FormatText(CellErrorFactory.GetErrorName(value.ErrorValue, context), context.Culture);
					break;
				default:
					Exceptions.ThrowInternalException();
					break;
			}
			return result;
		}
		/// <summary>
		/// Non-text formats return the text unchanged. For text formats every '@' is replaced by
		/// the text, so "\"Total: \"@" becomes "Total: {0}" and then "Total: abc".
		/// </summary>
		public string FormatText(string text, CultureInfo culture) {
			if(!IsText) 
				return text;
			// Quotes only mark literal text, and braces are doubled so that string.Format keeps them.
			string formatCode = FormatCode.Replace("{", "{{").Replace("}", "}}").Replace("\"", String.Empty).Replace("@", "{0}"); 
			return string.Format(formatCode, text);
		}
		/// <summary>
		/// Negative date/time values show "#". A value below 1 is formatted on the next two days,
		/// and the merge turns each digit that reads 1 on the first day and 2 on the second into 0.
		/// Integral non-date values use formatCodeFixedForDecimal, and all other values use
		/// FormatCode.
		/// </summary>
		public string FormatNumeric(VariantValue value, WorkbookDataContext context) {
			CultureInfo culture = context.Culture;
			if(IsDateTime) {
				if(value.NumericValue < 0.0)
					return "#";
				DateTime dateTimeValue = value.ToDateTime(context);
				string formatCode = FormatCodeToFormatStringDateTime(FormatCode);
				if(value.NumericValue < 1.0) {
					string firstResult = FormatDateTime(dateTimeValue.AddDays(1.0), formatCode, culture, value.NumericValue);
					string secondResult = FormatDateTime(dateTimeValue.AddDays(2.0), formatCode, culture, value.NumericValue);
					return MergeBaseDateTimeResults(firstResult, secondResult);
				}
				else
					return FormatDateTime(dateTimeValue, formatCode, culture, value.NumericValue);
			}
			else {
				if(value.NumericValue == WorksheetFunctionBase.Truncate(value.NumericValue))
					return FormatNumericValue(value.NumericValue, FormatCodeToFormatStringNumeric(formatCodeFixedForDecimal), culture);
				else
					return FormatNumericValue(value.NumericValue, FormatCodeToFormatStringNumeric(FormatCode), culture);
			}
		}
		string FormatDateTime(DateTime value, string formatString, CultureInfo culture, double numericValue) {
			// .NET truncates seconds, so adding half a second rounds to the nearest one:
			// 10:00:59.6 shows as 10:01:00.
			if(!hasMilliseconds) {
				value = value + TimeSpan.FromMilliseconds(500);
			}
			bool isDateFormatBasedOnCultureInfo = IsDefaultNetDateTimeFormat(formatString);
			try {
				if(isDateFormatBasedOnCultureInfo) {
					// On its own, a single letter such as "d" is a .NET standard pattern (short
					// date). Prefixing a literal "A" makes it a custom pattern, and the "A" is cut
					// off again, so "d" yields the day number.
					string result = value.ToString("A" + formatString, culture); 
					if(result.Length >= 1)
						result = result.Substring(1);
					return result;
				}
				else if (IsSimpleHourFormatString(formatString)) {
					return FormatSimpleHour(value, formatString, culture);
				}
				else
					return value.ToString(formatString, culture);
			}
			catch {
				// On a .NET format error the format string itself is shown.
				return formatString;
			}
		}
		/// <summary>
		/// A lone "h" or "H" is not a .NET custom format by itself, so it is doubled and any
		/// leading zero is dropped: 9 o'clock gives "09", then "9".
		/// </summary>
		string FormatSimpleHour(DateTime value, string formatString, CultureInfo culture) {
			formatString = formatString[0] + formatString; 
			string result = value.ToString(formatString, culture);
			if(result.Length > 1 && result[0] == '0')
				return result.Substring(1);
			return result;
		}
		bool IsSimpleHourFormatString(string formatString) {
			if(string.IsNullOrEmpty(formatString))
				return false;
			if(formatString.Length != 1)
				return false;
			char chr = formatString[0];
			return chr == 'h' || chr == 'H';
		}
		bool IsDefaultNetDateTimeFormat(string formatString) {
			if(string.IsNullOrEmpty(formatString))
				return false;
			if(formatString.Length != 1)
				return false;
			char chr = formatString[0];
			return (chr == 'd' || chr == 'D') || (chr == 'm' || chr == 'M') || (chr == 's');
		}
		/// <summary>
		/// A code with no unquoted digit placeholder is returned as is, whatever the value. The '?'
		/// branch formats with zeros and then blanks them: 1.5 with "??.??" gives "01.50", then "
		/// 1.5 ". The last branch trims the leading whitespace from .NET output but keeps one space
		/// if the format starts with a space.
		/// </summary>
		string FormatNumericValue(double value, string formatString, CultureInfo culture) {
			if(!containsNumericSpecifiers && !string.IsNullOrEmpty(formatString))
				return formatString;
			if(isInsignificantZerosPlaceholder) {
				string patch = formatString.Replace('?', '0');
				string text = value.ToString(patch, culture);
				return ReplaceInsignificantZeroesWithSpaces(text, formatString, culture);
			}
			else if(hasOptionalDigitsAfterDecimalPoint) {
				string text = value.ToString(formatString, culture);
				return ReplaceOptionalZeroesWithEmptyString(text, formatString, culture);
			}
			else {
				string result = value.ToString(formatString, culture);
				if(string.IsNullOrEmpty(result))
					return result;
				bool leadingSpace = !string.IsNullOrEmpty(formatString) && formatString[0] == ' ';
				result = result.TrimStart();
				if(leadingSpace)
					result = ' ' + result;
				return result;
			}
		}
		/// <summary>
		/// Pads the shorter of text and format with spaces so their decimal points line up at the
		/// same index. It then scans from the left up to the point and from the right back to it,
		/// turning each '0' under a '?' into a space. Each scan stops at its first non-zero digit,
		/// and non-digits are stepped over.
		/// </summary>
		string ReplaceInsignificantZeroesWithSpaces(string text, string formatString, CultureInfo culture) {
			string sourceText = text;
			string decimalSeparator = culture.NumberFormat.NumberDecimalSeparator;
			int formatStringDecimalPointIndex = formatString.IndexOf('.');
			if(formatStringDecimalPointIndex < 0)
				formatStringDecimalPointIndex = formatString.Length;
			int textDecimalPointIndex = text.IndexOf(decimalSeparator);
			if(textDecimalPointIndex < 0)
				textDecimalPointIndex = text.Length;
			int formatStringRightPartLength = formatString.Length - formatStringDecimalPointIndex - 1;
			int textRightPartLength = text.Length - textDecimalPointIndex - 1;
			int leftPaddingLength = 0;
			int diff = formatStringDecimalPointIndex - textDecimalPointIndex;
			if(diff > 0) {
				text = new String(' ', diff) + text;
				leftPaddingLength = diff;
			}
			else if(diff < 0)
				formatString = new String(' ', -diff) + formatString;
			diff = formatStringRightPartLength - textRightPartLength;
			if(diff > 0)
				text = text + new String(' ', diff);
			else if(diff < 0)
				formatString = formatString + new String(' ', -diff);
			StringBuilder result = new StringBuilder(text);
			int to = Math.Max(formatStringDecimalPointIndex, textDecimalPointIndex);
			ReplaceInsignificantZeroesWithSpaces(text, formatString, 0, to, 1, result);
			// The Math.Min bound keeps the right-hand scan inside the text when the text has no
			// fractional part.
			ReplaceInsignificantZeroesWithSpaces(text, formatString, text.Length - 1, Math.Min(to, text.Length - 1), -1, result);
			// Cuts off the left padding and any right padding, so the result has the original text
			// length.
			return result.ToString().Substring(leftPaddingLength, sourceText.Length); 
		}
		void ReplaceInsignificantZeroesWithSpaces(string text, string formatString, int from, int to, int step, StringBuilder result) {
			for(int i = from; i != to; i += step) {
				if(char.IsDigit(text[i])) {
					if(result[i] != '0')
						return;
					if(formatString[i] == '?')
						result[i] = ' ';
				}
			}
		}
		/// <summary>
		/// Finds the separator in the text by its distance from the right end of formatString, and
		/// returns the text unchanged if that position holds no separator. Fraction digits are then
		/// copied, skipping each '0' whose position in the format code holds '#'. For "0.#0" and
		/// "1.05" this gives "1.5". A non-digit stops the loop, and the rest is copied as is.
		/// </summary>
		string ReplaceOptionalZeroesWithEmptyString(string text, string formatString, CultureInfo culture) {
			if(decimalPointIndex < 0)
				return text;
			int decimalPointIndexFromRight = formatString.Length - decimalPointIndex - 1;
			if(decimalPointIndexFromRight >= text.Length)
				return text;
			string separator = culture.NumberFormat.NumberDecimalSeparator;
			if(string.IsNullOrEmpty(separator))
				return text;
			if(text[text.Length - decimalPointIndexFromRight - 1] != separator[0])
				return text;
			StringBuilder result = new StringBuilder();
			result.Append(text.Substring(0, text.Length - decimalPointIndexFromRight));
			int layoutStringFrom = decimalPointIndex + 1;
			int textFrom = text.Length - decimalPointIndexFromRight;
			int n = Math.Min(formatString.Length - layoutStringFrom, text.Length - textFrom);
			int layoutStringTo = layoutStringFrom + n - 1;
			int textTo = textFrom + n - 1;
			int layoutStringIndex = layoutStringFrom;
			int textIndex = textFrom;
			while(layoutStringIndex <= layoutStringTo) {
				char chr = text[textIndex];
				if(!Char.IsDigit(chr)) {
					result.Append(text.Substring(textIndex));
					return result.ToString();
				}
				if(chr != '0' || formatCode[layoutStringIndex] != '#')
					result.Append(chr);
				layoutStringIndex++;
				textIndex++;
			}
			if(textTo + 1 < text.Length)
				result.Append(text.Substring(textTo + 1));
			return result.ToString();
		}
		string MergeBaseDateTimeResults(string firstResult, string secondResult) {
			StringBuilder primaryResult = new StringBuilder(firstResult);
			StringBuilder secondaryResult = new StringBuilder(secondResult);
			return MergeBaseDateTimeResults(primaryResult, secondaryResult);
		}
		/// <summary>
		/// Equal lengths are compared left to right in one pass. Unequal lengths are compared from
		/// the left up to the shorter length, and from the right as well if that pass stopped
		/// early.
		/// </summary>
		string MergeBaseDateTimeResults(StringBuilder primaryResult, StringBuilder secondaryResult) {
			if(primaryResult.Length == secondaryResult.Length) {
				MergeBaseDateTimeResults(primaryResult, secondaryResult, 0, primaryResult.Length, 1, 0);
			}
			else {
				int minLength = Math.Min(primaryResult.Length, secondaryResult.Length);
				int diffIndex = MergeBaseDateTimeResults(primaryResult, secondaryResult, 0, minLength, 1, 0);
				// From the right, the secondary index is shifted by the difference in length.
				if (diffIndex != minLength)
					MergeBaseDateTimeResults(primaryResult, secondaryResult, primaryResult.Length - 1, Math.Max(diffIndex, primaryResult.Length - minLength - 1), -1, secondaryResult.Length - primaryResult.Length);
			}
			return primaryResult.ToString();
		}
		/// <summary>
		/// Edits primaryResult in place. Returns the index of the first difference other than 1
		/// against 2, or to if there is none.
		/// </summary>
		int MergeBaseDateTimeResults(StringBuilder primaryResult, StringBuilder secondaryResult, int from, int to, int step, int secondaryOffset) {
			for(int i = from; i != to; i += step) {
				if(primaryResult[i] != secondaryResult[i + secondaryOffset]) {
					if(primaryResult[i] == '1' && secondaryResult[i + secondaryOffset] == '2')
						primaryResult[i] = '0';
					else
						return i;
				}
			}
			return to;
		}
		/// <summary>
		/// Lowercases D and Y because .NET knows only "d" and "y" as day and year specifiers. M, m,
		/// H, h and s keep their case.
		/// </summary>
		protected string FormatCodeToFormatStringDateTime(string formatCode) {
			string result = formatCode;
			result = result.Replace("@", String.Empty); 
			result = result.Replace('D', 'd');
			result = result.Replace('Y', 'y'); 
			return result;
		}
		protected string FormatCodeToFormatStringNumeric(string formatCode) {
			return formatCode.Replace("@", String.Empty); 
		}
		/// <summary>
		/// Copies every field, isReady included, so the copy needs no new Initialize call.
		/// </summary>
		protected void CopyFrom(NumberFormatBase value) {
			id = value.Id;
			formatCode = value.FormatCode;
			formatCodeFixedForDecimal = value.formatCodeFixedForDecimal;
			isDateTimeFormat = value.IsDateTimeFormat;
			isInsignificantZerosPlaceholder = value.isInsignificantZerosPlaceholder;
			isTextFormat = value.isTextFormat;
			is12HourFormat = value.Is12HourTime;
			decimalPointIndex = value.decimalPointIndex;
			hasOptionalDigitsAfterDecimalPoint = value.hasOptionalDigitsAfterDecimalPoint;
			containsNumericSpecifiers = value.containsNumericSpecifiers;
			hasMilliseconds = value.hasMilliseconds;
			isReady = value.isReady;
		}
		/// <summary>
		/// Matches the exact runtime type only; derived types don't match.
		/// </summary>
		public bool SearchForSpecificProviderType(Type type) {
			return GetType() == type;
		}
		public bool IsEnclosedInParentheses() {
			return NumberFormat.EnclosedInParentheses(FormatCode);
		}
		/// <summary>
		/// The displayed text is parsed back, so the result is the value as shown. If parsing
		/// fails, spaces and parentheses are trimmed and parsing is tried again. The sign is then
		/// restored, so a display of "(1,235)" for -1234.6 gives -1235 if "1,235" parses as 1235.
		/// Any failure returns the input value.
		/// </summary>
		public virtual VariantValue Round(VariantValue value, WorkbookDataContext context) {
			if(!value.IsNumeric)
				return value;
			if(!SupportsRound)
				return value;
			NumberFormatResult rawResult = Format(value, context, NumberFormatParameters.Empty);
			if(rawResult.IsError)
				return value;
			VariantValue renderedResult = rawResult.Text;
			try {
				VariantValue numericResult = renderedResult.ToNumeric(context, true);
				if(!numericResult.IsNumeric) {
					renderedResult = TryToCorrectTextValue(renderedResult, context);
					numericResult =  renderedResult.ToNumeric(context, true);
				}
				if(numericResult.IsNumeric) {
					if (Math.Sign(value.NumericValue) != Math.Sign(numericResult.NumericValue))
						numericResult.NumericValue = -numericResult.NumericValue;
					return numericResult;
				}
				else
					return value;
			}
			catch {
				return value;
			}
		}
		VariantValue TryToCorrectTextValue(VariantValue textValue, WorkbookDataContext context) {
			string stringValue = textValue.ToText(context).InlineTextValue;
			// Each Trim removes only the given characters from the ends, in this order, so " (5) "
			// becomes "(5)", then "5)", then "5".
			stringValue = stringValue.Trim(new char[] {' '});
			stringValue = stringValue.Trim(new char[] {'('});
			stringValue = stringValue.Trim(new char[] {')'}); 
			return stringValue;
		}
		public virtual bool SupportsRound { get { return IsNumeric && containsNumericSpecifiers && !IsText && !IsFraction; } }
	}
	#endregion
	#region PredefinedNumberFormat
	/// <summary>
	/// Differs from NumberFormat only by reporting itself as non-custom.
	/// </summary>
	public class PredefinedNumberFormat : NumberFormat {
		public PredefinedNumberFormat(int id, string formatCode)
			: base(id, formatCode) {
		}
		public override bool IsCustom { get { return false; } }
	}
	#endregion
	#region CultureDependentPredefinedNumberFormat (abstract class)
	public abstract class CultureDependentPredefinedNumberFormat : PredefinedNumberFormat {
		#region Static Members
		/// <summary>
		/// Separator characters that the Skip and Find helpers step over or look for.
		/// </summary>
		static readonly List<char> delimiterChars = new List<char>(new char[] { '-', '.', '/', ' ' });
		#endregion
		protected abstract Dictionary<CultureInfo, NumberFormat> FormatTable { get; set; }
		protected CultureDependentPredefinedNumberFormat(int id, string formatCode)
			: base(id, formatCode) {
		}
		public override NumberFormatResult Format(VariantValue value, WorkbookDataContext context, NumberFormatParameters parameters) {
			// Created lazily because the concrete tables are [ThreadStatic] and start out null on
			// each thread.
			if(FormatTable == null)
				FormatTable = new Dictionary<CultureInfo, NumberFormat>();
			NumberFormat format;
			if(!FormatTable.TryGetValue(context.Culture, out format)) {
				format = CreateNumberFormat(context.Culture);
				FormatTable.Add(context.Culture, format);
			}
			// Formatting always uses the culture-built format, never this instance's own code.
			return format.Format(value, context, parameters);
		}
		protected abstract NumberFormat CreateNumberFormat(CultureInfo culture);
		protected static int SkipDelimitersAtLeft(string pattern, int index) {
			return SkipCharsAtLeft(pattern, index, delimiterChars);
		}
		protected static int SkipDelimitersAtRight(string pattern, int index) {
			return SkipCharsAtRight(pattern, index, delimiterChars);
		}
		/// <summary>
		/// Returns the index of the first character right of index that is not in chars, or index
		/// itself if only such characters follow. In "dd/MM" with index 1 it returns 3.
		/// </summary>
		protected static int SkipCharsAtLeft(string pattern, int index, List<char> chars) {
			for(int i = index + 1; i < pattern.Length; i++) {
				if(!chars.Contains(pattern[i]))
					return i;
			}
			return index;
		}
		/// <summary>
		/// Mirror of SkipCharsAtLeft: moves leftwards and returns index itself if only skipped
		/// characters lie before it.
		/// </summary>
		protected static int SkipCharsAtRight(string pattern, int index, List<char> chars) {
			for(int i = index - 1; i >= 0; i--) {
				if(!chars.Contains(pattern[i]))
					return i;
			}
			return index;
		}
		protected static char FindDelimiterCharFromRight(string pattern) {
			for(int i = pattern.Length - 1; i >= 0; i--) {
				if(delimiterChars.Contains(pattern[i]))
					return pattern[i];
			}
			// '\0' means the pattern holds none of the delimiter characters.
			return '\0';
		}
	}
	#endregion
	#region CurrencyCultureDependentNumberFormat
	public abstract class CurrencyCultureDependentNumberFormat : CultureDependentPredefinedNumberFormat {
		/// <summary>
		/// Sixteen entries, indexed like positivePatterns by CurrencyNegativePattern.
		/// </summary>
		static readonly string[] negativePatterns = new string[]{
			"({1}{0})",
			"{2}{1}{0}",
			"{1}{2}{0}",
			"{1}{0}{2}",

			"({0}{1})",
			"{2}{0}{1}",
			"{0}{2}{1}",
			"{0}{1}{2}",
	
			"{2}{0} {1}",
			"{2}{1} {0}",
			"{0} {1}{2}",
			"{1} {0}{2}",
			"{1} {2}{0}",

			"{0}{2} {1}",
			"({1} {0})",
			"({0} {1})",

		};
		static readonly string[] positivePatterns = new string[]{ 
			"_({1}{0}_)",
			"_{2}{1}{0}",
			"{1}_{2}{0}",
			"{1}{0}_{2}",

			"_({0}{1}_)",
			"_{2}{0}{1}",
			"{0}_{2}{1}",
			"{0}{1}_{2}",
	
			"_{2}{0} {1}",
			"_{2}{1} {0}",
			"{0} {1}_{2}",
			"{1} {0}_{2}",
			"{1} _{2}{0}",

			"{0}_{2} {1}",
			"_({1} {0}_)",
			"_({0} {1}_)",
		};
		/// <summary>
		/// Number part that is put into both patterns as {0}.
		/// </summary>
		readonly string singleNumberFormatCode;
		/// <summary>
		/// Put only in front of the negative section; empty means no color.
		/// </summary>
		readonly string negativeColorPrefix;
		protected CurrencyCultureDependentNumberFormat(int id, string primaryFormatCode,
			string singleNumberFormatCode, string negativeColorPrefix)
			: base(id, primaryFormatCode) {
			this.singleNumberFormatCode = singleNumberFormatCode;
			this.negativeColorPrefix = negativeColorPrefix;
		}
		protected override NumberFormat CreateNumberFormat(CultureInfo culture) {
			NumberFormatInfo cultureInfo = culture.NumberFormat;
			// The symbol is quoted so that a '.' or another format character in it stays literal.
			string currencySymbol = "\"" + cultureInfo.CurrencySymbol + "\"";
			StringBuilder result = new StringBuilder();
			// CurrencyNegativePattern (0..15) picks both patterns, clamped into range. {0} is the
			// number code, {1} the symbol, {2} the negative sign. "_x" reserves the width of x, so
			// positive amounts line up with negatives; e.g. pattern 0 with "$" gives
			// _("$"#,##0_);("$"#,##0).
			result.AppendFormat(positivePatterns[Math.Max(0, Math.Min(positivePatterns.Length - 1, cultureInfo.CurrencyNegativePattern))],
				singleNumberFormatCode, currencySymbol, cultureInfo.NegativeSign);
			// ';' separates the positive section from the negative one.
			result.Append(';');
			result.Append(negativeColorPrefix);
			result.AppendFormat(negativePatterns[Math.Max(0, Math.Min(negativePatterns.Length - 1, cultureInfo.CurrencyNegativePattern))],
				singleNumberFormatCode, currencySymbol, cultureInfo.NegativeSign);
			// Built with id 0; the caller caches it per culture.
			return new NumberFormat(0, result.ToString());
		}
	}
	#endregion
	public class CurrencyCultureDependentNumberFormat5 : CurrencyCultureDependentNumberFormat {
		/// <summary>
		/// Each thread and each subclass gets its own cache, shared by all instances of that class
		/// on that thread. The field starts null on every thread, which Format handles.
		/// </summary>
		[ThreadStatic]
		static Dictionary<CultureInfo, NumberFormat> formatTable;
		public CurrencyCultureDependentNumberFormat5()
			: base(5, "_($#,##0_);($#,##0)", "#,##0", String.Empty) {
		}
		protected override Dictionary<CultureInfo, NumberFormat> FormatTable {
			get { return formatTable; }
			set { formatTable = value; }
		}
	}
	/// <summary>
	/// Like the id 5 format, but the negative section gets "[Red]".
	/// </summary>
	public class CurrencyCultureDependentNumberFormat6 : CurrencyCultureDependentNumberFormat {
		[ThreadStatic]
		static Dictionary<CultureInfo, NumberFormat> formatTable;
		public CurrencyCultureDependentNumberFormat6()
			: base(6, "_($#,##0_);[Red]($#,##0)", "#,##0", "[Red]") {
		}
		protected override Dictionary<CultureInfo, NumberFormat> FormatTable {
			get { return formatTable; }
			set { formatTable = value; }
		}
	}
	/// <summary>
	/// Like the id 5 format, but with two decimal places.
	/// </summary>
	public class CurrencyCultureDependentNumberFormat7 : CurrencyCultureDependentNumberFormat {
		[ThreadStatic]
		static Dictionary<CultureInfo, NumberFormat> formatTable;
		public CurrencyCultureDependentNumberFormat7()
			: base(7, "_($#,##0.00_);($#,##0.00)", "#,##0.00", String.Empty) {
		}
		protected override Dictionary<CultureInfo, NumberFormat> FormatTable {
			get { return formatTable; }
			set { formatTable = value; }
		}
	}
	/// <summary>
	/// Two decimal places, with a "[Red]" negative section.
	/// </summary>
	public class CurrencyCultureDependentNumberFormat8 : CurrencyCultureDependentNumberFormat {
		[ThreadStatic]
		static Dictionary<CultureInfo, NumberFormat> formatTable;
		public CurrencyCultureDependentNumberFormat8()
			: base(8, "_($#,##0.00_);[Red]($#,##0.00)", "#,##0.00", "[Red]") {
		}
		protected override Dictionary<CultureInfo, NumberFormat> FormatTable {
			get { return formatTable; }
			set { formatTable = value; }
		}
	}
}
