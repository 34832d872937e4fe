/*
 * Stores the settings of a text comparison: a condition in the low two bits of the packed int and
 * a text string that starts empty. Equality compares both with string ==, which is ordinal and
 * case-sensitive, and the hash includes the text's hash. Clone and CopyFrom copy both parts.
 * CreateComparerCore turns a cached instance into a ConditionalFormattingTextComparer.
 */
using System;
using DevExpress.Office;
using DevExpress.Office.Utils;
using Marshal = System.Runtime.InteropServices.Marshal;
namespace DevExpress.XtraSpreadsheet.Model {
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	public class ConditionalFormattingTextComparerInfo : ConditionalFormattingComparerInfo, ICloneable<ConditionalFormattingTextComparerInfo>, ISupportsCopyFrom<ConditionalFormattingTextComparerInfo> {
		#region PackedMasks
		/// <summary>
		/// Two bits, so Condition values 0–3 fit.
		/// </summary>
		const int conditionPackedMask = 0x03;
		#endregion
		#region Fields
		/// <summary>
		/// Starts as string.Empty so that GetHashCode can hash it. The setter accepts null, after
		/// which GetHashCode throws NullReferenceException.
		/// </summary>
		string text;
		#endregion
		public ConditionalFormattingTextComparerInfo() {
			this.text = string.Empty;
		}
		#region HashUniqueModifier
		static readonly int HashUniqueModifier = typeof(ConditionalFormattingTextComparerInfo).GetHashCode();
		#endregion
		#region Properties
		public ConditionalFormattingTextCondition Condition {
			get { return (ConditionalFormattingTextCondition)GetPackedInt(conditionPackedMask); }
			set { SetPackedInt(conditionPackedMask, (int)value); }
		}
		public string Text {
			get { return text; }
			set { text = value; }
		}
		#endregion
		public override int GetHashCode() {
			// The text's hash is mixed in so that infos differing only in text usually hash
			// differently.
			return base.GetHashCode() ^ HashUniqueModifier ^ text.GetHashCode();
		}
		public override bool Equals(object obj) {
			ConditionalFormattingTextComparerInfo info = obj as ConditionalFormattingTextComparerInfo;
			if (info == null)
				return false;
			if (ReferenceEquals(this, obj))
				return true;
			return
				PackedData == info.PackedData
				&& text == info.Text;
		}
		#region Copy/Clone/Create routine
		protected override ConditionalFormattingComparerInfo CloneCore() {
			return Clone();
		}
		protected override void CopyFromCore(ConditionalFormattingComparerInfo value) {
			// The local name text hides the field inside this method only; it holds the cast
			// source.
			ConditionalFormattingTextComparerInfo text = value as ConditionalFormattingTextComparerInfo;
			if (text != null)
				CopyFrom(text);
			else
				Exceptions.ThrowInvalidOperationException("Can't copy from " + value.ToString());
		}
		protected override ConditionalFormattingComparerBase CreateComparerCore(Worksheet sheet, int infoIndex) {
			return new ConditionalFormattingTextComparer(sheet, infoIndex);
		}
		public new ConditionalFormattingTextComparerInfo Clone() {
			ConditionalFormattingTextComparerInfo result = new ConditionalFormattingTextComparerInfo();
			result.CopyFrom(this);
			return result;
		}
		/// <summary>
		/// Both parts must be copied; the base copy alone would leave the text empty.
		/// </summary>
		public void CopyFrom(ConditionalFormattingTextComparerInfo value) {
			base.CopyFromCore(value);
			this.text = value.text;
		} 
		#endregion
		protected override int SizeOfCore() {
			return Marshal.SizeOf(GetType());
		}
	}
}
