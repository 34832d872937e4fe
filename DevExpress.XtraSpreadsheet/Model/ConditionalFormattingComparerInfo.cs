/*
 * Abstract base for comparer settings that are kept in the workbook's comparer info cache and
 * looked up by index. It packs flags and small integers into one int through mask helpers. Public
 * Clone, CopyFrom and SizeOf forward to the protected Core members that each subclass supplies.
 * CreateComparer fetches the info at an index from the sheet's workbook cache and lets that info
 * build the matching comparer, passing the index along.
 */
using System;
using DevExpress.Office;
using DevExpress.Office.Utils;
using DevExpress.Utils;
namespace DevExpress.XtraSpreadsheet.Model {
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	public abstract class ConditionalFormattingComparerInfo : ICloneable<ConditionalFormattingComparerInfo>, ISupportsCopyFrom<ConditionalFormattingComparerInfo>, ISupportsSizeOf {
		#region Fields
		int packedData;
		#endregion
		protected abstract ConditionalFormattingComparerInfo CloneCore();
		protected abstract int SizeOfCore();
		protected abstract ConditionalFormattingComparerBase CreateComparerCore(Worksheet sheet, int infoIndex);
		protected int PackedData { get { return packedData; } set { packedData = value; } }
		protected bool GetPackedBoolean(int mask) {
			// Returns true only when every bit of the mask is set, so a mask of several bits needs
			// all of them set.
			return (packedData & mask) == mask;
		}
		protected void SetPackedBoolean(int mask, bool value) {
			if (value)
				packedData |= mask;
			else
				packedData &= ~mask;
		}
		protected int GetPackedInt(int mask) {
			return packedData & mask;
		}
		/// <summary>
		/// Clears the mask's bits and then ORs in the value, limited to the mask. The value must
		/// already be shifted into position. Example: packedData 0x1F, mask 0x18 and value 0x08
		/// give 0x07 | 0x08 = 0x0F.
		/// </summary>
		protected void SetPackedInt(int mask, int value) {
			int temp = packedData & ~mask;
			temp |= value & mask;
			packedData = temp;
		}
		/// <summary>
		/// Subclasses XOR a value specific to their type into this result.
		/// </summary>
		public override int GetHashCode() {
			return PackedData;
		}
		#region ICloneable<ConditionalFormattingComparerInfo> Members
		public ConditionalFormattingComparerInfo Clone() {
			return CloneCore();
		}
		#endregion
		/// <summary>
		/// The base copy moves only the packed int. Subclasses that have extra fields copy those
		/// fields themselves.
		/// </summary>
		protected virtual void CopyFromCore(ConditionalFormattingComparerInfo value) {
			PackedData = value.PackedData;
		}
		#region ISupportsCopyFrom<ConditionalFormattingComparerInfo> Members
		public void CopyFrom(ConditionalFormattingComparerInfo value) {
			CopyFromCore(value);
		}
		#endregion
		#region ISupportsSizeOf Members
		public int SizeOf() {
			return SizeOfCore();
		}
		#endregion
		/// <summary>
		/// A null sheet or a negative index is rejected before the cache lookup. The type of the
		/// cached info decides which comparer class is created.
		/// </summary>
		protected internal static ConditionalFormattingComparerBase CreateComparer(Worksheet sheet, int infoIndex) {
			Guard.ArgumentNotNull(sheet, "sheet");
			Guard.ArgumentNonNegative(infoIndex, "infoIndex");
			ConditionalFormattingComparerInfoCache cache = sheet.Workbook.Cache.ConditionalFormattingComparerInfoCache;
			ConditionalFormattingComparerInfo info = cache[infoIndex];
			return info.CreateComparerCore(sheet, infoIndex);
		}
	}
}
