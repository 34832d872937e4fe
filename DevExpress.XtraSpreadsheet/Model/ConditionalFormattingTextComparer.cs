/*
 * Tests whether a cell's text begins with, ends with, contains or lacks a given text, where that
 * text may also be a formula, for conditional formatting. Condition and Text are kept in the base
 * class's info record. Once an owner is bound, each change to either of them rebuilds the
 * reverse-Polish expression through PrepareExpression. Evaluate runs that expression with the
 * cell's value loaded into the shared CellValue token. GetFormula builds a separate formula in
 * which a relative reference to the evaluated cell takes the place of CellValue. CanSetText
 * pre-checks text that would be parsed as a formula.
 */
#region Using directives
using System;
using System.Collections.Generic;

using DevExpress.XtraSpreadsheet.Import.OpenXml;

using DevExpress.Office;
using DevExpress.Utils;
using DevExpress.Office.Utils;
#endregion
namespace DevExpress.XtraSpreadsheet.Model {
	#region ConditionalFormattingTextComparer
	public class ConditionalFormattingTextComparer : ConditionalFormattingComparerBase {
		ParsedExpression expression; 
		/// <summary>
		/// Holds Text as a value token; SetTextCore sets it, and PrepareExpression sets it again.
		/// </summary>
		ParsedThingVariantValue requiredText;
		/// <summary>
		/// Parsed form of Text, rebuilt by PrepareExpression. isFormulaValue records whether Text
		/// was read as a formula, which decides between LEN of that formula and a fixed character
		/// count.
		/// </summary>
		ParsedExpression valueExpression;
		bool isFormulaValue;
		protected internal ConditionalFormattingTextComparer(Worksheet sheet)
			: base(sheet, ConditionalFormattingComparerInfoCache.DefaultTextItemIndex) { 
			this.RequiredText = new ParsedThingVariantValue(VariantValue.Empty);
		}
		protected internal ConditionalFormattingTextComparer(Worksheet sheet, int infoIndex)
			: base(sheet, infoIndex) {
			this.RequiredText = new ParsedThingVariantValue(VariantValue.Empty);
		}
		/// <summary>
		/// Rejects null or empty text here, while the Text setter itself rejects only null. Before
		/// Bind there is no owner, so neither setter builds the expression.
		/// </summary>
		public ConditionalFormattingTextComparer(Worksheet sheet, ConditionalFormattingTextCondition condition, string text)
			: this(sheet) {
			Guard.ArgumentIsNotNullOrEmpty(text, "text");
			this.Condition = condition;
			this.Text = text;
		}
		public ConditionalFormattingTextComparerInfo InfoCated { get { return Info as ConditionalFormattingTextComparerInfo; } }
		public override ConditionalFormattingRuleType OpenXmlTypeId { get { return GetOpenXmlTypeId(); } }
		protected ParsedExpression Expression { get { return expression; } set { expression = value; } }
		protected ParsedThingVariantValue RequiredText { get { return requiredText; } set { requiredText = value; } }
		protected internal override bool IsFormulaValue { get { return isFormulaValue; } }
		#region Public properties
		public ConditionalFormattingTextCondition Condition {
			get { return InfoCated.Condition; }
			set {
				if (Condition == value)
					return;
				SetPropertyValue<ConditionalFormattingTextCondition>(SetConditionCore, value);
			}
		}
		DocumentModelChangeActions SetConditionCore(ConditionalFormattingComparerInfo info, ConditionalFormattingTextCondition value) {
			ConditionalFormattingTextComparerInfo infoText = info as ConditionalFormattingTextComparerInfo;
			if (infoText != null) {
				infoText.Condition = value;
				// Without an owner the rebuild is skipped; Bind builds the expression later.
				if (Owner != null)
					PrepareExpression();
			}
			return DocumentModelChangeActions.None;
		}
		public string Text {
			get { return InfoCated.Text; }
			set {
				Guard.ArgumentNotNull(value, "Text");
				if (Text == value)
					return;
				SetPropertyValue<string>(SetTextCore, value);
			}
		}
		DocumentModelChangeActions SetTextCore(ConditionalFormattingComparerInfo info, string value) {
			ConditionalFormattingTextComparerInfo infoText = info as ConditionalFormattingTextComparerInfo;
			if (infoText != null) {
				infoText.Text = value;
				this.requiredText.Value = value;
				if (Owner != null)
					PrepareExpression();
			}
			return DocumentModelChangeActions.None;
		}
		#endregion
		public IModelErrorInfo CanSetText(string value) {
			// Non-empty text that does not start with '=' needs no parse. Null, empty and '=' text
			// goes through TryParseExpression, and only a parse error produces an error info.
			if (!String.IsNullOrEmpty(value) && value[0] != '=')
				return null;
			ParsedExpression parsedExpression;
			ModelErrorType error = TryParseExpression(Worksheet.DataContext, value, out parsedExpression, false);
			if (error == ModelErrorType.None)
				return null;
			return new ModelErrorInfo(error);
		}
		protected ConditionalFormattingRuleType GetOpenXmlTypeId() {
			switch (Condition) {
				case ConditionalFormattingTextCondition.BeginsWith: return ConditionalFormattingRuleType.BeginsWithText;
				case ConditionalFormattingTextCondition.Contains: return ConditionalFormattingRuleType.ContainsText;
				case ConditionalFormattingTextCondition.EndsWith: return ConditionalFormattingRuleType.EndsWithText;
				case ConditionalFormattingTextCondition.NotContains: return ConditionalFormattingRuleType.NotContainsText;
				// Conditions other than the four text kinds throw, so the return after the throw
				// is not reached.
				default: Exceptions.ThrowInvalidOperationException("Invalid condition code"); return ConditionalFormattingRuleType.Unknown;
			}
		}
		/// <summary>
		/// Loads the cell's value into CellValue and evaluates with the cell pushed as current; the
		/// finally block pops the cell even on an exception. An error result, or an expression that
		/// was never built, gives false.
		/// </summary>
		protected internal override bool Evaluate(ICell cell) {
			Guard.ArgumentNotNull(cell, "cell");
			if (Expression != null) {
				CellValue.Value = cell.Value;
				WorkbookDataContext dataContext = DocumentModel.DataContext;
				VariantValue value;
				dataContext.PushCurrentCell(cell);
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
		/// <summary>
		/// The offset is (0,0) and relative on both axes, so the reference points at whichever cell
		/// the formula is applied to.
		/// </summary>
		ParsedThingRefRel CreateRelativeCellRef() {
			return new ParsedThingRefRel(new CellOffset(0, 0, CellOffsetType.Offset, CellOffsetType.Offset));
		}
		/// <summary>
		/// Produces LEFT(ref, n) = text in reverse-Polish order. For a plain three-character text,
		/// n is 3 and the tokens are ref, 3, LEFT, text, =. For formula text, n becomes LEN of the
		/// formula, so the formula appears twice.
		/// </summary>
		protected internal ParsedExpression CreateBeginsWithFormula() {
			ParsedExpression formula = new ParsedExpression();
			bool isFormula;
			ParsedExpression textFormula = ParseStringOrFormula(Text, out isFormula);
			formula.Add(CreateRelativeCellRef());
			if (isFormula) {
				formula.AddRange(textFormula);
				formula.Add(new ParsedThingFuncVar(funcLen, 1));
			}
			else
				formula.Add(new ParsedThingInteger() { Value = Text.Length});
			formula.Add(new ParsedThingFuncVar(funcLeft, 2));
			formula.AddRange(textFormula);
			formula.Add(ParsedThingEqual.Instance);
			return formula;
		}
		/// <summary>
		/// Same as CreateBeginsWithFormula, with RIGHT in place of LEFT.
		/// </summary>
		protected internal ParsedExpression CreateEndsWithFormula() {
			ParsedExpression formula = new ParsedExpression();
			bool isFormula;
			ParsedExpression textFormula = ParseStringOrFormula(Text, out isFormula);
			formula.Add(CreateRelativeCellRef());
			if (isFormula) {
				formula.AddRange(textFormula);
				formula.Add(new ParsedThingFuncVar(funcLen, 1));
			}
			else
				formula.Add(new ParsedThingInteger() { Value = Text.Length});
			formula.Add(new ParsedThingFuncVar(funcRight, 2));
			formula.AddRange(textFormula);
			formula.Add(ParsedThingEqual.Instance);
			return formula;
		}
		/// <summary>
		/// Builds NOT(ISERROR(SEARCH(text, ref))). SEARCH returns an error when the text is absent,
		/// so the result is true exactly when the text is found.
		/// </summary>
		protected internal ParsedExpression CreateContainsFormula() {
			ParsedExpression formula = new ParsedExpression();
			bool isFormula;
			ParsedExpression textFormula = ParseStringOrFormula(Text, out isFormula);
			formula.AddRange(textFormula);
			formula.Add(CreateRelativeCellRef());
			formula.Add(new ParsedThingFuncVar(funcSearch, 2));
			formula.Add(new ParsedThingFunc(funcIsError));
			formula.Add(new ParsedThingFunc(funcNot));
			return formula;
		}
		/// <summary>
		/// The contains formula without NOT, so the result is true when SEARCH fails.
		/// </summary>
		protected internal ParsedExpression CreateNotContainsFormula() {
			ParsedExpression formula = new ParsedExpression();
			bool isFormula;
			ParsedExpression textFormula = ParseStringOrFormula(Text, out isFormula);
			formula.AddRange(textFormula);
			formula.Add(CreateRelativeCellRef());
			formula.Add(new ParsedThingFuncVar(funcSearch, 2));
			formula.Add(new ParsedThingFunc(funcIsError));
			return formula;
		}
		protected internal override ParsedExpression GetFormula() {
			switch (Condition) {
				case ConditionalFormattingTextCondition.BeginsWith: return CreateBeginsWithFormula();
				case ConditionalFormattingTextCondition.Contains: return CreateContainsFormula();
				case ConditionalFormattingTextCondition.EndsWith: return CreateEndsWithFormula();
				case ConditionalFormattingTextCondition.NotContains: return CreateNotContainsFormula();
				// Unlike PrepareExpression, an unknown condition yields an empty formula instead
				// of throwing.
				default: return new ParsedExpression();
			}
		}
		/// <summary>
		/// Appends ISERROR(SEARCH(value, CellValue)), wrapped in NOT when contains is true.
		/// valueExpression must already be parsed, which PrepareExpression does before calling
		/// this.
		/// </summary>
		protected void AppendFindExpression(ParsedExpression target, bool contains) {
			target.AddRange(valueExpression);
			target.Add(CellValue); 
			target.Add(new ParsedThingFuncVar(funcSearch, 2)); 
			target.Add(new ParsedThingFuncVar(funcIsError, 1)); 
			if (contains)
				target.Add(new ParsedThingFuncVar(funcNot, 1)); 
		}
		/// <summary>
		/// Appends funcCode(CellValue, n) = value, where n is Text.Length or LEN of the formula
		/// value. For example, EndsWith with a three-character plain text compares RIGHT(v, 3) with
		/// that text.
		/// </summary>
		protected void AppendLeftRightExpression(ParsedExpression target, int funcCode) {
			target.Add(CellValue); 
			if (isFormulaValue) {
				target.AddRange(valueExpression);
				target.Add(new ParsedThingFuncVar(funcLen, 1)); 
			}
			else
				target.Add(new ParsedThingInteger() { Value = Text.Length});
			target.Add(new ParsedThingFuncVar(funcCode, 2)); 
			target.AddRange(valueExpression);
			target.Add(ParsedThingEqual.Instance);
		}
		/// <summary>
		/// Text is parsed first because both append helpers read valueExpression and
		/// isFormulaValue. An unknown condition throws before Expression is replaced.
		/// </summary>
		protected void PrepareExpression() {
			requiredText.Value = Text;
			ParsedExpression target = new ParsedExpression();
			valueExpression = ParseStringOrFormula(Text, out isFormulaValue);
			switch (Condition) {
				case ConditionalFormattingTextCondition.BeginsWith:
					AppendLeftRightExpression(target, funcLeft);
					break;
				case ConditionalFormattingTextCondition.Contains:
					AppendFindExpression(target, true);
					break;
				case ConditionalFormattingTextCondition.EndsWith:
					AppendLeftRightExpression(target, funcRight);
					break;
				case ConditionalFormattingTextCondition.NotContains:
					AppendFindExpression(target, false);
					break;
				default: Exceptions.ThrowArgumentException("Condition", Condition); break;
			}
			Expression = target;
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
