/*
 * Turns pieces of a spreadsheet number format code into formatter objects, one provider class per
 * kind of token, each paired with a factory that recognises that token. Each factory exposes a
 * static compiled Regex through Pattern. The caller matches it against a format code and hands the
 * code and the Match to Create, which cuts the relevant text out by index and builds a provider,
 * or returns null when the match does not fit. A provider's Format turns a VariantValue into a
 * NumberFormatResult: literal and currency providers emit fixed text whatever the value, the
 * date-part providers inherit from DateTimeFormatProvider and render in FormatCore, the
 * thousands-separator provider scales the number before delegating, and the general provider
 * switches on the value type. Providers keep only what their constructors store, and their flag
 * setters discard assignments, so each provider's flags are fixed for its lifetime.
 */
namespace DevExpress.XtraSpreadsheet.Model {
	#region SymbolSpaceFormatProvider
	/// <summary>
	/// Renders an underscore-padding token. The output is one space unless the caller disables
	/// spacing substitution.
	/// </summary>
	public class SymbolSpaceFormatProvider : INumberFormatProvider {
		public SymbolSpaceFormatProvider(string spaceSymbol) {
		}
		#region INumberFormatProvider Members
		public string FormatCode { get { return string.Empty; } }
		/// <summary>
		/// The setters here and on the other flags are empty, so assigning true has no effect and
		/// the getters keep reporting false.
		/// </summary>
		public bool IsDateTime { get { return false; } set { } }
		public bool Is12HourTime { get { return false; } set { } }
		public bool IsFraction { get { return false; } set { } }
		public bool IsNumeric { get { return false; } set { } }
		public bool IsNumericNoFraction { get { return false; } set { } }
		public bool IsText { get { return false; } set { } }
		public bool HasMilliseconds { get { return false; } set { } }
		public bool SupportsRound { get { return false; } }
		public NumberFormatResult Format(VariantValue value, WorkbookDataContext context, NumberFormatParameters parameters) {
			NumberFormatResult result = new NumberFormatResult();
			// When NoSpacingSubstitution is set, Text stays as the freshly constructed
			// NumberFormatResult left it, and no space is produced.
			if(!parameters.NoSpacingSubstitution)
				result.Text = " ";
			return result;
		}
		/// <summary>
		/// Returns the value untouched, consistent with SupportsRound being false.
		/// </summary>
		public VariantValue Round(VariantValue value, WorkbookDataContext context) {
			return value;
		}
		/// <summary>
		/// Exact type comparison, so a provider derived from this class would not match a query for
		/// this class.
		/// </summary>
		public bool SearchForSpecificProviderType(System.Type type) {
			return GetType() == type;
		}
		public bool IsEnclosedInParentheses() {
			return false;
		}
		#endregion
	}
	#endregion
	#region SymbolSpaceNumberFormatProviderFactory
	public class SymbolSpaceNumberFormatProviderFactory : INumberFormatProviderFactory {
		/// <summary>
		/// "_" followed by any one character except a newline. In "0_)" it matches "_)" at index 1.
		/// </summary>
		static readonly System.Text.RegularExpressions.Regex pattern = new System.Text.RegularExpressions.Regex("_.");
		#region INumberFormatProviderFactory Members
		public System.Text.RegularExpressions.Regex Pattern { get { return pattern; } }
		public INumberFormatProvider Create(string formatCode, System.Text.RegularExpressions.Match match) {
			// A failed Match has Length 0, so this turns a non-match into null; a successful match
			// of this pattern always has length 2.
			if(match.Length != 2)
				return null;
			// Takes the single character after the underscore; for "0_)" with Index 1 this is ")".
			return new SymbolSpaceFormatProvider(formatCode.Substring(match.Index + 1, 1));
		}
		#endregion
	}
	#endregion
	#region ExplicitSymbolFormatProvider
	/// <summary>
	/// Emits a backslash-escaped literal character, ignoring the value being formatted.
	/// </summary>
	public class ExplicitSymbolFormatProvider : INumberFormatProvider {
		string symbol;
		public ExplicitSymbolFormatProvider(string symbol) {
			this.symbol = symbol;
		}
		#region INumberFormatProvider Members
		public string FormatCode { get { return string.Empty; } }
		public bool IsDateTime { get { return false; } set { } }
		public bool Is12HourTime { get { return false; } set { } }
		public bool IsFraction { get { return false; } set { } }
		public bool IsNumeric { get { return false; } set { } }
		public bool IsNumericNoFraction { get { return false; } set { } }
		public bool IsText { get { return false; } set { } }
		public bool HasMilliseconds { get { return false; } set { } }
		public bool SupportsRound { get { return false; } }
		public NumberFormatResult Format(VariantValue value, WorkbookDataContext context, NumberFormatParameters parameters) {
			NumberFormatResult result = new NumberFormatResult();
			result.Text = symbol;
			return result;
		}
		public VariantValue Round(VariantValue value, WorkbookDataContext context) {
			return value;
		}
		public bool SearchForSpecificProviderType(System.Type type) {
			return GetType() == type;
		}
		public bool IsEnclosedInParentheses() {
			return false;
		}
		#endregion
	}
	#endregion
	#region ExplicitSymbolFormatProviderFactory
	public class ExplicitSymbolFormatProviderFactory : INumberFormatProviderFactory {
		/// <summary>
		/// The C# string holds the regex \\. so it matches a literal backslash plus any one
		/// character; "0\-" yields a match of length 2 at the backslash.
		/// </summary>
		static readonly System.Text.RegularExpressions.Regex pattern = new System.Text.RegularExpressions.Regex("\\\\.");
		#region INumberFormatProviderFactory Members
		public System.Text.RegularExpressions.Regex Pattern { get { return pattern; } }
		public INumberFormatProvider Create(string formatCode, System.Text.RegularExpressions.Match match) {
			if(match.Length != 2)
				return null;
			// Skips the backslash and keeps the escaped character, so the "\-" match gives a
			// provider whose symbol is "-".
			return new ExplicitSymbolFormatProvider(formatCode.Substring(match.Index + 1, 1));
		}
		#endregion
	}
	#endregion
	#region ExplicitTextFormatProvider
	/// <summary>
	/// Emits a quoted literal from the format code, whatever the value.
	/// </summary>
	public class ExplicitTextFormatProvider : INumberFormatProvider {
		string text;
		public ExplicitTextFormatProvider(string text) {
			this.text = text;
		}
		#region INumberFormatProvider Members
		public string FormatCode { get { return string.Empty; } }
		public bool IsDateTime { get { return false; } set { } }
		public bool Is12HourTime { get { return false; } set { } }
		public bool IsFraction { get { return false; } set { } }
		public bool IsNumeric { get { return false; } set { } }
		public bool IsNumericNoFraction { get { return false; } set { } }
		public bool IsText { get { return false; } set { } }
		public bool HasMilliseconds { get { return false; } set { } }
		public bool SupportsRound { get { return false; } }
		public NumberFormatResult Format(VariantValue value, WorkbookDataContext context, NumberFormatParameters parameters) {
			NumberFormatResult result = new NumberFormatResult();
			result.Text = text;
			return result;
		}
		public VariantValue Round(VariantValue value, WorkbookDataContext context) {
			return value;
		}
		public bool SearchForSpecificProviderType(System.Type type) {
			return GetType() == type;
		}
		public bool IsEnclosedInParentheses() {
			// Unlike the other literal providers here, whether the output counts as parenthesised
			// depends on the stored text, as judged by NumberFormat.EnclosedInParentheses.
			return NumberFormat.EnclosedInParentheses(text);
		}
		#endregion
	}
	#endregion
	#region ExplicitTextFormatProviderFactory
	public class ExplicitTextFormatProviderFactory : INumberFormatProviderFactory {
		/// <summary>
		/// A double quote, any run of non-quote characters, then a closing quote; in 0" kg" it
		/// matches the quoted part including both quotes.
		/// </summary>
		static readonly System.Text.RegularExpressions.Regex pattern = new System.Text.RegularExpressions.Regex("\"[^\"]*\"");
		#region INumberFormatProviderFactory Members
		public System.Text.RegularExpressions.Regex Pattern { get { return pattern; } }
		public INumberFormatProvider Create(string formatCode, System.Text.RegularExpressions.Match match) {
			// Guards against a failed match (Length 0); any successful match is at least the two
			// quote characters.
			if(match.Length < 2)
				return null;
			// Drops the opening and closing quotes: start after the first quote, length minus two.
			// A match of length 5 for " kg" quoted gives " kg", and an empty pair of quotes gives
			// an empty string.
			return new ExplicitTextFormatProvider(formatCode.Substring(match.Index + 1, match.Length - 2));
		}
		#endregion
	}
	#endregion
	#region CurrencyAndLanguageInfoFormatProvider
	/// <summary>
	/// Emits the currency text captured from a bracketed dollar token. The language number is only
	/// stored and exposed through LanguageInfo; Format never reads it.
	/// </summary>
	public class CurrencyAndLanguageInfoFormatProvider : INumberFormatProvider {
		public const int SystemLongDate = 0xf800;
		public const int SystemLongTime = 0xf400;
		string currencyString;
		int languageInfo;
		public CurrencyAndLanguageInfoFormatProvider(string currencyString, int languageInfo) {
			this.currencyString = currencyString;
			this.languageInfo = languageInfo;
		}
		/// <summary>
		/// Lets callers read the hexadecimal number parsed by the factory, or 0 when the bracket
		/// had no dash part.
		/// </summary>
		public int LanguageInfo { get { return languageInfo; } }
		#region INumberFormatProvider Members
		public string FormatCode { get { return string.Empty; } }
		public bool IsDateTime { get { return false; } set { } }
		public bool Is12HourTime { get { return false; } set { } }
		public bool IsFraction { get { return false; } set { } }
		public bool IsNumeric { get { return false; } set { } }
		public bool IsNumericNoFraction { get { return false; } set { } }
		public bool IsText { get { return false; } set { } }
		public bool HasMilliseconds { get { return false; } set { } }
		public bool SupportsRound { get { return false; } }
		public NumberFormatResult Format(VariantValue value, WorkbookDataContext context, NumberFormatParameters parameters) {
			NumberFormatResult result = new NumberFormatResult();
			result.Text = currencyString;
			return result;
		}
		public VariantValue Round(VariantValue value, WorkbookDataContext context) {
			return value;
		}
		public bool SearchForSpecificProviderType(System.Type type) {
			return GetType() == type;
		}
		public bool IsEnclosedInParentheses() {
			return false;
		}
		#endregion
	}
	#endregion
	#region CurrencyAndLanguageInfoFormatProviderFactory
	public class CurrencyAndLanguageInfoFormatProviderFactory : INumberFormatProviderFactory {
		/// <summary>
		/// Matches "[$", a currency run, a dash, one to eight hex digits, then "]". The greedy
		/// currency group takes everything up to the last dash that is still followed by hex digits
		/// and a bracket, so "[$a-b-1F]" gives currency "a-b" and language "1F".
		/// </summary>
		static readonly System.Text.RegularExpressions.Regex pattern = new System.Text.RegularExpressions.Regex(@"\[\$(?<currency>.*)-(?<languageInfo>[0-9a-fA-F]{1,8})\]");
		#region INumberFormatProviderFactory Members
		public System.Text.RegularExpressions.Regex Pattern { get { return pattern; } }
		public INumberFormatProvider Create(string formatCode, System.Text.RegularExpressions.Match match) {
			if(!match.Success)
				return null;
			System.Text.RegularExpressions.Group g = match.Groups["currency"];
			if(g == null)
				return null;
			System.Text.RegularExpressions.Group g2 = match.Groups["languageInfo"];
			if(g2 == null)
				return null;
			// Reads the hex digits by group position in the original code, which is the same text
			// as the group's value.
			string numStr = formatCode.Substring(g2.Index, g2.Length);
			int number;
			// Hex parsing fills all 32 bits, so "1A" gives 26 and an eight-digit "FFFFFFFF" gives
			// -1 rather than failing.
			if(!int.TryParse(numStr, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out number))
				return null;
			// The currency part may be empty, as in "[$-1A]", which yields a provider that emits
			// an empty string.
			return new CurrencyAndLanguageInfoFormatProvider(formatCode.Substring(g.Index, g.Length), number);
		}
		#endregion
	}
	#endregion
	#region CurrencyFormatProviderFactory
	public class CurrencyFormatProviderFactory : INumberFormatProviderFactory {
		/// <summary>
		/// This pattern also matches the language-tagged form; "[$X-1A]" would capture "X-1A" as
		/// the currency text.
		/// </summary>
		static readonly System.Text.RegularExpressions.Regex pattern = new System.Text.RegularExpressions.Regex(@"\[\$(?<currency>.*)\]");
		#region INumberFormatProviderFactory Members
		public System.Text.RegularExpressions.Regex Pattern { get { return pattern; } }
		public INumberFormatProvider Create(string formatCode, System.Text.RegularExpressions.Match match) {
			if(!match.Success)
				return null;
			System.Text.RegularExpressions.Group g = match.Groups["currency"];
			if(g == null)
				return null;
			// No language part is parsed here, so LanguageInfo is always 0 for providers from this
			// factory.
			return new CurrencyAndLanguageInfoFormatProvider(formatCode.Substring(g.Index, g.Length), 0);
		}
		#endregion
	}
	#endregion
	#region DayOfWeekFormatProvider
	/// <summary>
	/// Renders the day-of-week name for a date serial, using the d-run captured by the factory as a
	/// .NET custom format.
	/// </summary>
	public class DayOfWeekFormatProvider : DateTimeFormatProvider {
		string formatString;
		public DayOfWeekFormatProvider(string formatString) {
			this.formatString = formatString;
		}
		protected internal override NumberFormatResult FormatCore(VariantValue value, WorkbookDataContext context, NumberFormatParameters parameters) {
			NumberFormatResult result = new NumberFormatResult();
			// The serial is converted by the context's day-of-week conversion, then formatted
			// under context.Culture, so "ddd" gives the abbreviated name and "dddd" gives the full
			// name.
			result.Text = context.FromDateTimeSerialForDayOfWeek(value.NumericValue).ToString(formatString, context.Culture);
			return result;
		}
		public override bool SearchForSpecificProviderType(System.Type type) {
			return GetType() == type;
		}
		public override bool IsEnclosedInParentheses() {
			return false;
		}
	}
	#endregion
	#region DayOfWeekFormatProviderFactory
	public class DayOfWeekFormatProviderFactory : INumberFormatProviderFactory {
		static readonly System.Text.RegularExpressions.Regex pattern = new System.Text.RegularExpressions.Regex("d{3,}");
		#region INumberFormatProviderFactory Members
		public System.Text.RegularExpressions.Regex Pattern { get { return pattern; } }
		public INumberFormatProvider Create(string formatCode, System.Text.RegularExpressions.Match match) {
			if(!match.Success)
				return null;
			// Caps the captured run at four characters, so "ddddd" or longer behaves like "dddd"
			// (full name) while "ddd" stays abbreviated.
			return new DayOfWeekFormatProvider(formatCode.Substring(match.Index, System.Math.Min(4, match.Length)));
		}
		#endregion
	}
	#endregion
	#region FirstLetterOfMonthFormatProvider
	/// <summary>
	/// Renders only the first letter of the month name; its FormatCode is the fixed five-m token.
	/// </summary>
	public class FirstLetterOfMonthFormatProvider : DateTimeFormatProvider {
		public override string FormatCode { get { return "mmmmm"; } }
		protected internal override NumberFormatResult FormatCore(VariantValue value, WorkbookDataContext context, NumberFormatParameters parameters) {
			NumberFormatResult result = new NumberFormatResult();
			// Always starts from the full month name ("MMMM") in the context culture, then trims
			// it, so a name of "March" becomes "M".
			string text = context.FromDateTimeSerialForMonthName(value.NumericValue).ToString("MMMM", context.Culture);
			// Names of zero or one character are kept as they are, so Substring never runs on an
			// empty string.
			if(text.Length > 1)
				text = text.Substring(0, 1);
			result.Text = text;
			return result;
		}
		public override bool SearchForSpecificProviderType(System.Type type) {
			return GetType() == type;
		}
		public override bool IsEnclosedInParentheses() {
			return false;
		}
	}
	#endregion
	#region FirstLetterOfMonthFormatProviderFactory
	public class FirstLetterOfMonthFormatProviderFactory : INumberFormatProviderFactory {
		/// <summary>
		/// Exactly five lowercase m's; within a longer run it matches the first five.
		/// </summary>
		static readonly System.Text.RegularExpressions.Regex pattern = new System.Text.RegularExpressions.Regex("m{5}");
		#region INumberFormatProviderFactory Members
		public System.Text.RegularExpressions.Regex Pattern { get { return pattern; } }
		public INumberFormatProvider Create(string formatCode, System.Text.RegularExpressions.Match match) {
			// Ignores both arguments and never returns null, even for a failed Match.
			return new FirstLetterOfMonthFormatProvider();
		}
		#endregion
	}
	#endregion
	#region FullMonthFormatProvider
	/// <summary>
	/// Renders the full month name; FormatCode reports the captured run, but formatting always uses
	/// "MMMM".
	/// </summary>
	public class FullMonthFormatProvider : DateTimeFormatProvider {
		string actualFormatString;
		public FullMonthFormatProvider(string actualFormatString) {
			this.actualFormatString = actualFormatString;
		}
		public override string FormatCode { get { return actualFormatString; } }
		protected internal override NumberFormatResult FormatCore(VariantValue value, WorkbookDataContext context, NumberFormatParameters parameters) {
			NumberFormatResult result = new NumberFormatResult();
			result.Text = context.FromDateTimeSerialForMonthName(value.NumericValue).ToString("MMMM", context.Culture);
			return result;
		}
		public override bool SearchForSpecificProviderType(System.Type type) {
			return GetType() == type;
		}
		public override bool IsEnclosedInParentheses() {
			return false;
		}
	}
	#endregion
	#region FullMonthFormatProviderFactory
	public class FullMonthFormatProviderFactory : INumberFormatProviderFactory {
		/// <summary>
		/// Six or more lowercase m's, so runs longer than five go to the full-name provider instead
		/// of the first-letter one.
		/// </summary>
		static readonly System.Text.RegularExpressions.Regex pattern = new System.Text.RegularExpressions.Regex("m{6,}");
		#region INumberFormatProviderFactory Members
		public System.Text.RegularExpressions.Regex Pattern { get { return pattern; } }
		public INumberFormatProvider Create(string formatCode, System.Text.RegularExpressions.Match match) {
			if(!match.Success)
				return null;
			return new FullMonthFormatProvider(formatCode.Substring(match.Index, match.Length));
		}
		#endregion
	}
	#endregion
	#region MonthFormatProvider
	/// <summary>
	/// Renders a month using the captured uppercase run itself as the .NET custom format string.
	/// </summary>
	public class MonthFormatProvider : DateTimeFormatProvider {
		string actualFormatString;
		public MonthFormatProvider(string actualFormatString) {
			this.actualFormatString = actualFormatString;
		}
		public override string FormatCode { get { return actualFormatString; } }
		protected internal override NumberFormatResult FormatCore(VariantValue value, WorkbookDataContext context, NumberFormatParameters parameters) {
			NumberFormatResult result = new NumberFormatResult();
			// Any exception from the conversion or from formatting is caught and reported as an
			// error result showing "#".
			try {
				result.Text = context.FromDateTimeSerialForMonthName(value.NumericValue).ToString(actualFormatString, context.Culture);
			} catch {
				result.IsError = true;
				result.Text = "#";
			}
			return result;
		}
		public override bool SearchForSpecificProviderType(System.Type type) {
			return GetType() == type;
		}
		public override bool IsEnclosedInParentheses() {
			return false;
		}
	}
	#endregion
	#region MonthFormatProviderFactory
	public class MonthFormatProviderFactory : INumberFormatProviderFactory {
		/// <summary>
		/// Case-sensitive: only uppercase M runs of two to four match, so "MMMMM" matches its first
		/// four characters and lowercase runs are left to the other factories.
		/// </summary>
		static readonly System.Text.RegularExpressions.Regex pattern = new System.Text.RegularExpressions.Regex("M{2,4}");
		#region INumberFormatProviderFactory Members
		public System.Text.RegularExpressions.Regex Pattern { get { return pattern; } }
		public INumberFormatProvider Create(string formatCode, System.Text.RegularExpressions.Match match) {
			if(!match.Success)
				return null;
			return new MonthFormatProvider(formatCode.Substring(match.Index, match.Length));
		}
		#endregion
	}
	#endregion
	#region NumberWithTrailingThousandsSeparatorsFormatProvider
	/// <summary>
	/// Handles a number code that ends in thousands separators: the number is divided by a power of
	/// 1000 and then formatted with an inner NumberFormatBase built from the code without those
	/// trailing commas.
	/// </summary>
	public class NumberWithTrailingThousandsSeparatorsFormatProvider : INumberFormatProvider {
		readonly NumberFormatBase format;
		readonly double divisor;
		public NumberWithTrailingThousandsSeparatorsFormatProvider(string formatCode, double divisor) {
			this.format = new NumberFormatBase(-1, formatCode);
			this.divisor = divisor;
		}
		#region INumberFormatProvider Members
		public string FormatCode { get { return string.Empty; } }
		public bool IsDateTime { get { return false; } set { } }
		public bool Is12HourTime { get { return false; } set { } }
		public bool IsFraction { get { return false; } set { } }
		public bool IsNumeric { get { return true; } set { } }
		public bool IsNumericNoFraction { get { return false; } set { } }
		public bool IsText { get { return false; } set { } }
		public bool HasMilliseconds { get { return false; } set { } }
		public bool SupportsRound { get { return true; } }
		public NumberFormatResult Format(VariantValue value, WorkbookDataContext context, NumberFormatParameters parameters) {
			// Non-numeric values reach the inner format unscaled.
			if(!value.IsNumeric)
				return format.Format(value, context, parameters);
			// With divisor 1000000, 2500000 is passed on as 2.5 for the inner code to format.
			return format.Format(value.NumericValue / this.divisor, context, parameters);
		}
		public VariantValue Round(VariantValue value, WorkbookDataContext context) {
			if(!value.IsNumeric)
				return value;
			// Returns the scaled number rather than a rounded one, so a caller using Round sees
			// the same division that Format applies.
			return value.NumericValue / this.divisor;
		}
		public bool SearchForSpecificProviderType(System.Type type) {
			return GetType() == type;
		}
		public bool IsEnclosedInParentheses() {
			return false;
		}
		#endregion
	}
	#endregion
	#region NumberWithTrailingThousandsSeparatorsFormatProviderFactory
	public class NumberWithTrailingThousandsSeparatorsFormatProviderFactory : INumberFormatProviderFactory {
		/// <summary>
		/// The format group takes digit placeholders, commas, dots and further placeholders; the
		/// divisor group takes the commas after them, which must be followed by a run without
		/// placeholders or by the end. For "0.0,," the format is "0.0" and the divisor is ",,".
		/// </summary>
		static readonly System.Text.RegularExpressions.Regex pattern = new System.Text.RegularExpressions.Regex(@"(?<format>[?#0,]*\.*[?#0]*)(?<divisor>,+)([^?#0]+|$)");
		#region INumberFormatProviderFactory Members
		public System.Text.RegularExpressions.Regex Pattern { get { return pattern; } }
		public INumberFormatProvider Create(string formatCode, System.Text.RegularExpressions.Match match) {
			if(!match.Success)
				return null;
			System.Text.RegularExpressions.Group g = match.Groups["format"];
			if(g == null)
				return null;
			System.Text.RegularExpressions.Group g2 = match.Groups["divisor"];
			if(g2 == null)
				return null;
			string newFormatCode = formatCode.Substring(g.Index, g.Length);
			// One factor of 1000 per captured comma: ",," gives 1000000, and ",+" guarantees at
			// least one comma, so the divisor is at least 1000.
			double divisor = Pow(1000.0, g2.Length);
			return new NumberWithTrailingThousandsSeparatorsFormatProvider(newFormatCode, divisor);
		}
		#endregion
		/// <summary>
		/// Integer power by repeated multiplication; a power of zero or less leaves the result at
		/// 1.
		/// </summary>
		static double Pow(double value, int power) {
			double result = 1.0;
			for(int i = 0; i < power; i++)
				result *= value;
			return result;
		}
	}
	#endregion
	#region GeneralNumberFormatProvider
	/// <summary>
	/// Formats a value by its type with no format code: numbers go through GeneralFormatter, text
	/// and errors are shown as text, and empty or array values give an empty string.
	/// </summary>
	public class GeneralNumberFormatProvider : INumberFormatProvider {
		#region INumberFormatProvider Members
		public string FormatCode { get { return string.Empty; } }
		public bool IsDateTime { get { return false; } set { } }
		public bool Is12HourTime { get { return false; } set { } }
		public bool IsFraction { get { return false; } set { } }
		public bool IsNumeric { get { return false; } set { } }
		public bool IsNumericNoFraction { get { return false; } set { } }
		public bool IsText { get { return false; } set { } }
		public bool HasMilliseconds { get { return false; } set { } }
		public bool SupportsRound { get { return false; } }
		public bool SearchForSpecificProviderType(System.Type type) {
			return GetType() == type;
		}
		public bool IsEnclosedInParentheses() {
			return false;
		}
		public VariantValue Round(VariantValue value, WorkbookDataContext context) {
			return value;
		}
		public NumberFormatResult Format(VariantValue value, WorkbookDataContext context, NumberFormatParameters parameters) {
			NumberFormatResult result = new NumberFormatResult();
			switch(value.Type) {
				case VariantValueType.None:
					result.Text = string.Empty;
					break;
				case VariantValueType.Numeric:
					result.Text = FormatNumeric(value, context, parameters);
					break;
				case VariantValueType.Boolean:
					// Booleans are converted to text through the context first; if that conversion
					// itself yields an error, the error's name is shown instead.
					VariantValue textValue = value.ToText(context);
					if(textValue.IsError) {
						result.Text = FormatText(CellErrorFactory.GetErrorName(textValue.ErrorValue, context), context.Culture);
					}
					else
						result.Text = FormatText(textValue.InlineTextValue, context.Culture);
					break;
				case VariantValueType.InlineText:
					result.Text = FormatText(value.InlineTextValue, context.Culture);
					break;
				case VariantValueType.SharedString:
					// Shared strings are stored by reference, so the text is looked up in the
					// context's string table before display.
					result.Text = FormatText(value.GetTextValue(context.StringTable), context.Culture);
					break;
				case VariantValueType.Array:
					result.Text = string.Empty;
					break;
				case VariantValueType.Error:
					result.Text = FormatText(CellErrorFactory.GetErrorName(value.ErrorValue, context), context.Culture);
					break;
				default:
					// Any value type not listed above is treated as an internal error.
					DevExpress.Office.Utils.Exceptions.ThrowInternalException();
					break;
			}
			return result;
		}
		#endregion
		/// <summary>
		/// Returns the text exactly as given.
		/// </summary>
		public string FormatText(string text, System.Globalization.CultureInfo culture) {
			return text;
		}
		public string FormatNumeric(VariantValue value, WorkbookDataContext context, NumberFormatParameters parameters) {
			GeneralFormatter f = new GeneralFormatter(context.Culture);
			int maxLen;
			// Without a measurer the width limit defaults to 100 characters; with one, it is how
			// many maximum-width digits fit in the available width.
			if(parameters.Measurer == null)
				maxLen = 100;
			else
				maxLen = (int)System.Math.Floor(parameters.AvailableSpaceWidth / parameters.Measurer.MaxDigitWidth);
			return f.Format(value.NumericValue, maxLen);
		}
	}
	#endregion
}
