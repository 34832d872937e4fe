/*
 * Wraps another number format provider so that every formatted result carries one fixed color,
 * while flags, rounding and the parentheses check pass straight through to the wrapped provider.
 * CreateNumberProvider is the entry point. It strips color tags such as [Red] or [Color3] from a
 * format code, builds a provider from the remaining text with SimpleNumberFormatProviderFactory,
 * and wraps that provider only when a named color was found. The parse steps share one
 * NumberFormatResult, whose Text and Color they rewrite in turn.
 */
using System;
using DevExpress.Utils;
using System.Drawing;
using System.Text.RegularExpressions;
namespace DevExpress.XtraSpreadsheet.Model {
	#region ColorNumberFormatProvider
	public class ColorNumberFormatProvider : INumberFormatProvider {
		readonly INumberFormatProvider provider;
		readonly Color color;
		public ColorNumberFormatProvider(INumberFormatProvider provider, Color color) {
			DevExpress.Utils.Guard.ArgumentNotNull(provider, "provider");
			this.provider = provider;
			this.color = color;
		}
		public Color Color { get { return color; } }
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
			NumberFormatResult result = this.provider.Format(value, context, parameters);
			// Overwrites whatever color the wrapped provider set, so this wrapper's color always
			// wins.
			result.Color = color;
			return result;
		}
		public VariantValue Round(VariantValue value, WorkbookDataContext context) {
			return provider.Round(value, context);
		}
		/// <summary>
		/// Checks its own type first and then asks the wrapped provider, so a type search sees
		/// through any chain of wrappers.
		/// </summary>
		public bool SearchForSpecificProviderType(Type type) {
			if (GetType() == type)
				return true;
			return provider.SearchForSpecificProviderType(type);
		}
		public static INumberFormatProvider CreateNumberProvider(string formatCode, int id) {
			NumberFormatResult formatInfo = new NumberFormatResult();
			formatInfo.Text = formatCode;
			// Mutates formatInfo in place; for example "[Red]0.00" leaves Text "0.00" and Color
			// Red, so the factory never sees the tag.
			ParseColorInfo(formatInfo);
			SimpleNumberFormatProviderFactory factory = new SimpleNumberFormatProviderFactory();
			INumberFormatProvider provider = factory.Create(formatInfo.Text, id);
			// Color stays at its default when no named tag matched, and in that case the bare
			// provider is returned unwrapped.
			if (DXColor.IsTransparentOrEmpty(formatInfo.Color))
				return provider;
			else
				return new ColorNumberFormatProvider(provider, formatInfo.Color);
		}
		/// <summary>
		/// Matches "[Color" plus one or more digits plus "]" in any letter case and captures the
		/// digits as "index".
		/// </summary>
		static readonly Regex indexedColorPattern = new Regex(@"\[Color(?<index>\d+)\]", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
		static void ParseColorInfo(NumberFormatResult formatInfo) {
			// Each call that finds its tag overwrites Color, so the order of these calls decides
			// the winner; "[Blue][Red]0" ends up Blue because Blue is handled after Red.
			RemoveColorFormattingString(formatInfo, "[Red]", DXColor.Red);
			RemoveColorFormattingString(formatInfo, "[Black]", DXColor.Black);
			RemoveColorFormattingString(formatInfo, "[White]", DXColor.White);
			RemoveColorFormattingString(formatInfo, "[Blue]", DXColor.Blue);
			RemoveColorFormattingString(formatInfo, "[Magenta]", DXColor.Magenta);
			RemoveColorFormattingString(formatInfo, "[Yellow]", DXColor.Yellow);
			RemoveColorFormattingString(formatInfo, "[Cyan]", DXColor.Cyan);
			RemoveColorFormattingString(formatInfo, "[Green]", DXColor.Green);
			// Indexed tags are handled last and only removed; Color keeps whatever a named tag
			// set.
			RemoveIndexedColorFormattingString(formatInfo);
		}
		static void RemoveIndexedColorFormattingString(NumberFormatResult formatInfo) {
			string text = formatInfo.Text;
			MatchCollection matches = indexedColorPattern.Matches(text);
			if (matches == null || matches.Count <= 0)
				return;
			// Walks the matches from last to first, because each match's Index was computed on the
			// original text and removing a later match leaves earlier positions valid.
			for (int i = matches.Count - 1; i >= 0; i--)
				RemoveIndexedColorFormattingString(formatInfo, matches[i]);
		}
		static void RemoveIndexedColorFormattingString(NumberFormatResult formatInfo, Match match) {
			if (!match.Success)
				return;
			Group indexGroup = match.Groups["index"];
			if (indexGroup == null)
				return;
			// The index is read back from the current text, which is still correct for this match
			// because only text after it has been removed so far.
			string indexStr = formatInfo.Text.Substring(indexGroup.Index, indexGroup.Length);
			int index;
			if (!int.TryParse(indexStr, out index))
				return;
			// Only numbers 1 to 56 are removed; a tag such as "[Color57]" stays in the text that
			// is passed to the factory.
			if (index < 1 || index > 56)
				return;
			formatInfo.Text = formatInfo.Text.Remove(match.Index, match.Length);
		}
		static void RemoveColorFormattingString(NumberFormatResult formatInfo, string colorString, Color color) {
			string format = formatInfo.Text;
			int index = 0;
			while (true) {
				// After a removal the search resumes at the same index, because the rest of the
				// string has shifted left; every occurrence is removed, in any case.
				index = format.IndexOf(colorString, index, StringComparison.InvariantCultureIgnoreCase);
				if (index < 0) {
					// The trimmed text is written back only once no further match exists.
					formatInfo.Text = format;
					return;
				}
				format = format.Remove(index, colorString.Length);
				formatInfo.Color = color;
			}
		}
		public bool IsEnclosedInParentheses() {
			return provider.IsEnclosedInParentheses();
		}
	}
	#endregion
}
