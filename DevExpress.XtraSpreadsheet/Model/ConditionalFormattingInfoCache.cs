/*
 * Two comparer-info classes hold the settings of an expression comparison and a range comparison:
 * the condition and value-source flags live in the base class's packed data, and the double and
 * string operands in fields. Equals and GetHashCode combine the packed data with those operands,
 * so two infos with identical settings compare equal. Clone creates a default instance and fills
 * it through CopyFrom, which copies the base state before the fields. CreateComparerCore turns an
 * info into the matching comparer for a worksheet, and the cache seeds one default info per
 * comparer kind at fixed indices.
 */
using System;
using DevExpress.Office;
using DevExpress.Office.Utils;
using DevExpress.Utils;
namespace DevExpress.XtraSpreadsheet.Model {
	#region ConditionalFormattingExpressionComparerInfo
	/// <summary>
	/// Sequential layout is needed because SizeOfCore calls Marshal.SizeOf on this class type,
	/// which throws for a class with automatic layout.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	public class ConditionalFormattingExpressionComparerInfo : ConditionalFormattingComparerInfo, ICloneable<ConditionalFormattingExpressionComparerInfo>, ISupportsCopyFrom<ConditionalFormattingExpressionComparerInfo> {
		/// <summary>
		/// A per-type value mixed into the hash, so infos of different subclasses with the same
		/// base data and operands still hash differently.
		/// </summary>
		static readonly int HashUniqueModifier = typeof(ConditionalFormattingExpressionComparerInfo).GetHashCode();
		#region Fields
		/// <summary>
		/// Mask 7 covers bits 0 to 2 and mask 8 is bit 3, so Condition and IsValueFromString share
		/// the packed integer without overlapping; Condition can hold values 0 through 7.
		/// </summary>
		const int conditionPackedMask = 7;
		const int valueSourcePackedMask = 8;
		double doubleValue;
		string stringValue;
		#endregion
		/// <summary>
		/// stringValue starts empty rather than null because GetHashCode calls
		/// stringValue.GetHashCode().
		/// </summary>
		public ConditionalFormattingExpressionComparerInfo() {
			this.doubleValue = 0;
			this.stringValue = String.Empty;
		}
		#region Properties
		public ConditionalFormattingExpressionCondition Condition {
			get { return (ConditionalFormattingExpressionCondition)GetPackedInt(conditionPackedMask); }
			set { SetPackedInt(conditionPackedMask, (int)value); }
		}
		public bool IsValueFromString {
			get { return GetPackedBoolean(valueSourcePackedMask); }
			set { SetPackedBoolean(valueSourcePackedMask, value); }
		}
		public double DoubleValue {
			get { return doubleValue; }
			set { doubleValue = value; }
		}
		public string StringValue {
			get { return stringValue; }
			set { stringValue = value; }
		}
		#endregion
		/// <summary>
		/// XORs the base hash, the type modifier and both operand hashes, covering the same
		/// operands that Equals compares.
		/// </summary>
		public override int GetHashCode() {
			return base.GetHashCode() ^ HashUniqueModifier ^
				doubleValue.GetHashCode() ^ stringValue.GetHashCode();
		}
		/// <summary>
		/// PackedData is compared as a whole, so Condition and IsValueFromString are checked
		/// together. The ReferenceEquals shortcut keeps an instance equal to itself even when
		/// DoubleValue is NaN, since NaN == NaN is false.
		/// </summary>
		public override bool Equals(object obj) {
			ConditionalFormattingExpressionComparerInfo info = obj as ConditionalFormattingExpressionComparerInfo;
			if (info == null)
				return false;
			if (Object.ReferenceEquals(this, obj))
				return true;
			return PackedData == info.PackedData &&
				DoubleValue == info.DoubleValue && StringValue == info.StringValue;
		}
		/// <summary>
		/// Routes the base class's untyped clone to the typed Clone below.
		/// </summary>
		protected override ConditionalFormattingComparerInfo CloneCore() {
			return Clone();
		}
		/// <summary>
		/// Accepts only an expression info (or a subclass); any other kind goes to
		/// Exceptions.ThrowInvalidOperationException with the source's ToString in the message.
		/// </summary>
		protected override void CopyFromCore(ConditionalFormattingComparerInfo value) {
			ConditionalFormattingExpressionComparerInfo infoExpression = value as ConditionalFormattingExpressionComparerInfo;
			if (infoExpression != null)
				CopyFrom(infoExpression);
			else
				Exceptions.ThrowInvalidOperationException("Can't copy from " + value.ToString());
		}
		/// <summary>
		/// The comparer is given the sheet and this info's index, not the info instance itself.
		/// </summary>
		protected override ConditionalFormattingComparerBase CreateComparerCore(Worksheet sheet, int infoIndex) {
			return new ConditionalFormattingExpressionComparer(sheet, infoIndex);
		}
		#region ICloneable<ConditionalFormattingExpressionComparerInfo> Members
		public ConditionalFormattingExpressionComparerInfo Clone() {
			ConditionalFormattingExpressionComparerInfo result = new ConditionalFormattingExpressionComparerInfo();
			result.CopyFrom(this);
			return result;
		}
		#endregion
		#region ISupportsCopyFrom<ConditionalFormattingExpressionComparerInfo> Members
		/// <summary>
		/// Calls base.CopyFromCore explicitly; calling CopyFromCore unqualified would dispatch back
		/// to the override above, which calls CopyFrom again and recurses without end.
		/// </summary>
		public void CopyFrom(ConditionalFormattingExpressionComparerInfo value) {
			Guard.ArgumentNotNull(value, "value");
			base.CopyFromCore(value);
			this.doubleValue = value.doubleValue;
			this.stringValue = value.stringValue;
		}
		#endregion
		/// <summary>
		/// Measures the runtime type, so a subclass reports its own marshaled size.
		/// </summary>
		protected override int SizeOfCore() {
			return System.Runtime.InteropServices.Marshal.SizeOf(GetType());
		}
	}
	#endregion
	#region ConditionalFormattingRangeComparerInfo
	/// <summary>
	/// Sequential layout is required for the Marshal.SizeOf call in SizeOfCore.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	public class ConditionalFormattingRangeComparerInfo : ConditionalFormattingComparerInfo, ICloneable<ConditionalFormattingRangeComparerInfo>, ISupportsCopyFrom<ConditionalFormattingRangeComparerInfo> {
		/// <summary>
		/// Keeps range infos hashing apart from other subclasses with matching base data.
		/// </summary>
		static readonly int HashUniqueModifier = typeof(ConditionalFormattingRangeComparerInfo).GetHashCode();
		#region Fields
		/// <summary>
		/// Masks 1, 2 and 4 are bits 0, 1 and 2: Condition gets a single bit and so holds only 0 or
		/// 1, and each of the low and high values has its own source flag.
		/// </summary>
		const int conditionPackedMask = 1;
		const int lowValueSource = 2;
		const int highValueSource = 4;
		double doubleLowValue;
		string stringLowValue;
		double doubleHighValue;
		string stringHighValue;
		#endregion
		/// <summary>
		/// Both strings start empty, not null, because GetHashCode calls GetHashCode on each of
		/// them.
		/// </summary>
		public ConditionalFormattingRangeComparerInfo() {
			doubleLowValue = 0;
			stringLowValue = String.Empty;
			doubleHighValue = 0;
			stringHighValue = String.Empty;
		}
		#region Properties
		public ConditionalFormattingRangeCondition Condition {
			get { return (ConditionalFormattingRangeCondition)GetPackedInt(conditionPackedMask); }
			set { SetPackedInt(conditionPackedMask, (int)value); }
		}
		public bool IsLowValueFromString {
			get { return GetPackedBoolean(lowValueSource); }
			set { SetPackedBoolean(lowValueSource, value); }
		}
		public double DoubleLowValue {
			get { return doubleLowValue; }
			set { doubleLowValue = value; }
		}
		public string StringLowValue {
			get { return stringLowValue; }
			set { stringLowValue = value; }
		}
		public bool IsHighValueFromString {
			get { return GetPackedBoolean(highValueSource); }
			set { SetPackedBoolean(highValueSource, value); }
		}
		public double DoubleHighValue {
			get { return doubleHighValue; }
			set { doubleHighValue = value; }
		}
		public string StringHighValue {
			get { return stringHighValue; }
			set { stringHighValue = value; }
		}
		#endregion
		/// <summary>
		/// Combines all four operands by XOR with the base hash and type modifier; every operand
		/// compared in Equals feeds in.
		/// </summary>
		public override int GetHashCode() {
			return base.GetHashCode() ^ HashUniqueModifier ^
				doubleLowValue.GetHashCode() ^ stringLowValue.GetHashCode() ^
				doubleHighValue.GetHashCode() ^ stringHighValue.GetHashCode();
		}
		/// <summary>
		/// Same pattern as the expression info: type check, identity shortcut, then packed flags
		/// and all four operands.
		/// </summary>
		public override bool Equals(object obj) {
			ConditionalFormattingRangeComparerInfo info = obj as ConditionalFormattingRangeComparerInfo;
			if (info == null)
				return false;
			if (Object.ReferenceEquals(this, obj))
				return true;
			return PackedData == info.PackedData && DoubleLowValue == info.DoubleLowValue && StringLowValue == info.StringLowValue &&
				DoubleHighValue == info.DoubleHighValue && StringHighValue == info.StringHighValue;
		}
		protected override ConditionalFormattingComparerInfo CloneCore() {
			return Clone();
		}
		/// <summary>
		/// Copies only from another range info; any other kind goes to
		/// Exceptions.ThrowInvalidOperationException.
		/// </summary>
		protected override void CopyFromCore(ConditionalFormattingComparerInfo value) {
			ConditionalFormattingRangeComparerInfo infoRange = value as ConditionalFormattingRangeComparerInfo;
			if (infoRange != null)
				CopyFrom(infoRange);
			else
				Exceptions.ThrowInvalidOperationException("Can't copy from " + value.ToString());
		}
		protected override ConditionalFormattingComparerBase CreateComparerCore(Worksheet sheet, int infoIndex) {
			return new ConditionalFormattingRangeComparer(sheet, infoIndex);
		}
		#region ICloneable<ConditionalFormattingRangeComparerInfo> Members
		public ConditionalFormattingRangeComparerInfo Clone() {
			ConditionalFormattingRangeComparerInfo result = new ConditionalFormattingRangeComparerInfo();
			result.CopyFrom(this);
			return result;
		}
		#endregion
		#region ISupportsCopyFrom<ConditionalFormattingRangeComparerInfo> Members
		/// <summary>
		/// Copies the base state through base.CopyFromCore to avoid re-entering the override, then
		/// all four operands; their order does not matter.
		/// </summary>
		public void CopyFrom(ConditionalFormattingRangeComparerInfo value) {
			Guard.ArgumentNotNull(value, "value");
			base.CopyFromCore(value);
			doubleHighValue = value.doubleHighValue;
			doubleLowValue = value.doubleLowValue;
			stringHighValue = value.stringHighValue;
			stringLowValue = value.stringLowValue;
		}
		#endregion
		protected override int SizeOfCore() {
			return System.Runtime.InteropServices.Marshal.SizeOf(GetType());
		}
	}
	#endregion
	#region ConditionalFormattingComparerInfoCache
	/// <summary>
	/// The Default...ItemIndex constants are the positions of the seven default infos appended in
	/// InitItems.
	/// </summary>
	public class ConditionalFormattingComparerInfoCache : UniqueItemsCache<ConditionalFormattingComparerInfo> {
		#region Static Members
		internal const int DefaultAverageItemIndex = 0;
		internal const int DefaultRankItemIndex = 1;
		internal const int DefaultTextItemIndex = 2;
		internal const int DefaultTimePeriodItemIndex = 3;
		internal const int DefaultSpecialItemIndex = 4;
		internal const int DefaultExpressionItemIndex = 5;
		internal const int DefaultRangeItemIndex = 6;
		#endregion
		public ConditionalFormattingComparerInfoCache(IDocumentModelUnitConverter unitConverter)
			: base(unitConverter) {
		}
		#region Initiaization
		/// <summary>
		/// Returns null; the defaults are added by InitItems instead.
		/// </summary>
		protected override ConditionalFormattingComparerInfo CreateDefaultItem(IDocumentModelUnitConverter unitConverter) {
			return null;
		}
		/// <summary>
		/// The append order must match the index constants, e.g. the expression info is appended
		/// sixth, so it sits at 5 = DefaultExpressionItemIndex. Reordering these calls would make
		/// the constants point at the wrong kind.
		/// </summary>
		protected override void InitItems(IDocumentModelUnitConverter unitConverter) {
			AppendItem(new ConditionalFormattingAverageComparerInfo());
			AppendItem(new ConditionalFormattingRankComparerInfo());
			AppendItem(new ConditionalFormattingTextComparerInfo());
			AppendItem(new ConditionalFormattingTimePeriodComparerInfo());
			AppendItem(new ConditionalFormattingSpecialComparerInfo());
			AppendItem(new ConditionalFormattingExpressionComparerInfo());
			AppendItem(new ConditionalFormattingRangeComparerInfo());
		}
		#endregion
	}
	#endregion
}
