/*
 * Decides whether a cell is blank, non-blank, an error, not an error, or a duplicate or unique
 * value within its conditional formatting's range. The condition lives in the shared comparer
 * info, and changing it rebuilds the postfix expression once an owner is bound. Bind stores the
 * owner and calls PrepareExpression; Evaluate loads the cell's value into the CellValue token and
 * runs that expression. GetFormula builds a separate formula over a reference to the tested cell,
 * and GetOpenXmlTypeId maps the condition to its rule type.
 */
using DevExpress.Utils;
using DevExpress.Office.Utils;

namespace DevExpress.XtraSpreadsheet.Model {
	#region ConditionalFormattingSpecialComparer
	public class ConditionalFormattingSpecialComparer : ConditionalFormattingComparerBase {
		#region Fields
		ParsedExpression expression;
		#endregion
		#region C-tor
		protected ConditionalFormattingSpecialComparer(Worksheet sheet) : base(sheet, ConditionalFormattingComparerInfoCache.DefaultSpecialItemIndex) {
		}
		protected internal ConditionalFormattingSpecialComparer(Worksheet sheet, int infoIndex)
			: base(sheet, infoIndex) {
		}
		/// <summary>
		/// Owner is still null here, so setting Condition only updates the info; the expression is
		/// built later by Bind.
		/// </summary>
		public ConditionalFormattingSpecialComparer(Worksheet sheet, ConditionalFormattingSpecialCondition condition)
			: this(sheet) {
			this.Condition = condition;
		}
		#endregion
		#region Properties
		ConditionalFormattingSpecialComparerInfo InfoCasted { get { return Info as ConditionalFormattingSpecialComparerInfo; } }
		public override ConditionalFormattingRuleType OpenXmlTypeId { get { return GetOpenXmlTypeId(); } }
		protected ParsedExpression Expression { get { return expression; } set { expression = value; } }
		public ConditionalFormattingSpecialCondition Condition {
			get { return InfoCasted.Condition; }
			set {
				if (Condition == value)
					return;
				SetPropertyValue(SetConditionCore, value);
			}
		}
		DocumentModelChangeActions SetConditionCore(ConditionalFormattingComparerInfo info, ConditionalFormattingSpecialCondition value) {
			ConditionalFormattingSpecialComparerInfo theInfo = info as ConditionalFormattingSpecialComparerInfo;
			if (theInfo != null) {
				theInfo.Condition = value;
				// The expression depends on the condition and, for duplicate and unique checks, on
				// Owner.CellRange, so it is rebuilt only once an owner exists.
				if (Owner != null)
					PrepareExpression();
			}
			return DocumentModelChangeActions.None;
		}
		#endregion
		/// <summary>
		/// A condition with no case maps to Unknown instead of throwing.
		/// </summary>
		protected ConditionalFormattingRuleType GetOpenXmlTypeId() {
			switch (Condition) {
				case ConditionalFormattingSpecialCondition.ContainBlanks:
					return ConditionalFormattingRuleType.CellIsBlank;
				case ConditionalFormattingSpecialCondition.ContainDuplicateValue:
					return ConditionalFormattingRuleType.DuplicateValues;
				case ConditionalFormattingSpecialCondition.ContainError:
					return ConditionalFormattingRuleType.ContainsErrors;
				case ConditionalFormattingSpecialCondition.ContainUniqueValue:
					return ConditionalFormattingRuleType.UniqueValue;
				case ConditionalFormattingSpecialCondition.ContainNonBlanks:
					return ConditionalFormattingRuleType.CellIsNotBlank;
				case ConditionalFormattingSpecialCondition.NotContainError:
					return ConditionalFormattingRuleType.NotContainsErrors;
			}
			return ConditionalFormattingRuleType.Unknown;
		}
		/// <summary>
		/// The cell's value goes into the CellValue token used throughout the expression, the
		/// current cell is pushed for evaluation and popped in finally, and a null expression or an
		/// error result gives false.
		/// </summary>
		protected internal override bool Evaluate(ICell cell) {
			Guard.ArgumentNotNull(cell, "cell");
			if (Expression != null) {
				this.CellValue.Value = ((ICellBase)cell).Value;
				WorkbookDataContext context = this.DocumentModel.DataContext;
				context.PushCurrentCell(cell);
				VariantValue result;
				try {
					result = Expression.Evaluate(context).ToBoolean(context);
				}
				finally {
					context.PopCurrentCell();
				}
				if (!result.IsError)
					return result.BooleanValue;
			}
			return false;
		}
		protected internal override void Bind(IConditionalFormatting conditionalFormatting) {
			Guard.ArgumentNotNull(conditionalFormatting, "conditionalFormatting");
			Owner = conditionalFormatting;
			PrepareExpression();
		}
		protected internal override DocumentModelChangeActions GetBatchUpdateChangeActions() {
			return DocumentModelChangeActions.None;
		}
		/// <summary>
		/// The relative reference with offset (0, 0) points at the cell being tested. Duplicate and
		/// unique conditions return null, and a condition with no case returns an empty expression.
		/// </summary>
		protected internal override ParsedExpression GetFormula() {
			ParsedExpression result = new ParsedExpression();
			ParsedThingRefRel reference = new ParsedThingRefRel(new CellOffset(0, 0, CellOffsetType.Offset, CellOffsetType.Offset));
			switch (Condition) {
				case ConditionalFormattingSpecialCondition.ContainBlanks:
					result.Add(reference);
					result.Add(new ParsedThingFuncVar(funcTrim, 1));
					result.Add(new ParsedThingFuncVar(funcLen, 1));
					// LEN(TRIM(ref)) = 0, so a cell holding only spaces counts as blank.
					result.Add(zeroExpression);
					result.Add(ParsedThingEqual.Instance);
					break;
				case ConditionalFormattingSpecialCondition.ContainError:
					result.Add(reference);
					result.Add(new ParsedThingFuncVar(funcIsError, 1));
					break;
				case ConditionalFormattingSpecialCondition.ContainUniqueValue:
				case ConditionalFormattingSpecialCondition.ContainDuplicateValue:
					return null;
				case ConditionalFormattingSpecialCondition.ContainNonBlanks:
					result.Add(reference);
					result.Add(new ParsedThingFuncVar(funcTrim, 1));
					result.Add(new ParsedThingFuncVar(funcLen, 1));
					result.Add(zeroExpression);
					result.Add(ParsedThingGreater.Instance);
					break;
				case ConditionalFormattingSpecialCondition.NotContainError:
					result.Add(reference);
					result.Add(new ParsedThingFuncVar(funcIsError, 1));
					result.Add(new ParsedThingFuncVar(funcNot, 1));
					break;
			}
			return result;
		}
		/// <summary>
		/// Built into a fresh list and stored only after the switch, so an unknown condition throws
		/// before the old Expression is replaced.
		/// </summary>
		protected void PrepareExpression() {
			ParsedExpression tmpfExpression = new ParsedExpression();
			switch (Condition) {
				case ConditionalFormattingSpecialCondition.ContainBlanks:
					// LEN(TRIM(v)) <= 0; LEN is never negative, so this matches the = 0 test in
					// GetFormula. For two spaces, TRIM gives empty text and LEN gives 0, so the
					// cell matches.
					tmpfExpression.Add(this.CellValue);
					tmpfExpression.Add(new ParsedThingFuncVar(funcTrim, 1));
					tmpfExpression.Add(new ParsedThingFuncVar(funcLen, 1));
					tmpfExpression.Add(zeroExpression);
					tmpfExpression.Add(ParsedThingLessEqual.Instance);
					break;
				case ConditionalFormattingSpecialCondition.ContainDuplicateValue:
					// AND(NOT(ISBLANK(v)), COUNTIF(range, v) > 1), where COUNTIF takes the range
					// pushed before v. In a range of 5, 5, 7 each 5 counts 2 and matches, while 7
					// counts 1 and does not. Blank cells never match.
					tmpfExpression.Add(this.CellValue);
					tmpfExpression.Add(new ParsedThingFuncVar(funcIsBlank, 1));
					tmpfExpression.Add(new ParsedThingFuncVar(funcNot, 1));
					tmpfExpression.Add(new ParsedThingVariantValue(new VariantValue() { CellRangeValue = Owner.CellRange }));
					tmpfExpression.Add(this.CellValue);
					tmpfExpression.Add(new ParsedThingFuncVar(funcCountIf, 2));
					tmpfExpression.Add(oneExpression);
					tmpfExpression.Add(ParsedThingGreater.Instance);
					tmpfExpression.Add(new ParsedThingFuncVar(funcAnd, 2));
					break;
				case ConditionalFormattingSpecialCondition.ContainError:
					tmpfExpression.Add(this.CellValue);
					tmpfExpression.Add(new ParsedThingFuncVar(funcIsError, 1));
					break;
				case ConditionalFormattingSpecialCondition.ContainUniqueValue:
					// Same as the duplicate case but with <= 1, so in 5, 5, 7 only the 7 matches;
					// blank cells are excluded here too.
					tmpfExpression.Add(this.CellValue);
					tmpfExpression.Add(new ParsedThingFuncVar(funcIsBlank, 1));
					tmpfExpression.Add(new ParsedThingFuncVar(funcNot, 1));
					tmpfExpression.Add(new ParsedThingVariantValue(new VariantValue() { CellRangeValue = Owner.CellRange }));
					tmpfExpression.Add(this.CellValue);
					tmpfExpression.Add(new ParsedThingFuncVar(funcCountIf, 2));
					tmpfExpression.Add(oneExpression);
					tmpfExpression.Add(ParsedThingLessEqual.Instance);
					tmpfExpression.Add(new ParsedThingFuncVar(funcAnd, 2));
					break;
				case ConditionalFormattingSpecialCondition.ContainNonBlanks:
					// IF(ISERROR(v), TRUE, LEN(TRIM(v)) > 0): an error cell counts as non-blank,
					// rather than the result coming from trimming an error value.
					tmpfExpression.Add(this.CellValue);
					tmpfExpression.Add(new ParsedThingFuncVar(funcIsError, 1));
					tmpfExpression.Add(trueExpression);
					tmpfExpression.Add(this.CellValue);
					tmpfExpression.Add(new ParsedThingFuncVar(funcTrim, 1));
					tmpfExpression.Add(new ParsedThingFuncVar(funcLen, 1));
					tmpfExpression.Add(zeroExpression);
					tmpfExpression.Add(ParsedThingGreater.Instance);
					tmpfExpression.Add(new ParsedThingFuncVar(funcIf, 3));
					break;
				case ConditionalFormattingSpecialCondition.NotContainError:
					tmpfExpression.Add(this.CellValue);
					tmpfExpression.Add(new ParsedThingFuncVar(funcIsError, 1));
					tmpfExpression.Add(new ParsedThingFuncVar(funcNot, 1));
					break;
				default:
					Exceptions.ThrowArgumentException("Condition", Condition);
					break;
			}
			Expression = tmpfExpression;
		}
		/// <summary>
		/// Hands the built expression, including any range token taken from Owner.CellRange, to the
		/// reference walker.
		/// </summary>
		protected override void ProcessNotification(ReferenceThingsRPNVisitor walker) {
			walker.Process(this.expression);
		}
	}
	#endregion
}
