/*
 * Sets the line style of the horizontal borders between rows of a range by giving the base class
 * one modifier per row position. The first row gets a bottom border style and the last row gets a
 * top border style. Each inner row gets both top and bottom styles through the two inner-row
 * factories. CreateModifierCore throws InvalidOperationException, so the single-modifier path
 * cannot be used.
 */
using System;
using DevExpress.Utils;
using DevExpress.XtraSpreadsheet.API.Native;
using DevExpress.XtraSpreadsheet.Model;
using DevExpress.XtraSpreadsheet.Model.History;
namespace DevExpress.XtraSpreadsheet.API.Native.Implementation {
	#region HorizontalBorderLineStylePropertyAccessor
	public class HorizontalBorderLineStylePropertyAccessor : HorizontalFormatsValuePropertyAccessor<ModelBorderLineStyle> {
		public HorizontalBorderLineStylePropertyAccessor(CellRange range)
			: base(range) {
		}
		protected internal override FormatBasePropertyModifier<ModelBorderLineStyle> CreateModifierCore(ModelBorderLineStyle newValue) { throw new InvalidOperationException(); }
		protected override FormatBasePropertyModifierBase CreateFirstRowModifier(ModelBorderLineStyle value) {
			return new BottomBorderLineStylePropertyModifier(value);
		}
		protected override FormatBasePropertyModifierBase CreateInnerRowsModifier1(ModelBorderLineStyle value) {
			return new TopBorderLineStylePropertyModifier(value);
		}
		protected override FormatBasePropertyModifierBase CreateInnerRowsModifier2(ModelBorderLineStyle value) {
			return new BottomBorderLineStylePropertyModifier(value);
		}
		protected override FormatBasePropertyModifierBase CreateLastRowModifier(ModelBorderLineStyle value) {
			return new TopBorderLineStylePropertyModifier(value);
		}
	}
	#endregion
}
