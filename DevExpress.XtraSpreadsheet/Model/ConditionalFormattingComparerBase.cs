/*
 * Base for the comparers that decide whether a cell matches a conditional formatting rule. Each
 * comparer keeps its settings as an info item in the workbook cache and refers to it by index.
 * Modifications work on a clone of that info, and an index change is reported to the owning
 * ConditionalFormatting. Shared tokens and function codes help subclasses build formulas in
 * reverse Polish order. Parsing helpers turn user text into a number, a formula or a literal
 * string, anchored at the owner's range. On cell insertion or removal a reference visitor is
 * chosen and passed to the subclass's ProcessNotification.
 */
#region Using directives
using System;
using System.Collections.Generic;
using DevExpress.XtraSpreadsheet.Formulas;
using System.Globalization;
using DevExpress.Office;
using DevExpress.Office.History;
using DevExpress.Utils;
using DevExpress.Office.Utils;
using DevExpress.Utils.Serializing;
using DevExpress.XtraSpreadsheet.Import.OpenXml;
#endregion
namespace DevExpress.XtraSpreadsheet.Model {
	#region ConditionalFormattingComparerBase (abstract class)
	public abstract class ConditionalFormattingComparerBase : SpreadsheetLightIndexBasedObject<ConditionalFormattingComparerInfo> {
		#region Static Members
		/// <summary>
		/// Shared constant tokens that subclasses put into the formulas they build.
		/// </summary>
		protected internal static ParsedThingBoolean trueExpression = new ParsedThingBoolean() { Value = true };
		protected internal static ParsedThingBoolean falseExpression = new ParsedThingBoolean() { Value = false };
		protected internal static ParsedThingNumeric zeroExpression = new ParsedThingNumeric() { Value = 0 };
		protected internal static ParsedThingNumeric oneExpression = new ParsedThingNumeric() { Value = 1 };
		/// <summary>
		/// Function codes are looked up once, by invariant name, when the type is initialised.
		/// </summary>
		protected internal static int funcAnd = FormulaCalculator.GetFunctionByInvariantName("AND").Code; 
		protected internal static int funcAverage = FormulaCalculator.GetFunctionByInvariantName("AVERAGE").Code; 
		protected internal static int funcCount = FormulaCalculator.GetFunctionByInvariantName("COUNT").Code; 
		protected internal static int funcCountIf = FormulaCalculator.GetFunctionByInvariantName("COUNTIF").Code; 
		protected internal static int funcIf = FormulaCalculator.GetFunctionByInvariantName("IF").Code; 
		protected internal static int funcIsBlank = FormulaCalculator.GetFunctionByInvariantName("ISBLANK").Code; 
		protected internal static int funcIsError = FormulaCalculator.GetFunctionByInvariantName("ISERROR").Code; 
		protected internal static int funcIsNumber = FormulaCalculator.GetFunctionByInvariantName("ISNUMBER").Code; 
		protected internal static int funcLarge = FormulaCalculator.GetFunctionByInvariantName("LARGE").Code; 
		protected internal static int funcLeft = FormulaCalculator.GetFunctionByInvariantName("LEFT").Code; 
		protected internal static int funcLen = FormulaCalculator.GetFunctionByInvariantName("LEN").Code; 
		protected internal static int funcMax = FormulaCalculator.GetFunctionByInvariantName("MAX").Code; 
		protected internal static int funcMin = FormulaCalculator.GetFunctionByInvariantName("MIN").Code; 
		protected internal static int funcNot = FormulaCalculator.GetFunctionByInvariantName("NOT").Code; 
		protected internal static int funcOr = FormulaCalculator.GetFunctionByInvariantName("OR").Code; 
		protected internal static int funcRank = FormulaCalculator.GetFunctionByInvariantName("RANK").Code; 
		protected internal static int funcRight = FormulaCalculator.GetFunctionByInvariantName("RIGHT").Code; 
		protected internal static int funcRoundDown = FormulaCalculator.GetFunctionByInvariantName("ROUNDDOWN").Code; 
		protected internal static int funcSearch = FormulaCalculator.GetFunctionByInvariantName("SEARCH").Code; 
		protected internal static int funcSmall = FormulaCalculator.GetFunctionByInvariantName("SMALL").Code; 
		protected internal static int funcStDev = FormulaCalculator.GetFunctionByInvariantName("STDEV").Code; 
		protected internal static int funcTrim = FormulaCalculator.GetFunctionByInvariantName("TRIM").Code; 
		#endregion
		/// <summary>
		/// Set through the Owner property, typically by a subclass's Bind; Unbind clears it.
		/// </summary>
		IConditionalFormatting owner;
		/// <summary>
		/// Only the index-taking constructor creates this; the sheet-only constructor leaves it
		/// null.
		/// </summary>
		ParsedThingVariantValue cellValue;
		protected ConditionalFormattingComparerBase(Worksheet sheet)
			: base(sheet) {
		}
		protected ConditionalFormattingComparerBase(Worksheet sheet, int infoIndex)
			: base(sheet) {
			SetIndexInitial(infoIndex);
			this.cellValue = new ParsedThingVariantValue(VariantValue.Empty);
		}
		#region Properties
		public Worksheet Sheet { get { return Worksheet; } }
		public virtual ConditionalFormattingRuleType OpenXmlTypeId { get { return ConditionalFormattingRuleType.Unknown; } }
		public virtual ConditionalFormattingOperator OpenXmlOperator { get { return ConditionalFormattingOperator.Unknown; } }
		#endregion
		protected ConditionalFormattingRankComparerInfo AsRankComparer { get { return Info as ConditionalFormattingRankComparerInfo; } }
		protected ConditionalFormattingTimePeriodComparerInfo AsTimePeriodComparer { get { return Info as ConditionalFormattingTimePeriodComparerInfo; } }
		protected IConditionalFormatting Owner { get { return owner; } set { owner = value; } }
		protected ParsedThingVariantValue CellValue { get { return cellValue; } set { cellValue = value; } }
		protected internal virtual bool IsFormulaValue { get { return false; } }
		/// <summary>
		/// Once the owner is cleared, index changes are no longer reported and formula parsing is
		/// no longer anchored at the owner's range.
		/// </summary>
		protected internal virtual void Unbind() {
			Owner = null;
		}
		protected internal override DevExpress.Office.UniqueItemsCache<ConditionalFormattingComparerInfo> GetCache(DevExpress.Office.IDocumentModel documentModel) {
			return DocumentModel.Cache.ConditionalFormattingComparerInfoCache;
		}
		protected internal override void ApplyChanges(DocumentModelChangeActions changeActions) {
			Sheet.ApplyChanges(changeActions);
		}
		/// <summary>
		/// Null or empty text gives null; the invariant culture is pushed so that, for example,
		/// "1.5" parses the same whatever the workbook culture.
		/// </summary>
		protected static ParsedExpression ParseExpression(WorkbookDataContext context, string expression) {
			if (string.IsNullOrEmpty(expression))
				return null;
			context.PushCulture(System.Globalization.CultureInfo.InvariantCulture);
			ParsedExpression result = context.ParseExpression(expression, OperandDataType.Value, false);
			context.PopCulture();
			return result;
		}
		/// <summary>
		/// Tokens follow reverse Polish order, operands before the operator: A1 &gt; 5 becomes [A1,
		/// 5, &gt;].
		/// </summary>
		protected static void AppendCondition(ParsedExpression target, BinaryBooleanParsedThing condition, IParsedThing leftOperand, IParsedThing rightOperand) {
			target.Add(leftOperand);
			target.Add(rightOperand);
			target.Add(condition);
		}
		/// <summary>
		/// Same order, with all tokens of the right-hand expression spliced in between the left
		/// operand and the operator.
		/// </summary>
		protected static void AppendCondition(ParsedExpression target, BinaryBooleanParsedThing condition, IParsedThing leftOperand, ParsedExpression rightOperand) {
			target.Add(leftOperand);
			target.AddRange(rightOperand);
			target.Add(condition);
		}
		/// <summary>
		/// The info is added to the target workbook's cache, and a comparer of the matching kind is
		/// created for the returned index.
		/// </summary>
		protected internal ConditionalFormattingComparerBase Clone(Worksheet targetSheet) {
			int index = targetSheet.Workbook.Cache.ConditionalFormattingComparerInfoCache.AddItem(Info);
			return ConditionalFormattingComparerInfo.CreateComparer(targetSheet, index);
		}
		protected internal virtual ParsedExpression GetFormula() {
			return null;
		}
		/// <summary>
		/// Empty when the comparer has no formula; the current cell is set to the range's top-left,
		/// so relative references are written relative to that cell, and it is popped in finally.
		/// </summary>
		protected internal virtual string GetFormulaString(WorkbookDataContext dataContext, CellRangeBase cellRange) {
			ParsedExpression formula = GetFormula();
			if (formula == null)
				return string.Empty;
			dataContext.PushCurrentCell(GetCellRangeAnchor(cellRange));
			try {
				return formula.BuildExpressionString(dataContext);
			}
			finally {
				dataContext.PopCurrentCell();
			}
		}
		/// <summary>
		/// When bound, parsing is anchored at the owner range's top-left, with shared-formula
		/// processing on; both are undone in finally, in reverse order.
		/// </summary>
		ParsedExpression ParseFormulaCore(string value) {
			WorkbookDataContext context = DocumentModel.DataContext;
			if (Owner != null) {
				context.PushCurrentCell(GetCellRangeAnchor(Owner.CellRange));
			}
			context.PushSharedFormulaProcessing(true);
			ParsedExpression parsedExpression;
			try {
				parsedExpression = ParseExpression(context, value);
			} finally {
				context.PopSharedFormulaProcessing();
				if (Owner != null)
					context.PopCurrentCell();
			}
			return parsedExpression;
		}
		/// <summary>
		/// The checks run in order: unparsable text, an expression that is just one range
		/// reference, error values (unless canContainErrors), then arrays; the first failing check
		/// gives the error returned.
		/// </summary>
		internal static ModelErrorType TryParseExpression(WorkbookDataContext context, string value, out ParsedExpression parsedExpression, bool canContainErrors) {
			context.PushDefinedNameProcessing(null);
			parsedExpression = context.ParseExpression(value, OperandDataType.Value, false);
			context.PopDefinedNameProcessing();
			if (parsedExpression == null)
				return ModelErrorType.CondFmtInvalidExpression;
			if (parsedExpression.Count == 1) {
				IParsedThing thing = parsedExpression[0];
				if (thing is ParsedThingArea)
					return ModelErrorType.CondFmtExpressionCantBeRange;
			}
			ConditionalFormattingFormulaInspector inspector = new ConditionalFormattingFormulaInspector();
			foreach (IParsedThing thing in parsedExpression)
				thing.Visit(inspector);
			if (inspector.HaveErrors && !canContainErrors)
				return ModelErrorType.CondFmtExpressionCantContainErrorValues;
			if (inspector.HaveArrays)
				return ModelErrorType.CondFmtExpressionCantBeArray;
			return ModelErrorType.None;
		}
		/// <summary>
		/// Number first, in the document culture: "-2.5E3" gives the numeric token -2500 with
		/// isFormula false. Otherwise the text is parsed as a formula, and if that fails too it is
		/// kept as one literal string token.
		/// </summary>
		protected internal ParsedExpression ParseNumberOrFormula(string value, out bool isFormula) {
			ParsedExpression parsedExpression = null;
			CultureInfo culture = DocumentModel.Culture;
			double doubleValue;
			if (Double.TryParse(value, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, culture, out doubleValue)) {
				parsedExpression = new ParsedExpression();
				parsedExpression.Add(new ParsedThingNumeric() { Value = doubleValue});
				isFormula = false;
			}
			else {
				parsedExpression = ParseFormulaCore(value);
				isFormula = (parsedExpression != null);
				if (!isFormula) {
					parsedExpression = new ParsedExpression();
					parsedExpression.Add(new ParsedThingStringValue(value));
				}
			}
			return parsedExpression;
		}
		/// <summary>
		/// Only text starting with '=' is tried as a formula: "abc" becomes a string token, and "="
		/// text that fails to parse is also kept as a string.
		/// </summary>
		protected internal ParsedExpression ParseStringOrFormula(string value, out bool isFormula) {
			ParsedExpression parsedExpression = null;
			isFormula = false;
			if (!string.IsNullOrEmpty(value) && value[0] == '=')
				parsedExpression = ParseFormulaCore(value);
			isFormula = (parsedExpression != null);
			if (!isFormula) {
				parsedExpression = new ParsedExpression();
				parsedExpression.Add(new ParsedThingStringValue(value));
			}
			return parsedExpression;
		}
		/// <summary>
		/// Null and other range types fall back to position (0, 0).
		/// </summary>
		public static CellPosition GetCellRangeAnchor(CellRangeBase cellRange) {
			if (cellRange != null)
				switch (cellRange.RangeType) {
					case CellRangeType.SingleRange:
					case CellRangeType.IntervalRange:
						return ((CellRange)cellRange).TopLeft;
					case CellRangeType.UnionRange:
						return ((CellUnion)cellRange).TopLeft;
				}
			return new CellPosition(0, 0);
		}
		/// <summary>
		/// The owning ConditionalFormatting gets the old and new index so it can track the new
		/// info; other owner types are not told.
		/// </summary>
		protected internal override void OnIndexChanged(int oldIndex) {
			base.OnIndexChanged(oldIndex);
			if (Owner != null) {
				ConditionalFormatting conditionalFormatting = Owner as ConditionalFormatting;
				if (conditionalFormatting != null)
					conditionalFormatting.NotifyComparerModified(oldIndex, Index);
			}
		}
		/// <summary>
		/// Changes are made on a copy, so the cached info, which may be in use elsewhere, stays as
		/// it was.
		/// </summary>
		protected override ConditionalFormattingComparerInfo GetInfoForModification() {
			return Info.Clone();
		}
		/// <summary>
		/// ShiftCellsLeft and ShiftCellsUp get shifting visitors; every other mode uses the default
		/// visitor, which is not given the sheet id.
		/// </summary>
		public void OnRangeRemoving(CellRange removableRange, RemoveCellMode mode) {
			ReferenceThingsRPNVisitor walker;
			int sheetId = removableRange.SheetId;
			if (mode == RemoveCellMode.ShiftCellsLeft)
				walker = new RemovedShiftLeftRPNVisitor(sheetId, removableRange, Worksheet.DataContext);
			else
				if (mode == RemoveCellMode.ShiftCellsUp)
					walker = new RemovedShiftUpRPNVisitor(sheetId, removableRange, Worksheet.DataContext);
				else
					walker = new RemovedDefaultRPNVisitor(removableRange, Worksheet.DataContext);
			ProcessNotification(walker);
		}
		/// <summary>
		/// Every mode other than ShiftCellsRight is handled as a shift down.
		/// </summary>
		public void OnRangeInserting(CellRange insertableRange, InsertCellMode mode) {
			ReferenceThingsRPNVisitor walker;
			int sheetId = insertableRange.SheetId;
			if (mode == InsertCellMode.ShiftCellsRight)
				walker = new InsertedShiftRightRPNVisitor(sheetId, insertableRange, Worksheet.DataContext);
			else
				walker = new InsertedShiftDownRPNVisitor(sheetId, insertableRange, Worksheet.DataContext);
			ProcessNotification(walker);
		}
		/// <summary>
		/// Subclasses decide whether a cell matches, attach themselves to their owner, and rewrite
		/// their references with the given visitor.
		/// </summary>
		protected internal abstract bool Evaluate(ICell cell);
		protected internal abstract void Bind(IConditionalFormatting conditionalFormatting);
		protected abstract void ProcessNotification(ReferenceThingsRPNVisitor walker);
	} 
	#endregion
}
