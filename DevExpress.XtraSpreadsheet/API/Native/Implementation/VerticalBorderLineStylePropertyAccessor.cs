/*
 * Sets the line style of the vertical borders between columns of a range by giving the base class
 * one modifier per column position. The first column gets a right border style and the last column
 * gets a left border style. Each inner column gets both left and right styles through the two
 * inner-column factories. CreateModifierCore throws InvalidOperationException, so the
 * single-modifier path cannot be used.
 */
using System;
using DevExpress.Utils;
using DevExpress.XtraSpreadsheet.API.Native;
using DevExpress.XtraSpreadsheet.Model;
using DevExpress.XtraSpreadsheet.Model.History;
namespace DevExpress.XtraSpreadsheet.API.Native.Implementation {
	#region VerticalBorderLineStylePropertyAccessor
	public class VerticalBorderLineStylePropertyAccessor : VerticalFormatsValuePropertyAccessor<ModelBorderLineStyle> {
		public VerticalBorderLineStylePropertyAccessor(CellRange range)
			: base(range) {
		}
		protected internal override FormatBasePropertyModifier<ModelBorderLineStyle> CreateModifierCore(ModelBorderLineStyle newValue) { throw new InvalidOperationException(); }
		protected override FormatBasePropertyModifierBase CreateFirstColumnModifier(ModelBorderLineStyle value) {
			return new RightBorderLineStylePropertyModifier(value);
		}
		protected override FormatBasePropertyModifierBase CreateInnerColumnsModifier1(ModelBorderLineStyle value) {
			return new LeftBorderLineStylePropertyModifier(value);
		}
		protected override FormatBasePropertyModifierBase CreateInnerColumnsModifier2(ModelBorderLineStyle value) {
			return new RightBorderLineStylePropertyModifier(value);
		}
		protected override FormatBasePropertyModifierBase CreateLastColumnModifier(ModelBorderLineStyle value) {
			return new LeftBorderLineStylePropertyModifier(value);
		}
	}
	#endregion
}
