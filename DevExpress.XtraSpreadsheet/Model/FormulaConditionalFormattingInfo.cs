/*
 * Holds the settings of a formula-based conditional formatting rule. Equality and hashing look
 * only at the PackedData and Priority it inherits from ConditionalFormattingInfo. Clone makes a
 * new instance and fills it through CopyFrom. The overriding CopyFromCore checks the source type
 * and passes it to a typed overload, which forwards to the base copy. CreateDefault builds an
 * instance and resets it with SetToDefaults.
 */
using System;
using DevExpress.Office;
using DevExpress.Office.Model;
using DevExpress.Office.Utils;
using Marshal = System.Runtime.InteropServices.Marshal;
namespace DevExpress.XtraSpreadsheet.Model {
	public class FormulaConditionalFormattingInfo : ConditionalFormattingInfo, ICloneable<FormulaConditionalFormattingInfo>, ISupportsCopyFrom<FormulaConditionalFormattingInfo>, ISupportsSizeOf {
		#region HashUniqueModifier
		/// <summary>
		/// GetHashCode XORs in the hash of the type object, so different info classes with the same
		/// data are less likely to collide.
		/// </summary>
		static readonly int HashUniqueModifier = typeof(FormulaConditionalFormattingInfo).GetHashCode();
		#endregion
		protected override ConditionalFormattingInfo CloneCore() {
			FormulaConditionalFormattingInfo result = new FormulaConditionalFormattingInfo();
			result.CopyFrom(this);
			return result;
		}
		/// <summary>
		/// Typed overload reached after the type check below. It only forwards to the base copy,
		/// because this class adds no fields.
		/// </summary>
		protected void CopyFromCore(FormulaConditionalFormattingInfo value) {
			base.CopyFromCore(value);
		}
		/// <summary>
		/// A source of any other ConditionalFormattingInfo subtype throws InvalidOperationException
		/// instead of being partly copied.
		/// </summary>
		protected override void CopyFromCore(ConditionalFormattingInfo value) {
			FormulaConditionalFormattingInfo formula = value as FormulaConditionalFormattingInfo;
			if (formula != null)
				CopyFromCore(formula);
			else
				Exceptions.ThrowInvalidOperationException("Can't copy from " + value.ToString() + " to " + ToString());
		}
		protected override int SizeOfCore() {
			// Reports the marshalled size of the runtime type, which is what ISupportsSizeOf
			// returns.
			return Marshal.SizeOf(GetType());
		}
		#region ICloneable<FormulaConditionalFormattingInfo> Members
		public FormulaConditionalFormattingInfo Clone() {
			return (FormulaConditionalFormattingInfo)CloneCore();
		}
		#endregion
		#region ISupportsCopyFrom<FormulaConditionalFormattingInfo> Members
		public void CopyFrom(FormulaConditionalFormattingInfo value) {
			CopyFromCore(value);
		}
		#endregion
		#region ISupportsSizeOf Members
		/// <summary>
		/// This is an explicit implementation, so SizeOf can be called only through an
		/// ISupportsSizeOf reference.
		/// </summary>
		int ISupportsSizeOf.SizeOf() {
			return SizeOfCore();
		}
		#endregion
		#region Equals (object)
		public override bool Equals(object obj) {
			// The type check runs before the reference check, so null and objects of other types
			// return false straight away.
			FormulaConditionalFormattingInfo info = obj as FormulaConditionalFormattingInfo;
			if (info == null)
				return false;
			if (ReferenceEquals(this, obj))
				return true;
			return
				PackedData == info.PackedData &&
				Priority == info.Priority;
		}
		#endregion
		#region GetHashCode
		public override int GetHashCode() {
			return HashUniqueModifier ^ PackedData ^ Priority;
		}
		#endregion
		/// <summary>
		/// unitConverter is not read; all default values come from SetToDefaults.
		/// </summary>
		public static FormulaConditionalFormattingInfo CreateDefault(IDocumentModelUnitConverter unitConverter) {
			FormulaConditionalFormattingInfo result = new FormulaConditionalFormattingInfo();
			result.SetToDefaults();
			return result;
		}
	}
}
