/*
 * Four concrete date/time providers that differ only in the culture pattern they format with: long
 * date, short date, long time, and short time with a trailing AM/PM designator removed. Each class
 * keeps its own static per-culture cache, shared by all of its instances, so the patterns of
 * different kinds never mix in one table. Their type search matches only the exact type.
 */
using System.Collections.Generic;
using System.Globalization;
using System;
namespace DevExpress.XtraSpreadsheet.Model {
	#region SystemLongDateFormatProvider
	public class SystemLongDateFormatProvider : SystemDateTimeFormatProvider {
		/// <summary>
		/// Static and shared by every instance of this class; the base FormatCore fills it lazily
		/// under a lock.
		/// </summary>
		static readonly Dictionary<CultureInfo, NumberFormatBase> formatTable = new Dictionary<CultureInfo, NumberFormatBase>();
		protected override System.Collections.Generic.Dictionary<CultureInfo, NumberFormatBase> FormatTable { get { return formatTable; } }
		protected override string GetPattern(WorkbookDataContext context) {
			return context.Culture.DateTimeFormat.LongDatePattern;
		}
		public override bool SearchForSpecificProviderType(Type type) {
			return this.GetType() == type;
		}
	}
	#endregion
	#region SystemShortDateFormatProvider
	public class SystemShortDateFormatProvider : SystemDateTimeFormatProvider {
		static readonly Dictionary<CultureInfo, NumberFormatBase> formatTable = new Dictionary<CultureInfo, NumberFormatBase>();
		protected override System.Collections.Generic.Dictionary<CultureInfo, NumberFormatBase> FormatTable { get { return formatTable; } }
		protected override string GetPattern(WorkbookDataContext context) {
			return context.Culture.DateTimeFormat.ShortDatePattern;
		}
		public override bool SearchForSpecificProviderType(Type type) {
			return this.GetType() == type;
		}
	}
	#endregion
	#region SystemLongTimeFormatProvider
	public class SystemLongTimeFormatProvider : SystemDateTimeFormatProvider {
		static readonly Dictionary<CultureInfo, NumberFormatBase> formatTable = new Dictionary<CultureInfo, NumberFormatBase>();
		protected override System.Collections.Generic.Dictionary<CultureInfo, NumberFormatBase> FormatTable { get { return formatTable; } }
		protected override string GetPattern(WorkbookDataContext context) {
			return context.Culture.DateTimeFormat.LongTimePattern;
		}
		public override bool SearchForSpecificProviderType(Type type) {
			return this.GetType() == type;
		}
	}
	#endregion
	#region SystemShortTimeNoTimeDesignatorFormatProvider
	public class SystemShortTimeNoTimeDesignatorFormatProvider : SystemDateTimeFormatProvider {
		static readonly Dictionary<CultureInfo, NumberFormatBase> formatTable = new Dictionary<CultureInfo, NumberFormatBase>();
		protected override System.Collections.Generic.Dictionary<CultureInfo, NumberFormatBase> FormatTable { get { return formatTable; } }
		protected override string GetPattern(WorkbookDataContext context) {
			var pattern = context.Culture.DateTimeFormat.ShortTimePattern;
			// For example "h:mm tt" becomes "H:mm", moving to a 24-hour clock, and "hh" becomes
			// "HH"; a pattern without a trailing " tt", such as "HH:mm", is returned as it is.
			if (pattern.EndsWith(" tt"))
				return pattern.Substring(0, pattern.Length - " tt".Length).Replace('h', 'H');
			return pattern;
		}
		public override bool SearchForSpecificProviderType(Type type) {
			return this.GetType() == type;
		}
	}
	#endregion
}
