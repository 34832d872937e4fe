/*
 * Decides whether a cell value is above or below the average of the rule's range, optionally
 * shifted by a multiple of the standard deviation, for conditional formatting. Condition and
 * StdDev live in the info record reached through the base class. Bind stores the owning formatting
 * and builds a reverse-Polish expression over the owner's range. Evaluate then runs that
 * expression for each cell, with the cell's value loaded into the shared CellValue token. Setting
 * Condition or StdDev only updates the info record, so the expression picks up the new values at
 * the next Bind.
 */
#region Using directives
using DevExpress.Utils;
using DevExpress.Office.Utils;
#endregion
namespace DevExpress.XtraSpreadsheet.Model {
	#region ConditionalFormattingAverageComparer
	public class ConditionalFormattingAverageComparer : ConditionalFormattingComparerBase {
		/// <summary>
		/// Compiled test in reverse-Polish order; it stays null until Bind, and while it is null
		/// Evaluate answers false.
		/// </summary>
		ParsedExpression expression; 
		protected ConditionalFormattingAverageComparer(Worksheet sheet)
			: base(sheet, ConditionalFormattingComparerInfoCache.DefaultAverageItemIndex) {
		}
		protected internal ConditionalFormattingAverageComparer(Worksheet sheet, int infoIndex)
			: base(sheet, infoIndex) {
		}
		/// <summary>
		/// Condition is set before StdDev; each setter skips the write when the value already
		/// matches.
		/// </summary>
		public ConditionalFormattingAverageComparer(Worksheet sheet, ConditionalFormattingAverageCondition condition, int stdDev) : this(sheet) {
			this.Condition = condition;
			this.StdDev = stdDev;
		}
		public ConditionalFormattingAverageComparer(Worksheet sheet, ConditionalFormattingAverageCondition condition) : this(sheet, condition, 0) {
		}
		public ConditionalFormattingAverageComparerInfo InfoCastedToAverage { get { return Info as ConditionalFormattingAverageComparerInfo; } }
		public override ConditionalFormattingRuleType OpenXmlTypeId { get { return ConditionalFormattingRuleType.AboveOrBelowAverage; } }
		public bool IsEqualAverage { get { return GetIsEqualAverage(); } }
		public bool IsAboveAverage { get { return GetIsAboveAverage(); } }
		protected ParsedExpression Expression { get { return expression; } set { expression = value; } }
		#region Public properties
		public ConditionalFormattingAverageCondition Condition {
			get { return InfoCastedToAverage.Condition; }
			set {
				if (Condition == value)
					return;
				// SetPropertyValue hands SetConditionCore the info record to change; a record of
				// another type is left untouched and nothing is reported as changed.
				SetPropertyValue<ConditionalFormattingAverageCondition>(SetConditionCore, value);
			}
		}
		DocumentModelChangeActions SetConditionCore(ConditionalFormattingComparerInfo info, ConditionalFormattingAverageCondition value) {
			ConditionalFormattingAverageComparerInfo infoAverage = info as ConditionalFormattingAverageComparerInfo;
			if (infoAverage != null)
				infoAverage.Condition = value;
			return DocumentModelChangeActions.None;
		}
		public int StdDev {
			get { return InfoCastedToAverage.StdDev; }
			set {
				if (StdDev == value)
					return;
				SetPropertyValue<int>(SetStdDevCore, value);
			}
		}
		DocumentModelChangeActions SetStdDevCore(ConditionalFormattingComparerInfo info, int value) {
			ConditionalFormattingAverageComparerInfo infoAverage = info as ConditionalFormattingAverageComparerInfo;
			if (infoAverage != null)
				infoAverage.StdDev = value;
			return DocumentModelChangeActions.None;
		}
		#endregion
		/// <summary>
		/// True only for AboveOrEqual and BelowOrEqual, the variants whose comparison also accepts
		/// a value equal to the threshold.
		/// </summary>
		bool GetIsEqualAverage() {
			ConditionalFormattingAverageCondition condition = Condition;
			return condition == ConditionalFormattingAverageCondition.AboveOrEqual || condition == ConditionalFormattingAverageCondition.BelowOrEqual;
		}
		bool GetIsAboveAverage() {
			ConditionalFormattingAverageCondition condition = Condition;
			return condition == ConditionalFormattingAverageCondition.Above || condition == ConditionalFormattingAverageCondition.AboveOrEqual;
		}
		/// <summary>
		/// Loads the cell's value into CellValue, which the expression reads twice, then evaluates
		/// with the cell pushed as current. The finally block pops the cell even when evaluation
		/// throws, keeping the data context's cell stack balanced. An error result gives false.
		/// </summary>
		protected internal override bool Evaluate(ICell cell) {
			Guard.ArgumentNotNull(cell, "cell");
			if (Expression != null) {
				CellValue.Value = cell.Value;
				WorkbookDataContext dataContext = DocumentModel.DataContext;
				dataContext.PushCurrentCell(cell);
				VariantValue value;
				try {
					value = Expression.Evaluate(dataContext).ToBoolean(dataContext);
				} finally {
					dataContext.PopCurrentCell();
				}
				if (!value.IsError)
					return value.BooleanValue;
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
		protected void AppendAverageExpression(ParsedExpression target) {
			target.Add(new ParsedThingVariantValue(new VariantValue() { CellRangeValue = Owner.CellRange }));
			target.Add(new ParsedThingFuncVar(funcAverage, 1)); 
		}
		/// <summary>
		/// Appends AVERAGE(range) plus or minus STDEV(range) times stdDev, and leaves the multiply
		/// out when stdDev is 1. With stdDev 2 and above true, the tokens are range, AVERAGE,
		/// range, STDEV, 2, *, + which gives AVERAGE(range)+STDEV(range)*2.
		/// </summary>
		protected void AppendAverageStDevExpression(ParsedExpression target, bool above, int stdDev) {
			AppendAverageExpression(target);
			target.Add(new ParsedThingVariantValue(new VariantValue() { CellRangeValue = Owner.CellRange }));
			target.Add(new ParsedThingFuncVar(funcStDev, 1)); 
			if (stdDev > 1) {
				target.Add(new ParsedThingInteger() { Value = stdDev});
				target.Add(ParsedThingMultiply.Instance);
			}
			if (above)
				target.Add(ParsedThingAdd.Instance);
			else
				target.Add(ParsedThingSubtract.Instance);
		}
		/// <summary>
		/// Builds AND(ISNUMBER(v), v op AVERAGE(range)), where v is CellValue, so non-numeric
		/// values fail the test. For Above the tokens read v, ISNUMBER, v, range, AVERAGE, &gt;,
		/// AND.
		/// </summary>
		protected void PrepareForAverage() {
			ParsedExpression target = new ParsedExpression();
			target.Add(CellValue); 
			target.Add(new ParsedThingFuncVar(funcIsNumber, 1)); 
			target.Add(CellValue);
			AppendAverageExpression(target);
			switch (Condition) {
				case ConditionalFormattingAverageCondition.Above:
					target.Add(ParsedThingGreater.Instance);
					break;
				case ConditionalFormattingAverageCondition.AboveOrEqual:
					target.Add(ParsedThingGreaterEqual.Instance);
					break;
				case ConditionalFormattingAverageCondition.Below:
					target.Add(ParsedThingLess.Instance);
					break;
				case ConditionalFormattingAverageCondition.BelowOrEqual:
					target.Add(ParsedThingLessEqual.Instance);
					break;
				// Any other condition throws before Expression is replaced.
				default: Exceptions.ThrowArgumentException("Condition", Condition); break;
			}
			target.Add(new ParsedThingFuncVar(funcAnd, 2)); 
			Expression = target;
		}
		/// <summary>
		/// Same shape as PrepareForAverage, but the threshold is shifted by StdDev deviations:
		/// upward for the Above variants, downward for the Below ones. For example, Below with
		/// StdDev 1 gives AND(ISNUMBER(v), v &lt; AVERAGE(range)-STDEV(range)).
		/// </summary>
		protected void PrepareForStdDev() {
			ParsedExpression target = new ParsedExpression();
			target.Add(CellValue); 
			target.Add(new ParsedThingFuncVar(funcIsNumber, 1)); 
			target.Add(CellValue);
			switch (Condition) {
				case ConditionalFormattingAverageCondition.Above:
					AppendAverageStDevExpression(target, true, StdDev);
					target.Add(ParsedThingGreater.Instance);
					break;
				case ConditionalFormattingAverageCondition.AboveOrEqual:
					AppendAverageStDevExpression(target, true, StdDev);
					target.Add(ParsedThingGreaterEqual.Instance);
					break;
				case ConditionalFormattingAverageCondition.Below:
					AppendAverageStDevExpression(target, false, StdDev);
					target.Add(ParsedThingLess.Instance);
					break;
				case ConditionalFormattingAverageCondition.BelowOrEqual:
					AppendAverageStDevExpression(target, false, StdDev);
					target.Add(ParsedThingLessEqual.Instance);
					break;
				default: Exceptions.ThrowArgumentException("Condition", Condition); break;
			}
			target.Add(new ParsedThingFuncVar(funcAnd, 2)); 
			Expression = target;
		}
		/// <summary>
		/// A StdDev of zero or less selects the plain-average form.
		/// </summary>
		protected void PrepareExpression() {
			if (StdDev > 0)
				PrepareForStdDev();
			else
				PrepareForAverage();
		}
		/// <summary>
		/// Maps the two flags to one of the four conditions; isAbove false with isEqual true falls
		/// through to BelowOrEqual.
		/// </summary>
		public static ConditionalFormattingAverageCondition ConvertToConditionCode(bool isAbove, bool isEqual) {
			if (isAbove && !isEqual)
				return ConditionalFormattingAverageCondition.Above;
			if (isAbove && isEqual)
				return ConditionalFormattingAverageCondition.AboveOrEqual;
			if (!isAbove && !isEqual)
				return ConditionalFormattingAverageCondition.Below;
			return ConditionalFormattingAverageCondition.BelowOrEqual;
		}
		/// <summary>
		/// Passes the compiled expression, which is null before Bind, to the reference visitor.
		/// </summary>
		protected override void ProcessNotification(ReferenceThingsRPNVisitor walker) {
			walker.Process(expression);
		}
	}
	#endregion
}
