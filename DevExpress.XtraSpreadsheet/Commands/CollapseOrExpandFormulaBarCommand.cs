/*
 * Menu command that toggles whether the formula bar is expanded. It reaches the formula bar
 * through the IFormulaBarControl service of the spreadsheet control, and its checked state mirrors
 * the current Expanded value.
 */
using DevExpress.Utils;
using DevExpress.XtraSpreadsheet.Localization;
using DevExpress.Utils.Commands;
using DevExpress.Services;
namespace DevExpress.XtraSpreadsheet.Commands {
	#region CollapseOrExpandFormulaBarCommand
	public class CollapseOrExpandFormulaBarCommand : SpreadsheetMenuItemSimpleCommand {
		#region Constructors
		public CollapseOrExpandFormulaBarCommand(ISpreadsheetControl control)
			: base(control) { 
		}
		#endregion
		#region Properties
		public override XtraSpreadsheetStringId MenuCaptionStringId { get { return XtraSpreadsheetStringId.MenuCmd_CollapseOrExpandFormulaBar; } }
		public override XtraSpreadsheetStringId DescriptionStringId { get { return XtraSpreadsheetStringId.MenuCmd_CollapseOrExpandFormulaBarDescription; } }
		protected override bool UseOfficeTextsAndImage { get { return false; } }
		public override SpreadsheetCommandId Id { get { return SpreadsheetCommandId.CollapseOrExpandFormulaBar; } }
		#endregion
		/// <summary>
		/// ExecuteCore flips the Expanded flag; UpdateUIStateCore only shows it.
		/// </summary>
		protected internal override void ExecuteCore() {
			// The formula bar is looked up as a service on each execution. If the control provides
			// no IFormulaBarControl service, the command does nothing.
			DevExpress.XtraSpreadsheet.Model.IFormulaBarControl formulaBarControl = (DevExpress.XtraSpreadsheet.Model.IFormulaBarControl)Control.GetService(typeof(DevExpress.XtraSpreadsheet.Model.IFormulaBarControl));
			if (formulaBarControl != null)
				formulaBarControl.Expanded = !formulaBarControl.Expanded;
		}
		protected override void UpdateUIStateCore(ICommandUIState state) {
			DevExpress.XtraSpreadsheet.Model.IFormulaBarControl formulaBarControl = (DevExpress.XtraSpreadsheet.Model.IFormulaBarControl)Control.GetService(typeof(DevExpress.XtraSpreadsheet.Model.IFormulaBarControl));
			// The command shows as unchecked when the service is missing, and as checked only
			// while the formula bar is expanded.
			state.Checked = formulaBarControl != null && formulaBarControl.Expanded;
		}
	}
	#endregion
}
