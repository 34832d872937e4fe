using System;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.SyvoRia.API.Native;
using DevExpress.SyvoRia.Model;
using DevExpress.SyvoRia.Model.History;
namespace DevExpress.SyvoRia.API.Native.Implementation {
	#region HorizontalBorderColorPropertyAccessor
	/// <summary>
	/// For horizontal borders, the first row's lower edge, the inner rows' upper and lower edges,
	/// and the last row's upper edge are coloured.
	/// </summary>
	public class HorizontalBorderColorPropertyAccessor : HorizontalFormatsValuePropertyAccessor<Color> {
		public HorizontalBorderColorPropertyAccessor(CellRange range)
			: base(range) {
		}
		/// <summary>
		/// The single-modifier path is not used, because SetValueCore builds a separate modifier
		/// for each row position.
		/// </summary>
		protected internal override FormatBasePropertyModifier<Color> CreateModifierCore(Color newValue) { throw new InvalidOperationException(); }
		protected override FormatBasePropertyModifierBase CreateFirstRowModifier(Color value) {
			return new BottomBorderColorPropertyModifier(value);
		}
		protected override FormatBasePropertyModifierBase CreateInnerRowsModifier1(Color value) {
			return new TopBorderColorPropertyModifier(value);
		}
		protected override FormatBasePropertyModifierBase CreateInnerRowsModifier2(Color value) {
			return new BottomBorderColorPropertyModifier(value);
		}
		protected override FormatBasePropertyModifierBase CreateLastRowModifier(Color value) {
			return new TopBorderColorPropertyModifier(value);
		}
	}
	#endregion
}
