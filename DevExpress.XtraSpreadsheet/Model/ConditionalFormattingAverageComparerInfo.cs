/*
 * Stores the settings of an average-based comparison in the single packed int of
 * ConditionalFormattingComparerInfo: StdDev in bits 0–2 and Condition in bits 3–4. Instances live
 * in the workbook's comparer info cache. CreateComparerCore turns a cached instance into a
 * ConditionalFormattingAverageComparer. Equality compares the packed int alone, and Clone and
 * CopyFrom copy only that int, which carries both properties.
 */
using System;
using DevExpress.Office;
using DevExpress.Office.Utils;
using Marshal = System.Runtime.InteropServices.Marshal;
namespace DevExpress.XtraSpreadsheet.Model {
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	public class ConditionalFormattingAverageComparerInfo : ConditionalFormattingComparerInfo, ICloneable<ConditionalFormattingAverageComparerInfo>, ISupportsCopyFrom<ConditionalFormattingAverageComparerInfo> {
		#region PackedMasks
		/// <summary>
		/// StdDev uses the low three bits, so only values 0–7 survive a round trip. A larger value
		/// is cut by the mask: 9 is stored and read back as 1.
		/// </summary>
		const int stdDevPackedMask = 0x07;
		/// <summary>
		/// Condition uses bits 3–4, which leaves room for four values. The shift moves them to and
		/// from that position.
		/// </summary>
		const int conditionPackedMask = 0x18; const int conditionPackedShift = 3; 
		#endregion
		#region HashUniqueModifier
		static readonly int HashUniqueModifier = typeof(ConditionalFormattingAverageComparerInfo).GetHashCode();
		#endregion
		#region Properties
		public ConditionalFormattingAverageCondition Condition {
			// Example: Condition 2 is stored as 2 << 3 = 0x10, and is read back as (0x10 & 0x18)
			// >> 3 = 2. The bits of StdDev are left untouched.
			get { return (ConditionalFormattingAverageCondition)(GetPackedInt(conditionPackedMask) >> conditionPackedShift); }
			set { SetPackedInt(conditionPackedMask, (int)value << conditionPackedShift); }
		}
		public int StdDev {
			get { return GetPackedInt(stdDevPackedMask); }
			set { SetPackedInt(stdDevPackedMask, value); }
		}
		#endregion
		public override int GetHashCode() {
			return base.GetHashCode() ^ HashUniqueModifier;
		}
		public override bool Equals(object obj) {
			ConditionalFormattingAverageComparerInfo info = obj as ConditionalFormattingAverageComparerInfo;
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
		/// Only a source of the same type is accepted; any other comparer info throws
		/// InvalidOperationException.
		/// </summary>
		protected override void CopyFromCore(ConditionalFormattingComparerInfo value) {
			ConditionalFormattingAverageComparerInfo avg = value as ConditionalFormattingAverageComparerInfo;
			if (avg != null)
				CopyFrom(avg);
			else
				Exceptions.ThrowInvalidOperationException("Can't copy from " + value.ToString());
		}
		protected override ConditionalFormattingComparerBase CreateComparerCore(Worksheet sheet, int infoIndex) {
			return new ConditionalFormattingAverageComparer(sheet, infoIndex);
		}
		/// <summary>
		/// new hides the base Clone so that callers get the typed result. The base Clone also ends
		/// up here, through CloneCore.
		/// </summary>
		public new ConditionalFormattingAverageComparerInfo Clone() {
			ConditionalFormattingAverageComparerInfo result = new ConditionalFormattingAverageComparerInfo();
			result.CopyFrom(this);
			return result;
		}
		/// <summary>
		/// Copying PackedData alone is enough, because it holds both Condition and StdDev.
		/// </summary>
		public void CopyFrom(ConditionalFormattingAverageComparerInfo value) {
			base.CopyFromCore(value);
		} 
		#endregion
		protected override int SizeOfCore() {
			return Marshal.SizeOf(GetType());
		}
	}
}
