/*
 * Implements a between / not-between conditional formatting test: a cell matches when its value
 * lies inside, or outside, a low and a high bound. The settings live in a
 * ConditionalFormattingRangeComparerInfo reached through Info. Each bound is either a double or a
 * string that is parsed as a number or a formula, and a flag records which. Setters go through
 * SetPropertyValue with a Core callback that updates the info and, once Owner is set, rebuilds the
 * cached RPN Expression. Bind sets Owner and builds the expression; Evaluate runs it for one cell.
 * ProcessNotification rewrites string bounds when references move.
 */
using System.Collections.Generic;
using DevExpress.Office.History;
using DevExpress.Office.Utils;
using DevExpress.Office.Model;
using DevExpress.Utils;
namespace DevExpress.XtraSpreadsheet.Model {
	public class ConditionalFormattingRangeComparer : ConditionalFormattingComparerBase {
		/// <summary>
		/// RPN expression rebuilt by PrepareExpression. While it is null, Evaluate returns false
		/// for every cell.
		/// </summary>
		ParsedExpression expression;
		 
		/// <summary>
		/// Recomputed on every PrepareExpression call: true when that bound parsed as a formula
		/// rather than a plain number.
		/// </summary>
		bool isLowFormulaValue;
		bool isHighFormulaValue;
		/// <summary>
		/// Starts from the cache's default range item; the public constructors then set the
		/// condition and the bounds.
		/// </summary>
		protected internal ConditionalFormattingRangeComparer(Worksheet sheet)
			: base(sheet, ConditionalFormattingComparerInfoCache.DefaultRangeItemIndex) {
		}
		protected internal ConditionalFormattingRangeComparer(Worksheet sheet, int infoIndex)
			: base(sheet, infoIndex) {
		}
		/// <summary>
		/// Numeric bounds clear the from-string flags, while the string overload below sets them
		/// and defers parsing to PrepareExpression.
		/// </summary>
		public ConditionalFormattingRangeComparer(Worksheet sheet, ConditionalFormattingRangeCondition condition, double lowValue, double highValue) 
			: this(sheet) {
			this.Condition = condition;
			SetLowValue(lowValue);
			SetHighValue(highValue);
		}
		public ConditionalFormattingRangeComparer(Worksheet sheet, ConditionalFormattingRangeCondition condition, string lowValue, string highValue) 
			: this(sheet) {
			this.Condition = condition;
			SetLowValue(lowValue);
			SetHighValue(highValue);
		}
		public ConditionalFormattingRangeComparerInfo InfoCasted { get { return Info as ConditionalFormattingRangeComparerInfo; } }
		public override ConditionalFormattingRuleType OpenXmlTypeId { get { return ConditionalFormattingRuleType.CompareWithFormulaResult; } }
		public override ConditionalFormattingOperator OpenXmlOperator {
			// Inside maps to Between; every other condition maps to NotBetween.
			get { return this.Condition == ConditionalFormattingRangeCondition.Inside ? ConditionalFormattingOperator.Between : ConditionalFormattingOperator.NotBetween; }
		}
		/// <summary>
		/// Reflects the last PrepareExpression call: true if either bound was parsed as a formula.
		/// </summary>
		protected internal override bool IsFormulaValue { get { return this.isLowFormulaValue || this.isHighFormulaValue; } }
		public bool IsInside { get { return Condition == ConditionalFormattingRangeCondition.Inside; } }
		protected ParsedExpression Expression { get { return expression; } set { expression = value; } }
		public ConditionalFormattingRangeCondition Condition {
			get { return InfoCasted.Condition; }
			set {
				// An equal value returns early and skips SetPropertyValue.
				if (Condition == value)
					return;
				SetPropertyValue(SetConditionCore, value);
			}
		}
		/// <summary>
		/// Callback for SetPropertyValue. Unlike the bound callbacks, it does not call
		/// PrepareExpression.
		/// </summary>
		DocumentModelChangeActions SetConditionCore(ConditionalFormattingComparerInfo info, ConditionalFormattingRangeCondition value) {
			ConditionalFormattingRangeComparerInfo infoRange = info as ConditionalFormattingRangeComparerInfo;
			if (infoRange != null) {
				infoRange.Condition = value;
			}
			return DocumentModelChangeActions.None;
		}
		public string LowValue {
			get {
				ConditionalFormattingRangeComparerInfo info = InfoCasted;
				// A numeric bound is formatted with the document's culture; a string bound is
				// returned exactly as it was stored.
				if (!info.IsLowValueFromString)
					return info.DoubleLowValue.ToString(this.DocumentModel.Culture);
				else
					return info.StringLowValue;
			}
			set { SetLowValue(value); }
		}
		public void SetLowValue(double value) {
			ConditionalFormattingRangeComparerInfo info = InfoCasted;
			// Returns early only when the bound is already numeric and equal. A string bound is
			// always replaced, even if its text spells the same number.
			if (!info.IsLowValueFromString && info.DoubleLowValue == value)
				return;
			SetPropertyValue(SetLowValueCore, value);
		}
		public void SetLowValue(string value) {
			ConditionalFormattingRangeComparerInfo info = InfoCasted;
			if (info.IsLowValueFromString && info.StringLowValue == value)
				return;
			SetPropertyValue(SetLowValueCore, value);
		}
		/// <summary>
		/// Checks the text by parsing it in the worksheet's data context and then discards the
		/// parsed expression. Returns null on success, otherwise an error info that carries the
		/// parse error.
		/// </summary>
		public IModelErrorInfo CanSetLowValue(string value) {
			ParsedExpression expression;
			ModelErrorType error = TryParseExpression(this.Worksheet.DataContext, value, out expression, false);
			if (error == ModelErrorType.OK)
				return null;
			else
				return new ModelErrorInfo(error);
		}
		/// <summary>
		/// Marks the bound as numeric. The expression is rebuilt only once an owner is bound;
		/// before that the value is stored but not compiled.
		/// </summary>
		DocumentModelChangeActions SetLowValueCore(ConditionalFormattingComparerInfo info, double value) {
			ConditionalFormattingRangeComparerInfo infoRange = info as ConditionalFormattingRangeComparerInfo;
			if (infoRange != null) {
				infoRange.DoubleLowValue = value;
				infoRange.IsLowValueFromString = false;
				if (Owner != null)
					PrepareExpression();
			}
			return DocumentModelChangeActions.None;
		}
		/// <summary>
		/// Marks the bound as text, so that PrepareExpression parses StringLowValue instead of
		/// using DoubleLowValue.
		/// </summary>
		DocumentModelChangeActions SetLowValueCore(ConditionalFormattingComparerInfo info, string value) {
			ConditionalFormattingRangeComparerInfo infoRange = info as ConditionalFormattingRangeComparerInfo;
			if (infoRange != null) {
				infoRange.StringLowValue = value;
				infoRange.IsLowValueFromString = true;
				if (Owner != null)
					PrepareExpression();
			}
			return DocumentModelChangeActions.None;
		}
		public string HighValue {
			get {
				ConditionalFormattingRangeComparerInfo info = InfoCasted;
				// Mirrors LowValue, using the high bound's flag and fields.
				if (!info.IsHighValueFromString)
					return info.DoubleHighValue.ToString(this.DocumentModel.Culture);
				else
					return info.StringHighValue;
			}
			set { SetHighValue(value); }
		}
		public void SetHighValue(double value) {
			ConditionalFormattingRangeComparerInfo info = InfoCasted;
			// Same early-return rule as SetLowValue(double), applied to the high bound.
			if (!info.IsHighValueFromString && info.DoubleHighValue == value)
				return;
			SetPropertyValue(SetHighValueCore, value);
		}
		public void SetHighValue(string value) {
			ConditionalFormattingRangeComparerInfo info = InfoCasted;
			if (info.IsHighValueFromString && info.StringHighValue == value)
				return;
			SetPropertyValue(SetHighValueCore, value);
		}
		public IModelErrorInfo CanSetHighValue(string value) {
			ParsedExpression expression;
			ModelErrorType error = TryParseExpression(this.Worksheet.DataContext, value, out expression, false);
			if (error == ModelErrorType.OK)
				return null;
			else
				return new ModelErrorInfo(error);
		}
		/// <summary>
		/// Same steps as the low-bound callbacks, on the high fields.
		/// </summary>
		DocumentModelChangeActions SetHighValueCore(ConditionalFormattingComparerInfo info, double value) {
			ConditionalFormattingRangeComparerInfo infoRange = info as ConditionalFormattingRangeComparerInfo;
			if (infoRange != null) {
				infoRange.DoubleHighValue = value;
				infoRange.IsHighValueFromString = false;
				if (Owner != null)
					PrepareExpression();
			}
			return DocumentModelChangeActions.None;
		}
		DocumentModelChangeActions SetHighValueCore(ConditionalFormattingComparerInfo info, string value) {
			ConditionalFormattingRangeComparerInfo infoRange = info as ConditionalFormattingRangeComparerInfo;
			if (infoRange != null) {
				infoRange.StringHighValue = value;
				infoRange.IsHighValueFromString = true;
				if (Owner != null)
					PrepareExpression();
			}
			return DocumentModelChangeActions.None;
		}
		protected internal override bool Evaluate(ICell cell) {
			Guard.ArgumentNotNull(cell, "cell");
			if (Expression != null) {
				// The cell's value goes into the shared CellValue operand that the expression
				// refers to. The expression is then evaluated with this cell as the current cell
				// and coerced to a boolean. An error result gives false. The finally block pops
				// the cell, so the context stack stays balanced even if evaluation throws.
				CellValue.Value = cell.Value;
				WorkbookDataContext context = DocumentModel.DataContext;
				context.PushCurrentCell(cell);
				try {
					VariantValue evaluation = Expression.Evaluate(context).ToBoolean(context);
					if (!evaluation.IsError)
						return evaluation.BooleanValue;
				}
				finally {
					context.PopCurrentCell();
				}
			}
			return false;
		}
		/// <summary>
		/// Setting Owner is what lets later setter calls rebuild the expression; the expression is
		/// also built right away.
		/// </summary>
		protected internal override void Bind(IConditionalFormatting conditionalFormatting) {
			Guard.ArgumentNotNull(conditionalFormatting, "conditionalFormatting");
			this.Owner = conditionalFormatting;
			PrepareExpression();
		}
		protected internal override DocumentModelChangeActions GetBatchUpdateChangeActions() {
			return DocumentModelChangeActions.None;
		}
		 
		#region PrepareExpression
		protected void AppendLowValueExpression(WorkbookDataContext context, ParsedExpression target, ConditionalFormattingRangeComparerInfo info) {
			// The flag starts as the from-string flag, and ParseNumberOrFormula then overwrites it
			// with whether the text was a formula. A numeric bound is added as a single numeric
			// constant token.
			this.isLowFormulaValue = info.IsLowValueFromString;
			if (this.isLowFormulaValue) {
				target.AddRange(ParseNumberOrFormula(info.StringLowValue, out this.isLowFormulaValue));
			}
			else
				target.Add(new ParsedThingNumeric() { Value = info.DoubleLowValue });
		}
		protected void AppendHighValueExpression(WorkbookDataContext context, ParsedExpression target, ConditionalFormattingRangeComparerInfo info) {
			this.isHighFormulaValue = info.IsHighValueFromString;
			if (this.isHighFormulaValue) {
				target.AddRange(ParseNumberOrFormula(info.StringHighValue, out this.isHighFormulaValue));
			}
			else
				target.Add(new ParsedThingNumeric() { Value = info.DoubleHighValue });
		}
		/// <summary>
		/// Builds RPN tokens. With low 10 and high 20, Inside gives value, 10, &gt;=, value, 20,
		/// &lt;=, AND/2, meaning AND(v&gt;=10, v&lt;=20). Outside gives OR(v&lt;10, v&gt;20). Any
		/// other condition throws ArgumentException. Expression is replaced only after the new list
		/// is complete.
		/// </summary>
		protected void PrepareExpression() {
			ConditionalFormattingRangeComparerInfo info = InfoCasted;
			if (info != null) {
				 
				ParsedExpression newExpression = new ParsedExpression();
				switch (Condition) {
					case ConditionalFormattingRangeCondition.Inside:
						 
						newExpression.Add(CellValue);
						AppendLowValueExpression(DocumentModel.DataContext, newExpression, info);
						newExpression.Add(ParsedThingGreaterEqual.Instance);
						newExpression.Add(CellValue);
						AppendHighValueExpression(DocumentModel.DataContext, newExpression, info);
						newExpression.Add(ParsedThingLessEqual.Instance);
						newExpression.Add(new ParsedThingFuncVar(funcAnd, 2));
						break;
					case ConditionalFormattingRangeCondition.Outside:
						 
						newExpression.Add(CellValue);
						AppendLowValueExpression(DocumentModel.DataContext, newExpression, info);
						newExpression.Add(ParsedThingLess.Instance);
						newExpression.Add(CellValue);
						AppendHighValueExpression(DocumentModel.DataContext, newExpression, info);
						newExpression.Add(ParsedThingGreater.Instance);
						newExpression.Add(new ParsedThingFuncVar(funcOr, 2));
						break;
					default:
						Exceptions.ThrowArgumentException("Condition", Condition);
						break;
				}
				Expression = newExpression;
			}
		}
		#endregion
		/// <summary>
		/// Treats both string bounds as references on Sheet and passes them through the walker.
		/// Each result is written back as range text, or as the reference error's name when the
		/// walker returns no range, and the expression is rebuilt. Any exception is swallowed, and
		/// any step already done before it stays in place.
		/// </summary>
		protected override void ProcessNotification(ReferenceThingsRPNVisitor walker) {
			try {
				CellRange highRange = Sheet[InfoCasted.StringHighValue].GetRange();
				CellRange lowRange = Sheet[InfoCasted.StringLowValue].GetRange();
				highRange = walker.ProcessCellRange(highRange) as CellRange;
				lowRange = walker.ProcessCellRange(lowRange) as CellRange;
				InfoCasted.StringHighValue = highRange != null ? highRange.ToString() : ReferenceError.Instance.Name;
				InfoCasted.StringLowValue = lowRange != null ? lowRange.ToString() : ReferenceError.Instance.Name;
				PrepareExpression();
			}
			catch {
			}
		}
	}
}
