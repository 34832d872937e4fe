/*
 * Stores a single ConditionalFormattingTimePeriod in the low four bits of the packed int and has
 * no other state. Equality compares the packed int, and hashing mixes it with a value specific to
 * this type. Clone and CopyFrom copy only that int. CreateComparerCore turns a cached instance
 * into a ConditionalFormattingTimePeriodComparer.
 */
using System;
using DevExpress.Office;
using DevExpress.Office.Utils;
using DevExpress.Utils;
using Marshal = System.Runtime.InteropServices.Marshal;
namespace DevExpress.XtraSpreadsheet.Model {
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	public class ConditionalFormattingTimePeriodComparerInfo : ConditionalFormattingComparerInfo, ICloneable<ConditionalFormattingTimePeriodComparerInfo>, ISupportsCopyFrom<ConditionalFormattingTimePeriodComparerInfo> {
		#region PackedMasks
		/// <summary>
		/// Four bits hold values 0–15, placed at bit 0 with no shift.
		/// </summary>
		const int conditionPackedMask = 0x0F;
		#endregion
		#region HashUniqueModifier
		static readonly int HashUniqueModifier = typeof(ConditionalFormattingTimePeriodComparerInfo).GetHashCode();
		#endregion
		#region Properties
		public ConditionalFormattingTimePeriod TimePeriod {
			get { return (ConditionalFormattingTimePeriod)GetPackedInt(conditionPackedMask); }
			set { SetPackedInt(conditionPackedMask, (int)value); }
		}
		#endregion
		public override int GetHashCode() {
			// Separates this type's hashes from those of other infos whose packed data is the
			// same.
			return base.GetHashCode() ^ HashUniqueModifier;
		}
		public override bool Equals(object obj) {
			ConditionalFormattingTimePeriodComparerInfo info = obj as ConditionalFormattingTimePeriodComparerInfo;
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
		protected override void CopyFromCore(ConditionalFormattingComparerInfo value) {
			// A source of any other type throws InvalidOperationException.
			ConditionalFormattingTimePeriodComparerInfo timePeriod = value as ConditionalFormattingTimePeriodComparerInfo;
			if (timePeriod != null)
				CopyFrom(timePeriod);
			else
				Exceptions.ThrowInvalidOperationException("Can't copy from " + value.ToString());
		}
		protected override ConditionalFormattingComparerBase CreateComparerCore(Worksheet sheet, int infoIndex) {
			return new ConditionalFormattingTimePeriodComparer(sheet, infoIndex);
		}
		public new ConditionalFormattingTimePeriodComparerInfo Clone() {
			ConditionalFormattingTimePeriodComparerInfo result = new ConditionalFormattingTimePeriodComparerInfo();
			result.CopyFrom(this);
			return result;
		}
		public void CopyFrom(ConditionalFormattingTimePeriodComparerInfo value) {
			// Unlike the sibling infos, this one rejects a null source through Guard before
			// copying.
			Guard.ArgumentNotNull(value, "value");
			base.CopyFromCore(value);
		} 
		#endregion
		protected override int SizeOfCore() {
			return Marshal.SizeOf(GetType());
		}
	}
}
