/*
 * Stores the settings of a rank-based comparison. Condition sits in the low two bits of the packed
 * int, and Rank is a separate field that starts at 5. Equality and hashing cover both parts, and
 * so do Clone and CopyFrom. CreateComparerCore turns a cached instance into a
 * ConditionalFormattingRankComparer.
 */
using System;
using DevExpress.Office;
using DevExpress.Office.Utils;
using Marshal = System.Runtime.InteropServices.Marshal;
namespace DevExpress.XtraSpreadsheet.Model {
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	public class ConditionalFormattingRankComparerInfo : ConditionalFormattingComparerInfo, ICloneable<ConditionalFormattingRankComparerInfo>, ISupportsCopyFrom<ConditionalFormattingRankComparerInfo> {
		#region PackedMasks
		/// <summary>
		/// Two bits, so Condition values 0–3 fit; higher values lose their upper bits.
		/// </summary>
		const int conditionPackedMask = 0x03;
		#endregion
		/// <summary>
		/// Set by the constructor; CopyFrom overwrites it with the source's value.
		/// </summary>
		public const int DefaultRankValue = 5;
		#region Fields
		/// <summary>
		/// Kept outside the packed int, so it holds any int value; no range is checked.
		/// </summary>
		int rankValue;
		#endregion
		public ConditionalFormattingRankComparerInfo() {
			this.rankValue = DefaultRankValue;
		}
		#region HashUniqueModifier
		static readonly int HashUniqueModifier = typeof(ConditionalFormattingRankComparerInfo).GetHashCode();
		#endregion
		#region Properties
		public ConditionalFormattingRankCondition Condition {
			get { return (ConditionalFormattingRankCondition)GetPackedInt(conditionPackedMask); }
			set { SetPackedInt(conditionPackedMask, (int)value); }
		}
		public int Rank {
			get { return rankValue; }
			set { rankValue = value; }
		}
		#endregion
		public override int GetHashCode() {
			// Including rank keeps the hash consistent with Equals, which also compares it.
			return base.GetHashCode() ^ HashUniqueModifier ^ rankValue;
		}
		public override bool Equals(object obj) {
			ConditionalFormattingRankComparerInfo info = obj as ConditionalFormattingRankComparerInfo;
			if (info == null)
				return false;
			if (ReferenceEquals(this, obj))
				return true;
			return 
				PackedData == info.PackedData
				&& rankValue == info.rankValue;
		}
		#region Copy/Clone/Create routine
		protected override ConditionalFormattingComparerInfo CloneCore() {
			return Clone();
		}
		/// <summary>
		/// A source of any other type throws InvalidOperationException.
		/// </summary>
		protected override void CopyFromCore(ConditionalFormattingComparerInfo value) {
			ConditionalFormattingRankComparerInfo rank = value as ConditionalFormattingRankComparerInfo;
			if (rank != null)
				CopyFrom(rank);
			else
				Exceptions.ThrowInvalidOperationException("Can't copy from " + value.ToString());
		}
		protected override ConditionalFormattingComparerBase CreateComparerCore(Worksheet sheet, int infoIndex) {
			return new ConditionalFormattingRankComparer(sheet, infoIndex);
		}
		public new ConditionalFormattingRankComparerInfo Clone() {
			ConditionalFormattingRankComparerInfo result = new ConditionalFormattingRankComparerInfo();
			result.CopyFrom(this);
			return result;
		}
		/// <summary>
		/// Both steps are needed: the base copy alone would leave Rank at its constructor default.
		/// </summary>
		public void CopyFrom(ConditionalFormattingRankComparerInfo value) {
			base.CopyFromCore(value);
			rankValue = value.rankValue;
		} 
		#endregion
		protected override int SizeOfCore() {
			return Marshal.SizeOf(GetType());
		}
	}
}
