/*
 * Holds the settings of a color-scale conditional formatting rule. Equality and hashing look only
 * at the PackedData and Priority it inherits from ConditionalFormattingInfo. Clone makes a new
 * instance and fills it through CopyFrom. The overriding CopyFromCore checks the source type and
 * passes it to a typed overload, which forwards to the base copy. CreateDefault builds an instance
 * and resets it with SetToDefaults.
 */
using System;
using DevExpress.Office;
using DevExpress.Office.Model;
using DevExpress.Office.Utils;
using Marshal = System.Runtime.InteropServices.Marshal;
namespace DevExpress.XtraSpreadsheet.Model {
	public class ColorScaleConditionalFormattingInfo : ConditionalFormattingInfo, ICloneable<ColorScaleConditionalFormattingInfo>, ISupportsCopyFrom<ColorScaleConditionalFormattingInfo>, ISupportsSizeOf {
		#region HashUniqueModifier
		/// <summary>
		/// GetHashCode XORs in the hash of the type object, so instances of different info classes
		/// with the same packed data and priority are less likely to share a hash.
		/// </summary>
		static readonly int HashUniqueModifier = typeof(ColorScaleConditionalFormattingInfo).GetHashCode();
		#endregion
		protected override ConditionalFormattingInfo CloneCore() {
			ColorScaleConditionalFormattingInfo result = new ColorScaleConditionalFormattingInfo();
			result.CopyFrom(this);
			return result;
		}
		/// <summary>
		/// Typed overload reached from the override below after its type check. It only forwards to
		/// the base copy, because this class adds no fields of its own.
		/// </summary>
		protected void CopyFromCore(ColorScaleConditionalFormattingInfo value) {
			base.CopyFromCore(value);
		}
		/// <summary>
		/// A source of any other ConditionalFormattingInfo subtype is rejected with
		/// InvalidOperationException instead of being partly copied.
		/// </summary>
		protected override void CopyFromCore(ConditionalFormattingInfo value) {
			ColorScaleConditionalFormattingInfo colorScale = value as ColorScaleConditionalFormattingInfo;
			if (colorScale != null)
				CopyFromCore(colorScale);
			else
				Exceptions.ThrowInvalidOperationException("Can't copy from " + value.ToString() + " to " + ToString());
		}
		protected override int SizeOfCore() {
			// Reports the marshalled size of the runtime type, which is what ISupportsSizeOf
			// returns.
			return Marshal.SizeOf(GetType());
		}
		#region ICloneable<ColorScaleConditionalFormattingInfo> Members
		public ColorScaleConditionalFormattingInfo Clone() {
			return (ColorScaleConditionalFormattingInfo)CloneCore();
		}
		#endregion
		#region ISupportsCopyFrom<ColorScaleConditionalFormattingInfo> Members
		public void CopyFrom(ColorScaleConditionalFormattingInfo value) {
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
			ColorScaleConditionalFormattingInfo info = obj as ColorScaleConditionalFormattingInfo;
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
		public static ColorScaleConditionalFormattingInfo CreateDefault(IDocumentModelUnitConverter unitConverter) {
			ColorScaleConditionalFormattingInfo result = new ColorScaleConditionalFormattingInfo();
			result.SetToDefaults();
			return result;
		}
	}
}
