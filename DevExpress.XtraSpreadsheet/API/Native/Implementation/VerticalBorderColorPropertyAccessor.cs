/*
 * Sets the color of the vertical borders between columns of a range by giving the base class one
 * modifier per column position. The first column gets a right border color and the last column
 * gets a left border color. Each inner column gets both a left and a right color.
 * CreateModifierCore throws InvalidOperationException, so this accessor works only through these
 * position-based factories.
 */
using System;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.XtraSpreadsheet.API.Native;
using DevExpress.XtraSpreadsheet.Model;
using DevExpress.XtraSpreadsheet.Model.History;
namespace DevExpress.XtraSpreadsheet.API.Native.Implementation {
	#region VerticalBorderColorPropertyAccessor
	public class VerticalBorderColorPropertyAccessor : VerticalFormatsValuePropertyAccessor<Color> {
		public VerticalBorderColorPropertyAccessor(CellRange range)
			: base(range) {
		}
		protected internal override FormatBasePropertyModifier<Color> CreateModifierCore(Color newValue) { throw new InvalidOperationException(); }
		protected override FormatBasePropertyModifierBase CreateFirstColumnModifier(Color value) {
			return new RightBorderColorPropertyModifier(value);
		}
		protected override FormatBasePropertyModifierBase CreateInnerColumnsModifier1(Color value) {
			return new LeftBorderColorPropertyModifier(value);
		}
		protected override FormatBasePropertyModifierBase CreateInnerColumnsModifier2(Color value) {
			return new RightBorderColorPropertyModifier(value);
		}
		protected override FormatBasePropertyModifierBase CreateLastColumnModifier(Color value) {
			return new LeftBorderColorPropertyModifier(value);
		}
	}
	#endregion
}
