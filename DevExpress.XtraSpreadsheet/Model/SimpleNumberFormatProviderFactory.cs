/*
 * Turns one number format section into a ConcatenateNumberFormatProvider whose Providers list
 * interleaves recognized pieces with leftover text pieces. Each factory's regex is matched inside
 * every still-unparsed piece, and each hit replaces that piece with the text before it, the new
 * provider and the text after it. The appendFakeProviders field picks the type of those leftover
 * text pieces, so it is set before each batch of CreateProviders calls. Date-time sections then
 * get month/minute disambiguation and elapsed-time rounding; numeric sections may collapse back
 * into one NumberFormatBase.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using DevExpress.XtraSpreadsheet.Localization;

namespace DevExpress.XtraSpreadsheet.Model {
	public class SimpleNumberFormatProviderFactory {
		/// <summary>
		/// True during the first batch of factories, so leftover text becomes
		/// FakeNumberFormatProvider pieces; false afterwards, so later splits emit
		/// NumberFormatBase(-1, ...) pieces.
		/// </summary>
		bool appendFakeProviders;
		/// <summary>
		/// Id 14 skips parsing and yields a single system short date provider. Otherwise the whole
		/// code starts as one fake piece and factories run in this fixed order; only
		/// NumberFormatBase or fake pieces are split again.
		/// </summary>
		public INumberFormatProvider Create(string formatCode, int id) {
			ConcatenateNumberFormatProvider provider = new ConcatenateNumberFormatProvider();
			IList<INumberFormatProvider> result = provider.Providers;
			if (id == 14) {
				result.Clear();
				result.Add(new SystemShortDateFormatProvider());
				provider.CalculateFormats();
				return provider;
			}
			result.Add(new FakeNumberFormatProvider(formatCode));
			this.appendFakeProviders = true;
			CreateProviders(result, new CurrencyAndLanguageInfoFormatProviderFactory());
			CreateProviders(result, new CurrencyFormatProviderFactory());
			CurrencyAndLanguageInfoFormatProvider languageInfoProvider = FindCurrencyAndLanguageInfoFormatProvider(result);
			DateTimeFormatProvider systemDateTimeProvider = CalculateSystemDateTimeProvider(languageInfoProvider);
			// A system long date or long time language tag replaces the whole section with that
			// system provider, discarding every other piece.
			if (systemDateTimeProvider != null) {
				result.Clear();
				result.Add(systemDateTimeProvider);
				provider.CalculateFormats();
				return provider;
			}
			// Null when there is no language tag; otherwise built from the low 16 bits of its
			// LanguageInfo.
			provider.Culture = CalculateSpecificCulture(languageInfoProvider);
			CreateProviders(result, new ExplicitTextFormatProviderFactory());
			CreateProviders(result, new ExplicitSymbolFormatProviderFactory());
			CreateProviders(result, new SymbolSpaceNumberFormatProviderFactory());
			CreateProviders(result, new SymbolFillNumberFormatProviderFactory());
			CreateProviders(result, TimeDesignatorNumberFormatProviderFactory.UppercaseAmPm);
			CreateProviders(result, TimeDesignatorNumberFormatProviderFactory.LowercaseAmPm);
			CreateProviders(result, TimeDesignatorNumberFormatProviderFactory.UppercaseAP);
			CreateProviders(result, TimeDesignatorNumberFormatProviderFactory.LowercaseAP);
			CreateProviders(result, new ElapsedHoursFormatProviderFactory());
			CreateProviders(result, new ElapsedMinutesFormatProviderFactory());
			CreateProviders(result, new ElapsedSecondsFormatProviderFactory());
			CreateProviders(result, new FractionImplicitDivisorFormatProviderFactory());
			CreateProviders(result, new FractionExplicitDivisorFormatProviderFactory());
			CreateProviders(result, new DayOfWeekFormatProviderFactory());
			CreateProviders(result, new FullMonthFormatProviderFactory());
			CreateProviders(result, new FirstLetterOfMonthFormatProviderFactory());
			this.appendFakeProviders = false;
			// Pieces are replaced in place, so the count stays fixed; no fake piece remains when
			// CalculateFormats runs.
			int count = result.Count;
			for (int i = 0; i < count; i++) {
				FakeNumberFormatProvider fakeProvider = result[i] as FakeNumberFormatProvider;
				if (fakeProvider != null)
					 result[i] = new NumberFormatBase(-1, fakeProvider.FormatCode);
			}
			provider.CalculateFormats();
			// CalculateFormats runs before IsDateTime and Is12HourTime are read, and again after
			// the date-time steps reshape the list.
			if (provider.IsDateTime) {
				ProcessMonthAndMinutesSpecifiers(result, provider.Is12HourTime);
				CreateProviders(result, new MonthFormatProviderFactory());
				CreateProviders(result, new MillisecondsNumberFormatProviderFactory());
				// Comes after the millisecond factory and scans the list for
				// MillisecondsFormatProvider pieces.
				SetupElapsedTimeProviders(result);
				provider.CalculateFormats();
			}
			else {
				CreateProviders(result, new NumberWithTrailingThousandsSeparatorsFormatProviderFactory());
				// If the composed provider can become one complex numeric format, all pieces are
				// dropped and the whole code is kept under the caller's id.
				if (provider.CanBeConvertedToComplexNumericFormatProvider()) {
					result.Clear();
					result.Add(new NumberFormatBase(id, formatCode));
				}
				else
					provider.ReplaceTrailingNumberFormats();
			}
			return provider;
		}
		/// <summary>
		/// Every elapsed-time piece gets the longest millisecond format string length in the list,
		/// or 0 if there is none. Example: lengths 2 and 3 give 3 to each.
		/// </summary>
		void SetupElapsedTimeProviders(IList<INumberFormatProvider> providers) {
			IList<ElapsedTimeFormatProvider> elapsedTimeProviders = ObtainElapsedTimeProviders(providers);
			if (elapsedTimeProviders.Count <= 0)
				return;
			int hasMilliseconds = CalculateHasMilliseconds(providers);
			int count = elapsedTimeProviders.Count;
			for (int i = 0; i < count; i++)
				elapsedTimeProviders[i].ApplyRoundingParameters(hasMilliseconds);
		}
		IList<ElapsedTimeFormatProvider> ObtainElapsedTimeProviders(IList<INumberFormatProvider> providers) {
			List<ElapsedTimeFormatProvider> result = new List<ElapsedTimeFormatProvider>();
			int count = providers.Count;
			for (int i = 0; i < count; i++) {
				ElapsedTimeFormatProvider elapsedTimeProvider = providers[i] as ElapsedTimeFormatProvider;
				if (elapsedTimeProvider != null)
					result.Add(elapsedTimeProvider);
			}
			return result;
		}
		int CalculateHasMilliseconds(IList<INumberFormatProvider> providers) {
			int result = 0;
			int count = providers.Count;
			for (int i = 0; i < count; i++) {
				MillisecondsFormatProvider millisecondsProvider = providers[i] as MillisecondsFormatProvider;
				if (millisecondsProvider != null)
					result = Math.Max(result, millisecondsProvider.MilliSecondsFormatString.Length);
			}
			return result;
		}
		CurrencyAndLanguageInfoFormatProvider FindCurrencyAndLanguageInfoFormatProvider(IList<INumberFormatProvider> providers) {
			int count = providers.Count;
			for (int i = 0; i < count; i++) {
				CurrencyAndLanguageInfoFormatProvider languageInfoProvider = providers[i] as CurrencyAndLanguageInfoFormatProvider;
				if (languageInfoProvider != null)
					return languageInfoProvider;
			}
			return null;
		}
		/// <summary>
		/// Only the two system constants produce a provider; any other tag, or none, returns null
		/// and normal parsing continues.
		/// </summary>
		DateTimeFormatProvider CalculateSystemDateTimeProvider(CurrencyAndLanguageInfoFormatProvider languageInfoProvider) {
			if (languageInfoProvider == null)
				return null;
			if (languageInfoProvider.LanguageInfo == CurrencyAndLanguageInfoFormatProvider.SystemLongDate)
				return new SystemLongDateFormatProvider();
			if (languageInfoProvider.LanguageInfo == CurrencyAndLanguageInfoFormatProvider.SystemLongTime)
				return new SystemLongTimeFormatProvider();
			return null;
		}
		System.Globalization.CultureInfo CalculateSpecificCulture(CurrencyAndLanguageInfoFormatProvider languageInfoProvider) {
			if (languageInfoProvider == null)
				return null;
			return DevExpress.Utils.LanguageIdToCultureConverter.Convert(languageInfoProvider.LanguageInfo & 0xFFFF);
		}
		/// <summary>
		/// Walks backwards so inserting several pieces at i does not shift indices still to be
		/// visited. A piece with no match, or whose matches all give null, stays as it is.
		/// </summary>
		void CreateProviders(IList<INumberFormatProvider> providers, INumberFormatProviderFactory providerFactory) {
			for (int i = providers.Count - 1; i >= 0; i--) {
				INumberFormatProvider provider = providers[i];
				if (provider is NumberFormatBase || provider is FakeNumberFormatProvider) {
					IList<INumberFormatProvider> result = TryCreateProvider(provider.FormatCode, providerFactory);
					if (result != null && result.Count > 0) {
						providers.RemoveAt(i);
						InsertRange(providers, i, result);
					}
				}
			}
		}
		/// <summary>
		/// Example: accepted matches at index 2 and 7, each 3 long, in an 11-character code give:
		/// text 0-1, provider, text 5-6, provider, text 10. Returns null for empty input or no
		/// accepted match.
		/// </summary>
		IList<INumberFormatProvider> TryCreateProvider(string formatCode, INumberFormatProviderFactory providerFactory) {
			if (String.IsNullOrEmpty(formatCode))
				return null;
			MatchCollection matches = providerFactory.Pattern.Matches(formatCode);
			if (matches == null || matches.Count <= 0)
				return null;
			IList<INumberFormatProvider> result = null;
			int index = 0;
			int count = matches.Count;
			for (int i = 0; i < count; i++) {
				Match match = matches[i];
				if (match.Success) {
					INumberFormatProvider provider = providerFactory.Create(formatCode, match);
					if (provider != null) {
						if (result == null)
							result = new List<INumberFormatProvider>();
						index = InsertFormat(formatCode, result, index, provider, match.Index, match.Length);
					}
				}
			}
			return result;
		}
		/// <summary>
		/// index is where the previous accepted match ended. The last entry, the remainder after
		/// that match, is dropped and rebuilt as the gap before this match, the provider and the
		/// new remainder; empty gaps and remainders are skipped.
		/// </summary>
		int InsertFormat(string formatCode, IList<INumberFormatProvider> result, int index, INumberFormatProvider provider, int newIndex, int matchLength) {
			if (result.Count > 0)
				result.RemoveAt(result.Count - 1);
			if (newIndex > index) {
				if (this.appendFakeProviders)
					result.Add(new FakeNumberFormatProvider(formatCode.Substring(index, newIndex - index)));
				else
					result.Add(new NumberFormatBase(-1, formatCode.Substring(index, newIndex - index)));
			}
			result.Add(provider);
			if (newIndex + matchLength < formatCode.Length) {
				if (this.appendFakeProviders)
					result.Add(new FakeNumberFormatProvider(formatCode.Substring(newIndex + matchLength)));
				else
					result.Add(new NumberFormatBase(-1, formatCode.Substring(newIndex + matchLength)));
			}
			return newIndex + matchLength;
		}
		void InsertRange(IList<INumberFormatProvider> where, int startIndex, IList<INumberFormatProvider> what) {
			int count = what.Count;
			for (int i = 0; i < count; i++)
				where.Insert(startIndex + i, what[i]);
		}
		/// <summary>
		/// Joins all pieces' codes, rewrites month and minute letters over the whole string, then
		/// slices it back by the original lengths; for 24-hour sections every h becomes H.
		/// </summary>
		void ProcessMonthAndMinutesSpecifiers(IList<INumberFormatProvider> providers, bool is12HourTime) {
			string formatCode = CreateFormatCode(providers);
			string newFormatCode = ProcessMonthAndMinutes(formatCode);
			if (!is12HourTime)
				newFormatCode = newFormatCode.Replace('h', 'H');
			ApplyNewFormatCode(newFormatCode, providers);
		}
		string CreateFormatCode(IList<INumberFormatProvider> providers) {
			StringBuilder builder = new StringBuilder();
			int count = providers.Count;
			for (int i = 0; i < count; i++)
				builder.Append(providers[i].FormatCode);
			return builder.ToString();
		}
		/// <summary>
		/// All m start as months (M) and all H as h. M letters after the first h are scanned
		/// forward, and those before the first s backward, becoming minutes (m) until another
		/// letter in formatDigits stops the scan. Example: mm:ss gives seconds index 3, and the
		/// backward scan from index 2 yields mm:ss; yyyy-mm-dd has no h or s and returns
		/// yyyy-MM-dd.
		/// </summary>
		protected internal string ProcessMonthAndMinutes(string formatCode) {
			string newFormatCode = formatCode.Replace('m', 'M');
			newFormatCode = newFormatCode.Replace('H', 'h');
			int hoursIndex = newFormatCode.IndexOf('h');
			int secondsIndex = newFormatCode.IndexOf('s');
			if (hoursIndex < 0 && secondsIndex < 0)
				return newFormatCode;
			if (hoursIndex >= 0 && secondsIndex >= 0) {
				if (hoursIndex < secondsIndex) {
					newFormatCode = ProcessMinutes(newFormatCode, hoursIndex, secondsIndex, 1, 'h');
					newFormatCode = ProcessMinutes(newFormatCode, secondsIndex - 1, hoursIndex, -1, 's');
				}
				else {
					newFormatCode = ProcessMinutes(newFormatCode, hoursIndex, newFormatCode.Length, 1, 'h');
					newFormatCode = ProcessMinutes(newFormatCode, secondsIndex - 1, -1, -1, 's');
				}
				return newFormatCode;
			}
			if (hoursIndex >= 0)
				return ProcessMinutes(newFormatCode, hoursIndex, newFormatCode.Length, 1, 'h');
			if (secondsIndex >= 0)
				return ProcessMinutes(newFormatCode, secondsIndex - 1, -1, -1, 's');
			return newFormatCode;
		}
		/// <summary>
		/// Visits from, from+step, ... up to but excluding to; ignoreChar and non-specifier
		/// characters are passed over.
		/// </summary>
		string ProcessMinutes(string formatCode, int from, int to, int step, char ignoreChar) {
			StringBuilder builder = new StringBuilder(formatCode);
			for (int i = from; i != to; i += step) {
				char currentChar = builder[i];
				if (currentChar == ignoreChar)
					continue;
				if (formatDigits.IndexOf(currentChar) >= 0) {
					if (currentChar != 'M')
						break;
					else
						builder[i] = 'm';
				}
			}
			return builder.ToString();
		}
		/// <summary>
		/// Each NumberFormatBase gets the slice at its running offset; other pieces still advance
		/// the offset, which stays aligned because the rewrite keeps the length.
		/// </summary>
		void ApplyNewFormatCode(string newFormatCode, IList<INumberFormatProvider> providers) {
			int count = providers.Count;
			int currentIndex = 0;
			for (int i = 0; i < count; i++) {
				string formatCode = providers[i].FormatCode;
				if (!String.IsNullOrEmpty(formatCode)) {
					NumberFormatBase numberFormat = providers[i] as NumberFormatBase;
					if (numberFormat != null)
						numberFormat.InnerFormatCode = newFormatCode.Substring(currentIndex, formatCode.Length);
				}
				currentIndex += formatCode.Length;
			}
		}
		/// <summary>
		/// Letters that ProcessMinutes treats as date/time specifiers.
		/// </summary>
		static readonly List<char> formatDigits = new List<char>(new char[] { 'm', 'M', 'd', 'y', 'h', 'H', 's' });
	}
}
