/*
 * Stores a single ConditionalFormattingSpecialCondition in the low three bits of the packed int
 * and has no other state. Equality compares the packed int, and hashing mixes it with a value
 * specific to this type. Clone and CopyFrom copy only that int. CreateComparerCore turns a cached
 * instance into a ConditionalFormattingSpecialComparer.
 */
using System;
using DevExpress.Office;
using DevExpress.Office.Utils;
using Marshal = System.Runtime.InteropServices.Marshal;
namespace DevExpress.XtraSpreadsheet.Model {
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	public class ConditionalFormattingSpecialComparerInfo : ConditionalFormattingComparerInfo, ICloneable<ConditionalFormattingSpecialComparerInfo>, ISupportsCopyFrom<ConditionalFormattingSpecialComparerInfo> {
		#region PackedMasks
		/// <summary>
		/// Three bits hold values 0–7; the condition sits at bit 0, so no shift is needed.
		/// </summary>
		const int conditionPackedMask = 0x07;
		#endregion
		#region HashUniqueModifier
		static readonly int HashUniqueModifier = typeof(ConditionalFormattingSpecialComparerInfo).GetHashCode();
		#endregion
		public ConditionalFormattingSpecialCondition Condition {
			get { return (ConditionalFormattingSpecialCondition)GetPackedInt(conditionPackedMask); }
			// Any bits of the value above 0x07 are dropped by the mask.
			set { SetPackedInt(conditionPackedMask, (int)value); }
		}
		public override int GetHashCode() {
			// Separates this type's hashes from those of other infos whose packed data is the
			// same.
			return base.GetHashCode() ^ HashUniqueModifier;
		}
		public override bool Equals(object obj) {
			ConditionalFormattingSpecialComparerInfo info = obj as ConditionalFormattingSpecialComparerInfo;
			if (info == null)
				return false;
			if (ReferenceEquals(this, obj))
				return true;
			return
				PackedData == info.PackedData;
		}
		#region Copy/Clone/Create routine
		protected override ConditionalFormattingComparerInfo CloneCore() {
			return Clone();
		}
		/// <summary>
		/// A source of any other type throws InvalidOperationException.
		/// </summary>
		protected override void CopyFromCore(ConditionalFormattingComparerInfo value) {
			ConditionalFormattingSpecialComparerInfo special = value as ConditionalFormattingSpecialComparerInfo;
			if (special != null)
				CopyFrom(special);
			else
				Exceptions.ThrowInvalidOperationException("Can't copy from " + value.ToString());
		}
		protected override ConditionalFormattingComparerBase CreateComparerCore(Worksheet sheet, int infoIndex) {
			return new ConditionalFormattingSpecialComparer(sheet, infoIndex);
		}
		/// <summary>
		/// new hides the base Clone to return the typed result, and CloneCore routes the base Clone
		/// here.
		/// </summary>
		public new ConditionalFormattingSpecialComparerInfo Clone() {
			ConditionalFormattingSpecialComparerInfo result = new ConditionalFormattingSpecialComparerInfo();
			result.CopyFrom(this);
			return result;
		}
		public void CopyFrom(ConditionalFormattingSpecialComparerInfo value) {
			base.CopyFromCore(value);
		} 
		#endregion
		protected override int SizeOfCore() {
			return Marshal.SizeOf(GetType());
		}
	}
}
