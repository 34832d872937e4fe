/*
 * Creates formula-based conditional formatting rules from a view-info object and builds the
 * comparers those rules use. The base command makes a FormulaConditionalFormatting from the view
 * info's worksheet, range and comparer. It copies the style's font, fill and border settings onto
 * it and inserts it into the worksheet, all inside a model update. Subclasses override Validate to
 * check values that were edited on the command against the comparer's CanSet methods and write
 * accepted values back into that same comparer. ExecuteCore later reads ViewInfo.Comparer, so it
 * sees those values only if Validate ran first. The static factory maps creator data to a comparer
 * by rule type, and by operator for formula-result rules.
 */
using System;
using System.Collections.Generic;
using DevExpress.Office.Utils;
using DevExpress.Utils.Commands;
using DevExpress.XtraSpreadsheet.Commands;
using DevExpress.XtraSpreadsheet.Model.History;
using DevExpress.XtraSpreadsheet.Commands.Internal;
using DevExpress.XtraSpreadsheet.Utils;
using DevExpress.XtraSpreadsheet.Forms;
namespace DevExpress.XtraSpreadsheet.Model {
	/// <summary>
	/// Base command that turns the view info's worksheet, range, comparer and style into one
	/// inserted formula conditional formatting rule.
	/// </summary>
	public class ConditionalFormattingCreationCommand : ErrorHandledWorksheetCommand {
		/// <summary>
		/// Shared with subclasses, whose Validate methods change ViewInfo.Comparer in place before
		/// ExecuteCore reads it.
		/// </summary>
		readonly IFormulaConditionalFormattingViewInfo viewInfo;
		public ConditionalFormattingCreationCommand(IErrorHandler errorHandler, IFormulaConditionalFormattingViewInfo viewInfo)
			: base(viewInfo.Worksheet, errorHandler) {
				this.viewInfo = viewInfo;
		}
		public IFormulaConditionalFormattingViewInfo ViewInfo { get { return viewInfo; } }
		/// <summary>
		/// Accepts any input; subclasses add the checks.
		/// </summary>
		protected internal override bool Validate() {
			return true;
		}
		/// <summary>
		/// Calls ExecuteCore directly, without Validate, between BeginUpdateFromUI and
		/// EndUpdateFromUI. The finally block ends the UI update even when ExecuteCore throws.
		/// </summary>
		public void PerformChanges() {
			this.DocumentModel.BeginUpdateFromUI();
			try {
				ExecuteCore();
			} finally {
				this.DocumentModel.EndUpdateFromUI();
			}
		}
		protected internal override void ExecuteCore() {
			// This inner BeginUpdate/EndUpdate pair nests inside the UI update when the command
			// runs through PerformChanges.
			this.DocumentModel.BeginUpdate();
			try {
				FormulaConditionalFormatting cf = new FormulaConditionalFormatting(
					ViewInfo.Worksheet, 
					ViewInfo.CellRange, 
					ViewInfo.Comparer);
				ConditionalFormattingStyle style = ViewInfo.Style;
				// Each style property is assigned only when it differs from the value the new rule
				// already has.
				if (cf.Font.Color != style.FontColor) {
					cf.Font.Color = style.FontColor;
				}
				// The pattern type is copied only when a fill color differs. If both the back and
				// fore colors already match the new rule's values, the pattern type keeps its
				// initial value.
				if (cf.Fill.BackColor != style.FillBackColor) {
					cf.Fill.BackColor = style.FillBackColor;
					cf.Fill.PatternType = style.FillPatternType;
				}
				if (cf.Fill.ForeColor != style.FillForeColor) {
					cf.Fill.ForeColor = style.FillForeColor;
					cf.Fill.PatternType = style.FillPatternType;
				}
				// All four sides use the single style border color and line style. A side whose
				// color already matches keeps its initial line style.
				if (cf.Border.TopColor != style.BorderColor) {
					cf.Border.TopColor = style.BorderColor;
					cf.Border.TopLineStyle = style.BorderLineStyle;
				}
				if (cf.Border.BottomColor != style.BorderColor) {
					cf.Border.BottomColor = style.BorderColor;
					cf.Border.BottomLineStyle = style.BorderLineStyle;
				}
				if (cf.Border.LeftColor != style.BorderColor) {
					cf.Border.LeftColor = style.BorderColor;
					cf.Border.LeftLineStyle = style.BorderLineStyle;
				}
				if (cf.Border.RightColor != style.BorderColor) {
					cf.Border.RightColor = style.BorderColor;
					cf.Border.RightLineStyle = style.BorderLineStyle;
				}
				// Inserts the finished rule through the worksheet call that records history and
				// raises notification.
				ViewInfo.Worksheet.InsertConditionalFormattingWithHistoryAndNotification(cf);
			} finally {
				this.DocumentModel.EndUpdate();
			}
		}
	}
	/// <summary>
	/// Command for "between" rules whose low and high bounds can be edited before validation.
	/// </summary>
	public class ConditionalFormattingBetweenRuleCreationCommand : ConditionalFormattingCreationCommand {
		string lowBound;
		string highBound;
		/// <summary>
		/// Seeds the bounds from a range comparer. Any other comparer type leaves both bounds
		/// empty.
		/// </summary>
		public ConditionalFormattingBetweenRuleCreationCommand(IErrorHandler errorHandler, IFormulaConditionalFormattingViewInfo viewInfo)
			: base(errorHandler, viewInfo) {
				ConditionalFormattingRangeComparer comparer = viewInfo.Comparer as ConditionalFormattingRangeComparer;
			if(comparer != null) {
				this.lowBound = comparer.LowValue;
				this.highBound = comparer.HighValue;
			} else {
				this.lowBound = string.Empty;
				this.highBound = string.Empty;
			}
		}
		public string LowBound { 
			get { return lowBound; }
			set { lowBound = value; }
		}
		public string HighBound {
			get { return highBound; }
			set { highBound = value; }
		}
		/// <summary>
		/// Checks the low bound, then the high bound, and stores each one as soon as it passes. If
		/// the high bound is rejected, the comparer already holds the new low bound. Returns false
		/// when the comparer is not a range comparer.
		/// </summary>
		protected internal override bool Validate() {
			ConditionalFormattingRangeComparer comparer = ViewInfo.Comparer as ConditionalFormattingRangeComparer;
			if(comparer != null) {
				IModelErrorInfo error = comparer.CanSetLowValue(LowBound);
				if(!HandleError(error)) return false;
				comparer.LowValue = LowBound;
				error = comparer.CanSetHighValue(HighBound);
				if(!HandleError(error)) return false;
				comparer.HighValue = HighBound;
				return true;
			}
			return false;
		}
	}
	/// <summary>
	/// Command for expression-based highlight rules whose expression can be edited before
	/// validation.
	/// </summary>
	public class ConditionalFormattingHighlightCellsRuleCreationCommand : ConditionalFormattingCreationCommand {
		string expression;
		public ConditionalFormattingHighlightCellsRuleCreationCommand(IErrorHandler errorHandler, IFormulaConditionalFormattingViewInfo viewInfo)
			: base(errorHandler, viewInfo) {
				// Seeds Expression from an expression comparer, otherwise from an empty string.
				ConditionalFormattingExpressionComparer comparer = viewInfo.Comparer as ConditionalFormattingExpressionComparer;
			if(comparer != null) {
				this.expression = comparer.Value;
			} else {
				this.expression = string.Empty;
			}
		}
		public string Expression { 
			get { return expression; }
			set { expression = value; }
		}
		/// <summary>
		/// Stores Expression in the comparer only after CanSetValue passes and HandleError allows
		/// it. Returns false for any other comparer type.
		/// </summary>
		protected internal override bool Validate() {
			ConditionalFormattingExpressionComparer comparer = ViewInfo.Comparer as ConditionalFormattingExpressionComparer;
			if(comparer != null) {
				IModelErrorInfo error = comparer.CanSetValue(Expression);
				if(!HandleError(error)) return false;
				comparer.Value = Expression;
				return true;
			}
			return false;
		}
	}
	/// <summary>
	/// Skips the expression check entirely. An edited Expression is therefore never written to the
	/// comparer, and the comparer from the view info is used unchanged.
	/// </summary>
	public class ConditionalFormattingHighlightCellsDateOccurringCreationCommand : ConditionalFormattingHighlightCellsRuleCreationCommand {
		public ConditionalFormattingHighlightCellsDateOccurringCreationCommand(IErrorHandler errorHandler, IFormulaConditionalFormattingViewInfo viewInfo)
			: base(errorHandler, viewInfo) {
		}
		protected internal override bool Validate() {
			return true;
		}
	}
	/// <summary>
	/// Like the date variant, it accepts input unconditionally and leaves the comparer untouched.
	/// </summary>
	public class ConditionalFormattingHighlightCellsDuplicateValuesCreationCommand : ConditionalFormattingHighlightCellsRuleCreationCommand {
		public ConditionalFormattingHighlightCellsDuplicateValuesCreationCommand(IErrorHandler errorHandler, IFormulaConditionalFormattingViewInfo viewInfo)
			: base(errorHandler, viewInfo) {
		}
		protected internal override bool Validate() {
			return true;
		}
	}
	/// <summary>
	/// Command for text-matching rules whose text can be edited before validation.
	/// </summary>
	public class ConditionalFormattingHighlightCellsContainsTextCommand : ConditionalFormattingCreationCommand {
		string text;
		public ConditionalFormattingHighlightCellsContainsTextCommand(IErrorHandler errorHandler, IFormulaConditionalFormattingViewInfo viewInfo) 
			: base(errorHandler, viewInfo) {
				// Seeds Text from a text comparer, otherwise from an empty string.
				ConditionalFormattingTextComparer comparer = viewInfo.Comparer as ConditionalFormattingTextComparer;
			if(comparer != null) {
				this.text = comparer.Text;
			} else {
				this.text = string.Empty;
			}
		}
		public string Text { 
			get { return text; }
			set { text = value; }
		}
		/// <summary>
		/// Stores Text only after CanSetText passes. Returns false when the comparer is not a text
		/// comparer.
		/// </summary>
		protected internal override bool Validate() {
			ConditionalFormattingTextComparer comparer = ViewInfo.Comparer as ConditionalFormattingTextComparer;
			if(comparer != null) {
				IModelErrorInfo error = comparer.CanSetText(Text);
				if(!HandleError(error)) return false;
				comparer.Text = Text;
				return true;
			}
			return false;
		}
	}
	public class ConditionalFormattingTopBottomRuleCreationCommand : ConditionalFormattingCreationCommand {
		public ConditionalFormattingTopBottomRuleCreationCommand(IErrorHandler errorHandler, IFormulaConditionalFormattingViewInfo viewInfo)
			: base(errorHandler, viewInfo) {
		}
		/// <summary>
		/// The hard cast throws InvalidCastException if the comparer is not a rank comparer. The
		/// rank must lie within 1 to 1000 inclusive: 0 or 1001 yields a CondFmtRank error, while
		/// 1000 passes a null error to HandleError.
		/// </summary>
		protected internal override bool Validate() {
			IModelErrorInfo error = null;
			int rank = ((ConditionalFormattingRankComparer)ViewInfo.Comparer).Rank;
			if(rank < 1 || rank > 1000)
				error = new ModelErrorInfo(ModelErrorType.CondFmtRank);
			return HandleError(error);
		}
	}
	/// <summary>
	/// Maps creator data to the matching comparer type for a new conditional formatting rule.
	/// </summary>
	internal static class ConditionalFormattingComparerFactory {
		/// <summary>
		/// Returns null in three cases: the data is not formula creator data, the rule type is not
		/// listed, or an ExpressionIsTrue rule has no formulas.
		/// </summary>
		public static ConditionalFormattingComparerBase Create(ConditionalFormattingCreatorData creatorData) {
			ConditionalFormattingComparerBase result = null;
			ConditionalFormattingFormulaCreatorData data = creatorData as ConditionalFormattingFormulaCreatorData;
			if (data != null) {
				Worksheet sheet = creatorData.Sheet;
				switch (creatorData.RuleType) {
					case ConditionalFormattingRuleType.AboveOrBelowAverage:
						result = new ConditionalFormattingAverageComparer(sheet,
							ConditionalFormattingAverageComparer.ConvertToConditionCode(data.AboveAverage, data.EqualAverage), data.StdDev);
						break;
					case ConditionalFormattingRuleType.BeginsWithText:
						result = new ConditionalFormattingTextComparer(sheet,
							ConditionalFormattingTextCondition.BeginsWith, data.Text);
						break;
					case ConditionalFormattingRuleType.ContainsText:
						result = new ConditionalFormattingTextComparer(sheet,
							ConditionalFormattingTextCondition.Contains, data.Text);
						break;
					case ConditionalFormattingRuleType.EndsWithText:
						result = new ConditionalFormattingTextComparer(sheet,
							ConditionalFormattingTextCondition.EndsWith, data.Text);
						break;
					case ConditionalFormattingRuleType.NotContainsText:
						result = new ConditionalFormattingTextComparer(sheet,
							ConditionalFormattingTextCondition.NotContains, data.Text);
						break;
					case ConditionalFormattingRuleType.CellIsBlank:
						result = new ConditionalFormattingSpecialComparer(sheet, ConditionalFormattingSpecialCondition.ContainBlanks);
						break;
					case ConditionalFormattingRuleType.CellIsNotBlank:
						result = new ConditionalFormattingSpecialComparer(sheet, ConditionalFormattingSpecialCondition.ContainNonBlanks);
						break;
					// Only this rule type depends on the operator and may throw on bad input.
					case ConditionalFormattingRuleType.CompareWithFormulaResult:
						result = CreateFromOperator(data);
						break;
					case ConditionalFormattingRuleType.ContainsErrors:
						result = new ConditionalFormattingSpecialComparer(sheet, ConditionalFormattingSpecialCondition.ContainError);
						break;
					case ConditionalFormattingRuleType.DuplicateValues:
						result = new ConditionalFormattingSpecialComparer(sheet, ConditionalFormattingSpecialCondition.ContainDuplicateValue);
						break;
					case ConditionalFormattingRuleType.ExpressionIsTrue:
						// Uses only the first formula; any further formulas are ignored.
						if (data.Formulas.Count > 0)
							result = new ConditionalFormattingExpressionComparer(sheet, 
								ConditionalFormattingExpressionCondition.ExpressionIsTrue, data.Formulas[0]);
						break;
					case ConditionalFormattingRuleType.InsideDatePeriod:
						result = new ConditionalFormattingTimePeriodComparer(sheet, data.TimePeriod);
						break;
					case ConditionalFormattingRuleType.NotContainsErrors:
						result = new ConditionalFormattingSpecialComparer(sheet, ConditionalFormattingSpecialCondition.NotContainError);
						break;
					case ConditionalFormattingRuleType.TopOrBottomValue:
						result = new ConditionalFormattingRankComparer(sheet,
							ConditionalFormattingRankComparer.ConvertToConditionCode(!data.Bottom, data.Percent), data.Rank);
						break;
					case ConditionalFormattingRuleType.UniqueValue:
						result = new ConditionalFormattingSpecialComparer(sheet, ConditionalFormattingSpecialCondition.ContainUniqueValue);
						break;
				}
			}
			return result;
		}
		/// <summary>
		/// Picks the comparer from CfOperator, using the first formula as the operand. With no
		/// formulas it throws before reading the list.
		/// </summary>
		static ConditionalFormattingComparerBase CreateFromOperator(ConditionalFormattingFormulaCreatorData data) {
			int count = data.Formulas.Count;
			if(count < 1) {
				Exceptions.ThrowInvalidOperationException("Too few arguments");
				return null;
			}
			string formula1 = data.Formulas[0];
			Worksheet sheet = data.Sheet;
			switch(data.CfOperator) {
				case ConditionalFormattingOperator.BeginsWith:
					return new ConditionalFormattingTextComparer(sheet,
												  ConditionalFormattingTextCondition.BeginsWith, formula1);
				// Between maps to the Inside range condition on formulas 0 and 1. A single formula
				// raises the too-few-arguments error.
				case ConditionalFormattingOperator.Between:
					if(count < 2)
						Exceptions.ThrowInvalidOperationException("Too few arguments");
					else
						return new ConditionalFormattingRangeComparer(sheet,
							ConditionalFormattingRangeCondition.Inside, formula1, data.Formulas[1]);
					break;
				case ConditionalFormattingOperator.ContainsText:
					return new ConditionalFormattingTextComparer(sheet,
														  ConditionalFormattingTextCondition.Contains, formula1);
				case ConditionalFormattingOperator.EndsWith:
					return new ConditionalFormattingTextComparer(sheet,
														  ConditionalFormattingTextCondition.EndsWith, formula1);
				case ConditionalFormattingOperator.Equal:
					return new ConditionalFormattingExpressionComparer(sheet,
														  ConditionalFormattingExpressionCondition.EqualTo, formula1);
				case ConditionalFormattingOperator.GreaterThan:
					return new ConditionalFormattingExpressionComparer(sheet,
														  ConditionalFormattingExpressionCondition.GreaterThan, formula1);
				case ConditionalFormattingOperator.GreaterThanOrEqual:
					return new ConditionalFormattingExpressionComparer(sheet,
														  ConditionalFormattingExpressionCondition.GreaterThanOrEqual, formula1);
				case ConditionalFormattingOperator.LessThan:
					return new ConditionalFormattingExpressionComparer(sheet,
														  ConditionalFormattingExpressionCondition.LessThan, formula1);
				case ConditionalFormattingOperator.LessThanOrEqual:
					return new ConditionalFormattingExpressionComparer(sheet,
														  ConditionalFormattingExpressionCondition.LessThanOrEqual, formula1);
				// NotBetween mirrors Between but uses the Outside condition.
				case ConditionalFormattingOperator.NotBetween:
					if(count < 2)
						Exceptions.ThrowInvalidOperationException("Too few arguments");
					else
						return new ConditionalFormattingRangeComparer(sheet,
							ConditionalFormattingRangeCondition.Outside, formula1, data.Formulas[1]);
					break;
				case ConditionalFormattingOperator.NotContains:
					return new ConditionalFormattingTextComparer(sheet,
														  ConditionalFormattingTextCondition.NotContains, formula1);
				// NotEqual maps to the InequalTo expression condition.
				case ConditionalFormattingOperator.NotEqual:
					return new ConditionalFormattingExpressionComparer(sheet,
														  ConditionalFormattingExpressionCondition.InequalTo, formula1);
			}
			// Any operator that no case handles ends here.
			Exceptions.ThrowInvalidOperationException("Invalid value of conditional formatting operator");
			return null;
		}
	}
}
