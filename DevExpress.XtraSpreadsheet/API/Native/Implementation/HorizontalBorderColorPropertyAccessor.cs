/*
 * Sets the color of the horizontal borders between rows of a range by giving the base class one
 * modifier per row position. The first row gets a bottom border color and the last row gets a top
 * border color. Each inner row gets both a top and a bottom color. CreateModifierCore throws
 * InvalidOperationException, so this accessor works only through these position-based factories.
 */
using System;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.XtraSpreadsheet.API.Native;
using DevExpress.XtraSpreadsheet.Model;
using DevExpress.XtraSpreadsheet.Model.History;
namespace DevExpress.XtraSpreadsheet.API.Native.Implementation {
	#region HorizontalBorderColorPropertyAccessor
	public class HorizontalBorderColorPropertyAccessor : HorizontalFormatsValuePropertyAccessor<Color> {
		public HorizontalBorderColorPropertyAccessor(CellRange range)
			: base(range) {
		}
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
