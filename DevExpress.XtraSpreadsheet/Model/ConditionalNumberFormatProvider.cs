/*
 * Chooses one section provider per value and routes Format and Round to it. The abstract base
 * defines the routing, and its subclasses decide the choice in CalculateActualFormatProvider.
 * DefaultConditionalNumberFormatProvider makes the choice from an ordered list of sections:
 * positive, negative, zero and text. Its type flags always report false and ignore writes.
 */
using System;
namespace DevExpress.XtraSpreadsheet.Model {
	#region ConditionalNumberFormatProvider
	public abstract class ConditionalNumberFormatProvider : INumberFormatProvider {
		#region Properties
		/// <summary>
		/// Reports no format code of its own.
		/// </summary>
		public string FormatCode { get { return string.Empty; } }
		public bool SupportsRound {
			get { return true; }
		}
		public abstract bool IsDateTime { get; set; }
		public abstract bool Is12HourTime { get; set; }
		public abstract bool IsFraction { get; set; }
		public abstract bool IsNumeric { get; set; }
		public abstract bool IsNumericNoFraction { get; set; }
		public abstract bool IsText { get; set; }
		public abstract bool HasMilliseconds { get; set; }
		#endregion
		protected abstract INumberFormatProvider CalculateActualFormatProvider(VariantValue value, WorkbookDataContext context);
		public NumberFormatResult Format(VariantValue value, WorkbookDataContext context, NumberFormatParameters parameters) {
			INumberFormatProvider actual = CalculateActualFormatProvider(value, context);
			// A text value that reaches a non-text section is returned as its plain string from
			// the string table, without formatting.
			if (value.IsText && !actual.IsText)
				return new NumberFormatResult() { Text = value.GetTextValue(context.StringTable)  };
			return actual.Format(value, context, parameters);
		}
		public VariantValue Round(VariantValue value, WorkbookDataContext context) {
			return CalculateActualFormatProvider(value, context).Round(value, context);
		}
		public abstract bool SearchForSpecificProviderType(Type type);
		public abstract bool IsEnclosedInParentheses();
	}
	#endregion
	#region DefaultConditionalNumberFormatProvider
	public class DefaultConditionalNumberFormatProvider : ConditionalNumberFormatProvider {
		/// <summary>
		/// Sections are filled by callers through Providers, and their position in the list decides
		/// which values they format.
		/// </summary>
		readonly System.Collections.Generic.List<INumberFormatProvider> providers = new System.Collections.Generic.List<INumberFormatProvider>();
		public System.Collections.Generic.IList<INumberFormatProvider> Providers { get { return providers; } }
		#region Properties
		public override bool IsDateTime { get { return false; } set { } }
		public override bool Is12HourTime				{ get { return false; } set { } }
		public override bool IsFraction { get { return false; } set { } }
		public override bool IsNumeric { get { return false; } set { } }
		public override bool IsNumericNoFraction { get { return false; } set { } }
		public override bool IsText { get { return false; } set { } }
		public override bool HasMilliseconds { get { return false; } set { } }
		#endregion
		protected override INumberFormatProvider CalculateActualFormatProvider(VariantValue value, WorkbookDataContext context) {
			int count = this.providers.Count;
			// With a single section every number uses it, negatives included; a non-numeric value
			// sent to a numeric section goes to the empty provider, which prints the value's own
			// text.
			if (count == 1) {
				if (!value.IsNumeric && providers[0].IsNumeric)
					return EmptyNumberFormatProvider.Instance;
				return this.providers[0]; 
			}
			// With two sections, -5 goes to section 1, while 0 and 5 go to section 0; every
			// non-numeric value goes to the empty provider.
			if (count == 2) {
				if (!value.IsNumeric)
					return EmptyNumberFormatProvider.Instance;
				if (value.NumericValue < 0) 
					return providers[1];
				else
					return providers[0];
			}
			// With three or more sections, -5 goes to section 1, 0 to section 2 and 7 to section
			// 0; non-numeric values use section 3 when a fourth section exists.
			if (count >= 3) {
				if (!value.IsNumeric) {
					if (count >= 4)
						return providers[3];
					return EmptyNumberFormatProvider.Instance;
				}
				if (value.NumericValue < 0)
					return providers[1];
				else if (value.NumericValue == 0)
					return providers[2];
				return providers[0];
			}
			// Reached only when the list is empty.
			if (!value.IsNumeric)
				return EmptyNumberFormatProvider.Instance;
			return providers[0];
		}
		/// <summary>
		/// True if this object is of the type or any section contains it, searching recursively
		/// through wrappers.
		/// </summary>
		public override bool SearchForSpecificProviderType(Type type) {
			if (GetType() == type)
				return true;
			int count = providers.Count;
			for (int i = 0; i < count; i++) {
				if (providers[i].SearchForSpecificProviderType(type))
					return true;
			}
			return false;
		}
		/// <summary>
		/// True only for a non-empty list whose every section is enclosed in parentheses; an empty
		/// list gives false.
		/// </summary>
		public override bool IsEnclosedInParentheses() {
			int count = providers.Count;
			if (count <= 0)
				return false;
			for (int i = 0; i < count; i++) {
				if (!providers[i].IsEnclosedInParentheses())
					return false;
			}
			return true;
		}
	}
	#endregion
}
