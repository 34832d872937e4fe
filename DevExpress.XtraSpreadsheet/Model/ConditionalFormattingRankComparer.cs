/*
 * Decides whether a cell falls in the top or bottom N, or top or bottom N percent, of the values
 * in its conditional formatting's range. Condition and Rank live in the shared comparer info and
 * change through SetPropertyValue. Bind stores the owner and calls PrepareExpression, which builds
 * a postfix token list over Owner.CellRange. Evaluate loads the cell's value into the CellValue
 * token and runs that list, and returns false until Bind has run.
 */
using DevExpress.Utils;
using DevExpress.Office.Utils;

namespace DevExpress.XtraSpreadsheet.Model {
	#region ConditionalFormattingRankComparer
	public class ConditionalFormattingRankComparer : ConditionalFormattingComparerBase {
		#region Fields
		ParsedExpression expression;
		#endregion
		#region C-tor
		protected ConditionalFormattingRankComparer(Worksheet sheet) : base(sheet, ConditionalFormattingComparerInfoCache.DefaultRankItemIndex) {
		}
		protected internal ConditionalFormattingRankComparer(Worksheet sheet, int infoIndex)
			: base(sheet, infoIndex) {
		}
		/// <summary>
		/// Both values go through their setters, so each is written into the info through
		/// SetPropertyValue.
		/// </summary>
		public ConditionalFormattingRankComparer(Worksheet sheet, ConditionalFormattingRankCondition condition, int rank) 
			: this(sheet) {
			this.Condition = condition;
			this.Rank = rank;
		}
		#endregion
		#region Properties
		public override ConditionalFormattingRuleType OpenXmlTypeId {
			get {
				return ConditionalFormattingRuleType.TopOrBottomValue;
			}
		}
		public bool IsPercent {
			get {
				return GetIsPercent();
			}
		}
		public bool IsTop {
			get {
				return GetIsTop();
			}
		}
		protected ParsedExpression Expression { get { return expression; } set { expression = value; } }
		/// <summary>
		/// Changing Condition or Rank here does not rebuild Expression; only Bind calls
		/// PrepareExpression, so the new value reaches evaluation at the next Bind.
		/// </summary>
		public ConditionalFormattingRankCondition Condition {
			get { return AsRankComparer.Condition; }
			set {
				if (Condition == value)
					return;
				SetPropertyValue(SetConditionCore, value);
			}
		}
		DocumentModelChangeActions SetConditionCore(ConditionalFormattingComparerInfo info, ConditionalFormattingRankCondition value) {
			ConditionalFormattingRankComparerInfo theInfo = info as ConditionalFormattingRankComparerInfo;
			if (theInfo != null) {
				theInfo.Condition = value;
			}
			return DocumentModelChangeActions.None;
		}
		public int Rank {
			get { return AsRankComparer.Rank; }
			set {
				if (Rank == value)
					return;
				SetPropertyValue(SetRankCore, value);
			}
		}
		DocumentModelChangeActions SetRankCore(ConditionalFormattingComparerInfo info, int value) {
			ConditionalFormattingRankComparerInfo theInfo = info as ConditionalFormattingRankComparerInfo;
			if (theInfo != null) {
				theInfo.Rank = value;
			}
			return DocumentModelChangeActions.None;
		}
		#endregion
		protected bool GetIsPercent() {
			ConditionalFormattingRankCondition condition = this.Condition;
			return condition == ConditionalFormattingRankCondition.BottomByPercent || condition == ConditionalFormattingRankCondition.TopByPercent;
		}
		protected bool GetIsTop() {
			ConditionalFormattingRankCondition condition = this.Condition;
			return condition == ConditionalFormattingRankCondition.TopByPercent || condition == ConditionalFormattingRankCondition.TopByRank;
		}
		/// <summary>
		/// The Append methods place the CellValue token into the expression, so setting its Value
		/// feeds this cell's value to every place it appears. The current cell is popped in finally
		/// so the context stays balanced if evaluation throws. An error result gives false.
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
		void AppendLargeOrSmall(ParsedExpression target, bool top) {
			if (top) {
				target.Add(new ParsedThingFuncVar(funcLarge, 2));
				target.Add(ParsedThingGreaterEqual.Instance);
			}
			else {
				target.Add(new ParsedThingFuncVar(funcSmall, 2));
				target.Add(ParsedThingLessEqual.Instance);
			}
		}
		/// <summary>
		/// Builds AND(ISNUMBER(v), Rank &gt;= RANK(v, range, order)) in postfix, with order 0 for
		/// top and 1 for bottom. With Rank 3 and top, numbers ranked 1 to 3 from the largest match;
		/// tied values share a rank, so more than three cells can match.
		/// </summary>
		protected void AppendRankExpression(ParsedExpression target, bool top) {
			target.Add(this.CellValue);
			target.Add(new ParsedThingFuncVar(funcIsNumber, 1));
			target.Add(new ParsedThingNumeric() { Value = this.Rank });
			target.Add(this.CellValue);
			target.Add(new ParsedThingVariantValue(new VariantValue() { CellRangeValue = Owner.CellRange }));
			target.Add(top ? zeroExpression : oneExpression);
			target.Add(new ParsedThingFuncVar(funcRank, 3));
			target.Add(ParsedThingGreaterEqual.Instance);
			target.Add(new ParsedThingFuncVar(funcAnd, 2));
		}
		/// <summary>
		/// Builds AND(ISNUMBER(v), v &gt;= LARGE(range, n)) for top, or SMALL with &lt;= for
		/// bottom, where n = MAX(ROUNDDOWN(COUNT(range) * Rank * 0.01, 0), 1). With 20 numbers and
		/// Rank 10, n is 2. With 5 numbers, 0.5 rounds down to 0 and MAX lifts it to 1.
		/// </summary>
		protected void AppendPercentExpression(ParsedExpression target, bool top) {
			VariantValue variantArea = new VariantValue() { CellRangeValue = Owner.CellRange };
			ParsedThingVariantValue variantTarget = new ParsedThingVariantValue(variantArea);
			target.Add(this.CellValue);
			target.Add(new ParsedThingFuncVar(funcIsNumber, 1));
			target.Add(this.CellValue);
			target.Add(variantTarget);
			// The same range token is pushed twice: once as the first argument of LARGE or SMALL,
			// once for COUNT.
			target.Add(variantTarget);
			target.Add(new ParsedThingFuncVar(funcCount, 1));
			target.Add(new ParsedThingNumeric() { Value = this.Rank * 0.01 });
			target.Add(ParsedThingMultiply.Instance);
			target.Add(zeroExpression);
			target.Add(new ParsedThingFuncVar(funcRoundDown, 2));
			target.Add(oneExpression);
			target.Add(new ParsedThingFuncVar(funcMax, 2));
			AppendLargeOrSmall(target, top);
			target.Add(new ParsedThingFuncVar(funcAnd, 2));
		}
		/// <summary>
		/// Builds into a fresh list and assigns it only at the end, so an unknown condition throws
		/// before Expression is replaced. Owner must already be set, since the range comes from
		/// Owner.CellRange.
		/// </summary>
		protected void PrepareExpression() {
			ParsedExpression tmpExpression = new ParsedExpression();
			switch (Condition) {
				case ConditionalFormattingRankCondition.BottomByPercent:
					AppendPercentExpression(tmpExpression, false);
					break;
				case ConditionalFormattingRankCondition.BottomByRank:
					AppendRankExpression(tmpExpression, false);
					break;
				case ConditionalFormattingRankCondition.TopByPercent:
					AppendPercentExpression(tmpExpression, true);
					break;
				case ConditionalFormattingRankCondition.TopByRank:
					AppendRankExpression(tmpExpression, true);
					break;
				default:
					Exceptions.ThrowArgumentException("Condition", Condition);
					break;
			}
			this.Expression = tmpExpression;
		}
		/// <summary>
		/// Inverse of IsTop and IsPercent: (true, false) gives TopByRank, (false, true) gives
		/// BottomByPercent.
		/// </summary>
		public static ConditionalFormattingRankCondition ConvertToConditionCode(bool isTop, bool isPercent) {
			if (isTop) {
				if (!isPercent)
					return ConditionalFormattingRankCondition.TopByRank;
				else
					return ConditionalFormattingRankCondition.TopByPercent;
			}
			else {
				if (!isPercent)
					return ConditionalFormattingRankCondition.BottomByRank;
				else
					return ConditionalFormattingRankCondition.BottomByPercent;
			}
		}
		protected override void ProcessNotification(ReferenceThingsRPNVisitor walker) {
			walker.Process(this.expression);
		}
	}
	#endregion
}
