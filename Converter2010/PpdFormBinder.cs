/*
 * Turns drops and double-clicks on a destination form into transformation rules. A dropped
 * clipboard payload becomes an Excel rule data source, which is wrapped in a rule, added to the
 * shared Transformation and bound to the target element. The drop path is XML read by
 * PpdPathParser, which decides between the cell and table handlers. With Shift held, the drop
 * instead builds or extends a Priledor_StrConcat script rule that joins the current binding with
 * the dropped data, and the change is applied only once the script selection dialog is accepted.
 * Double-click opens the same dialog to add or edit a computed field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Converter2010.Core;
using Converter2010.Presenter;
using Converter2010.Core.Excel;
using Converter2010.Presenter.Interfaces;
using priledor.common.Interop.Excel;
using Rule = Converter2010.Core.Rule;

namespace Converter2010
{
    /// <summary>
    /// Every rule this class creates, looks up, binds or moves lives in the one Transformation
    /// given to the constructor.
    /// </summary>
    internal class PpdFormBinder : IConverterDropHandler
    {
        /// <summary>
        /// Creates the script selection dialog views.
        /// </summary>
        readonly IViewManager _viewManager;
        /// <summary>
        /// Root of the rule tree; rules for cells outside any table are added directly to it.
        /// </summary>
        private readonly Transformation _transformation;

        public PpdFormBinder(IViewManager viewManager, Transformation transformation)
        {
            _viewManager = viewManager;
            _transformation = transformation;
        }

        public void OnConverterDrop(string path, object dataObject, IDstDocument dstDoc)
        {
            if (path == null) throw new ArgumentNullException("path");
            if (dataObject == null) throw new ArgumentNullException("dataObject");
            if (dstDoc == null) throw new ArgumentNullException("dstDoc");

            // The Shift state is read at the moment of the drop and selects concatenation instead
            // of a plain binding.
            var nowShiftPressed = ((Control.ModifierKeys & Keys.Shift) == Keys.Shift);
            // Mono's DataObject does not wrap a data object given to it, so one is used as it is.
            HandlePpdFormDrop(path, dataObject as IDataObject ?? new DataObject(dataObject), dstDoc, nowShiftPressed);
        }

        /// <summary>
        /// Parse must run before IsTable, DropTarget, CellName or TableName are read, because they
        /// are filled only by it.
        /// </summary>
        private void HandlePpdFormDrop(string path, IDataObject dataObject, IDstDocument dstDoc, bool shiftPressed)
        {
            var parser = new PpdPathParser(path);
            parser.Parse();

            if (shiftPressed)
            {
                HandleConcatDrop(parser, dataObject, dstDoc);
                return;
            }

            HandlePlainDrop(parser, dataObject, dstDoc);
        }

        /// <summary>
        /// IsTable is true only when the path's root element is "table"; every other path goes to
        /// the cell handler.
        /// </summary>
        private void HandlePlainDrop(PpdPathParser parser, IDataObject dataObject, IDstDocument dstDoc)
        {
            if (parser.IsTable)
            {
                // Дропнули таблицу в таблицу
                HandlePpdFormDropIntoTable(parser, dataObject, dstDoc);
                return;
            }

            // Дропнули ячейку в ячейку или таблицу
            HandlePpdFormDropIntoCell(parser, dataObject, dstDoc);
        }

        /// <summary>
        /// The data source is built and the rule currently bound to the target is looked up before
        /// anything changes, so currentRule is the binding the dropped data will be joined to.
        /// </summary>
        private void HandleConcatDrop(PpdPathParser parser, IDataObject dataObject, IDstDocument dstDoc)
        {
            var droppedSource = CreateExcelDataSourceFromClipboard(dataObject);
            // Null means the drop carried no clipboard data, so nothing is joined.
            if (droppedSource == null) return;
            var targetElement = dstDoc.GetElement(parser.DropTarget);
            var currentRule = _transformation.FindRuleByElement(targetElement, _transformation.Childs);

            // An unbound target has nothing to join with, so the drop falls back to a plain one,
            // which reads the clipboard again.
            if (!targetElement.IsBinded())
            {
                HandlePlainDrop(parser, dataObject, dstDoc);
                return;
            }

            // For table drops the bound table's column range is widened to the dropped column
            // before the parameter list is built from the table rule's field rules.
            AdjustRange(parser, dataObject, dstDoc);

            var concatScriptRule = CreateConcatScriptRule(targetElement);

            // Null means the target's table is not bound; the error has already been shown to the
            // user.
            if (concatScriptRule == null) return;

            SetConcatScriptParameters(concatScriptRule, currentRule, droppedSource, targetElement);

            using (var concatScriptDialog = CreateScriptSelectionDialog(concatScriptRule))
            {
                // When the cell already held a concat result, the reused rule is already among its
                // parent's children and only its parameters changed, so nothing is inserted.
                if (concatScriptDialog.ShowDialog() == DialogResult.OK && !concatScriptRule.Parent.Childs.Contains(concatScriptRule))
                {
                    // The bound rule is looked up again after the dialog, so the new rule is
                    // inserted after it and takes over its binding once it is unbound.
                    var replace = _transformation.FindRuleByElement(targetElement, _transformation.Childs);
                    concatScriptRule.Parent.InsertChildRule(concatScriptRule, replace, RuleInsertDirection.After, true);
                    replace.Unbind();

                    // Bind without transformation update
                    concatScriptRule.Bind(targetElement, RuleBindingDirection.Undefined);
                }
            }
        }

        /// <summary>
        /// Does nothing for cell paths or for a table with no binding; otherwise it widens the
        /// range of the first rule bound to the table element.
        /// </summary>
        private void AdjustRange(PpdPathParser parser, IDataObject dataObject, IDstDocument dstDoc)
        {
            if (!parser.IsTable) return;

            var droppedSource = CreateExcelDataSourceFromClipboard(dataObject);

            var tableElement = dstDoc.GetElement(parser.TableName);
            if (tableElement.IsBinded())
            {
                var tableRule = _transformation.GetRuleByGuid(tableElement.Rules.First());
                var existingSource = tableRule.Source as ExcelRuleDataSource;

                AdjustRange(droppedSource, existingSource);
            }
        }

        /// <summary>
        /// Returns the existing concat rule, a new unattached concat rule under the proper parent,
        /// or null after showing an error when the target sits in an unbound table.
        /// </summary>
        private IRule CreateConcatScriptRule(IElement targetElement)
        {
            var parentRule = _transformation.FindRuleByElement(targetElement, _transformation.Childs);
            // A cell that already holds the result of Priledor_StrConcat keeps that rule, so repeated
            // shift-drops append to it instead of nesting.
            if (parentRule.Source is ScriptRuleDataSource &&
                (parentRule.Source as ScriptRuleDataSource).Script.Name == "Priledor_StrConcat")
            {
                // Ячейка - результат другого объединения:
                return parentRule;
            }

            // An element whose parent has no parent lies directly on the form, so the
            // Transformation itself is the parent; a cell inside a table uses the rule bound to
            // its table.
            var parentDataRule = targetElement.Parent.Parent == null ? _transformation : _transformation.FindRuleByElement(targetElement.Parent, _transformation.Childs);
            if (parentDataRule == null)
            {
                var message = string.Format("Невозможно создать вычисляемое поле, т.к. таблица{0} не привязана к источнику данных.",
                    string.IsNullOrEmpty(targetElement.Parent.Description) ? "" : " '" + targetElement.Parent.Description + "'");
                MessageBox.Show(message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }

            return new Rule(parentDataRule, CreateConcatScriptDataSource(), false);
        }

        /// <summary>
        /// The concat script comes from the built-in script document; its execution context gets a
        /// RuleDataAccessor over the Transformation so the script can read other rules' values.
        /// </summary>
        private ScriptRuleDataSource CreateConcatScriptDataSource()
        {
            var document = SrcDocumentManager.CreateDocument(SrcDocumentType.Script, "Built-in");
            var ds = document.CreateRuleDataSource("Priledor_StrConcat") as ScriptRuleDataSource;
            ds.SetScriptContext(new ScriptExecutionContext(new RuleDataAccessor(_transformation)));
            return ds;
        }

        /// <summary>
        /// Writes rule Guids into the script's input parameters, every second slot, after the last
        /// slot that already holds a value.
        /// </summary>
        private void SetConcatScriptParameters(IRule concatScriptRule, IRule currentRule, ExcelRuleDataSource droppedSource, IElement targetElement)
        {
            var fieldRules = CreateParamList(concatScriptRule, currentRule, droppedSource, targetElement);

            // Вид параметров функции priledor_str_concat:
            // <значение разделителя> [<код правила - источника значения>] [<разделитель>, <код правила - источника значения>]+

            var script = (concatScriptRule.Source as ScriptRuleDataSource).Script;

            // Индекс последнего параметра с установленным значением:
            var lastParamIndex = 0;
            // Index of the last parameter with a value, or 0 when none has one; it is also 0 when
            // only the first parameter has a value, so in both cases writing starts at index 0.
            var maxParamIndex = 0;

            foreach (var param in script.InputParams)
            {
                if (param.Value != null)
                {
                    maxParamIndex = lastParamIndex;
                }
                ++lastParamIndex;
            }

            // The count is the number of slot pairs left after maxParamIndex, capped by the number
            // of rules, and any extra rules are not written. With seven parameters and none set:
            // (7-0-1)/2 = 3, so up to three Guids go to indexes 0, 2 and 4. If index 3 is the last
            // set one, (7-3-1)/2 = 1, so one Guid goes to index 5.
            for (var i = 0; i < Math.Min((script.InputParams.Count - maxParamIndex - 1) / 2, fieldRules.Count); ++i)
            {
                script.InputParams[(maxParamIndex > 0 ? maxParamIndex + 2 : 0) + i * 2].Value = fieldRules[i].Guid;
            }
        }

        /// <summary>
        /// Builds the rules to be joined: the current binding first, unless it is the concat rule
        /// itself, followed by the rules for the dropped data. A dropped cell into a cell inside a
        /// table is not supported and throws.
        /// </summary>
        private IList<IRule> CreateParamList(IRule concatScriptRule, IRule currentRule, ExcelRuleDataSource droppedSource, IElement targetElement)
        {
            if (droppedSource.IsTable())
            {
                var droppedColumnNames = Enumerable.Range(0, droppedSource.GetFieldCount()).Select(droppedSource.GetColumnName);
                var parentDataRule = concatScriptRule.Parent;
                // For a dropped table, the rules joined are the parent rule's Excel field children
                // whose column names appear among the dropped columns, not rules made from the
                // dropped source.
                var parentDataFields =
                    parentDataRule.Childs.Where(r => r.Source is ExcelFieldRuleDataSource &&
                        droppedColumnNames.Contains((r.Source as ExcelFieldRuleDataSource).ColumnName));

                // Leaving out currentRule when it equals the concat rule keeps a reused concat
                // rule from listing itself as a parameter.
                return Enumerable.Concat(currentRule != null && concatScriptRule != currentRule ? new[] { currentRule } : Enumerable.Empty<IRule>(), parentDataFields).ToList();
            }

            if (targetElement.Parent.Parent == null)
            {
                // A dropped single cell outside any table gets its own rule, added to the
                // Transformation root, which then serves as a parameter.
                var cellRule = HandlePpdFormDropIntoCell(droppedSource, targetElement);
                return Enumerable.Concat(currentRule != null && concatScriptRule != currentRule ? new[] { currentRule } : Enumerable.Empty<IRule>(), new[] { cellRule }).ToList();
            }

            throw new InvalidOperationException("Error while cell dropped into table");
        }

        /// <summary>
        /// Returns the concrete dialog, which the caller must dispose. The mode, edited rule and
        /// rule list set here may be set again by the caller.
        /// </summary>
        private ScriptSelectionDlg CreateScriptSelectionDialog(IRule editedRule)
        {
            var dialog = _viewManager.CreateView<IScriptSelectionDlg>(PresenterParam.From(editedRule)) as ScriptSelectionDlg;
            // Only a script rule is edited; a field without one gets a new computed field.
            dialog.WorkMode = editedRule != null && editedRule.Source is ScriptRuleDataSource ? ScriptSelectionDlg.DialogMode.Edit : ScriptSelectionDlg.DialogMode.Add;
            if (editedRule != null)
                dialog.EditedRule = editedRule;
            dialog.AllRules = _transformation.Childs;
            return dialog;
        }

        /// <summary>
        /// Handles three cases: a single cell into a table cell gets a rule of its own; a table
        /// into an already bound table widens that table's range and binds the matching field; a
        /// table into an unbound table creates and binds a new table rule.
        /// </summary>
        private void HandlePpdFormDropIntoTable(PpdPathParser parser, IDataObject dataObject, IDstDocument dstDoc)
        {
            var droppedSource = CreateExcelDataSourceFromClipboard(dataObject);
            if (droppedSource == null) return;

            var tableElement = dstDoc.GetElement(parser.TableName);
            var targetElement = dstDoc.GetElement(parser.DropTarget);

            if (!droppedSource.IsTable())
            {
                HandleDropFromCellIntoTableCell(droppedSource, targetElement);
                return;
            }

            if (tableElement.IsBinded())
            {
                // Таблица в таблице
                var tableRule = _transformation.GetRuleByGuid(tableElement.Rules.First());
                var existingSource = tableRule.Source as ExcelRuleDataSource;

                AdjustRange(droppedSource, existingSource);

                var tableFieldRules = tableRule.Childs;
                // Single throws unless exactly one field rule of the bound table has the column
                // name of the dropped source's first field.
                var field = tableFieldRules.Single(r =>
                                    r.Source is ExcelFieldRuleDataSource && (r.Source as ExcelFieldRuleDataSource).ColumnName ==
                                    droppedSource.GetFieldDataSources().OfType<ExcelFieldRuleDataSource>().First().ColumnName);
                field.Bind(targetElement, RuleBindingDirection.Undefined); // Без обновления трансформации
                return;
            }

            // Ячейка в таблице

            // 1. Создаем таблицу
            var newTableRule = new Rule(_transformation, droppedSource, true);

            // The new table rule is bound to the table element with ToNewRow before its field is
            // bound to the target cell.
            newTableRule.Bind(tableElement, RuleBindingDirection.ToNewRow);

            // 2. Привязываем ячейку к первому ExcelFieldRuleDataSource
            var firstField = newTableRule.Childs.First(r => r.Source is ExcelFieldRuleDataSource);
            firstField.Bind(targetElement, RuleBindingDirection.Undefined); // Без обновления трансформации

            // 3. Добавляем таблицу в transformation
            _transformation.AddChildRule(newTableRule, true);

            // 4. Привязываем таблицу к getIndexScript
            var parentElement = tableElement.Parent;
            // A table inside a bound group becomes a child of the group's rule, and its
            // record-number rule is filtered by the Guid of the group's record-number rule. Each
            // of the two Single calls throws unless exactly one such rule exists.
            if (parentElement != null && parentElement.IsBinded())
            {
                var tableGroupRule = _transformation.GetRuleByGuid(parentElement.Rules.First());
                newTableRule.MoveToAnotherRuleChilds(tableGroupRule);

                var getIndexScript = tableGroupRule.Childs.Single(r => r.Source is ExcelRecordNumberDataSource);
                var indexSource = newTableRule.Childs.Single(r => r.Source is ExcelRecordNumberDataSource);
                indexSource.SetFilter(getIndexScript.Guid);
            }
        }

        /// <summary>
        /// The rule stays at the Transformation root and is bound with ToCurrentRow, unlike whole
        /// tables, which are bound with ToNewRow.
        /// </summary>
        private void HandleDropFromCellIntoTableCell(ExcelRuleDataSource droppedSource, IElement targetElement)
        {
            var rule = new Rule(_transformation, droppedSource, true);
            rule.Bind(targetElement, RuleBindingDirection.ToCurrentRow);
            _transformation.AddChildRule(rule, true);
        }

        /// <summary>
        /// Only the existing source's range changes; the dropped address contributes only a column,
        /// and its sheet and rows are ignored.
        /// </summary>
        private void AdjustRange(ExcelRuleDataSource droppedDatasource, ExcelRuleDataSource existingDatasource)
        {
            var droppedAddress = droppedDatasource.ExcelRangeAddress;
            var existingAddress = existingDatasource.ExcelRangeAddress;
            var adjustedAddress = AdjustAddress(droppedAddress, existingAddress, GetDroppedColumnPosition(droppedAddress, existingAddress));
            existingDatasource.UpdateExcelRange(adjustedAddress);
        }

        private enum DroppedColumnPosition
        {
            InExistingRange,
            BeforeExistingRange,
            AfterExistingRange,
        }

        /// <summary>
        /// Example: with an existing offset of 2 and a last column index of 4, a dropped offset of
        /// 1 gives Before, an offset of 4 gives After (4+1 &gt; 4), and offsets 2 or 3 give In.
        /// </summary>
        private static DroppedColumnPosition GetDroppedColumnPosition(ExcelRangeAddress droppedAddress, ExcelRangeAddress existingAddress)
        {
            var droppedColumnIndex = droppedAddress.GetAbsoluteColumnOffset();
            var existingColumnIndex = existingAddress.GetAbsoluteColumnOffset();
            var existingLastColumnIndex = existingAddress.GetLastColumnIndex();

            if (droppedColumnIndex < existingColumnIndex)
            {
                return DroppedColumnPosition.BeforeExistingRange;
            }

            if (droppedColumnIndex + 1 > existingLastColumnIndex)
            {
                return DroppedColumnPosition.AfterExistingRange;
            }

            return DroppedColumnPosition.InExistingRange;
        }

        /// <summary>
        /// Only one column edge moves; rows, sheet, base cell and range mode are kept from the
        /// existing address. With an existing range of C5:E20, a dropped A1:A3 gives A5:E20, and a
        /// dropped G1:G3 gives C5:G20.
        /// </summary>
        private ExcelRangeAddress AdjustAddress(ExcelRangeAddress droppedAddress, ExcelRangeAddress existingAddress, DroppedColumnPosition droppedColumnPosition)
        {
            switch (droppedColumnPosition)
            {
                case DroppedColumnPosition.InExistingRange:
                    return existingAddress;
                case DroppedColumnPosition.BeforeExistingRange:
                    {
                        var text = RangeName.GetColumnNameFromA1(droppedAddress.TopLeftCellName) + RangeName.GetRowNumberFromA1(existingAddress.TopLeftCellName);
                        return new ExcelRangeAddress(existingAddress.SheetName, text, existingAddress.BottomRightCellName, existingAddress.BaseCellName, existingAddress.RangeMode);
                    }
                case DroppedColumnPosition.AfterExistingRange:
                    {
                        var text = RangeName.GetColumnNameFromA1(droppedAddress.BottomRightCellName) + RangeName.GetRowNumberFromA1(existingAddress.BottomRightCellName);
                        return new ExcelRangeAddress(existingAddress.SheetName, existingAddress.TopLeftCellName, text, existingAddress.BaseCellName, existingAddress.RangeMode);
                    }
                default:
                    {
                        throw new ArgumentOutOfRangeException("droppedColumnPosition");
                    }
            }
        }

        /// <summary>
        /// The new rule is created and added before the old binding is removed, and the cell is
        /// then bound to the new rule.
        /// </summary>
        private void HandlePpdFormDropIntoCell(PpdPathParser parser, IDataObject dataObject, IDstDocument dstDoc)
        {
            var ds = CreateExcelDataSourceFromClipboard(dataObject);
            if (ds == null) return;

            if (ds.IsTable())
            {
                throw new ConverterException("Таблицу нельзя привязать к ячейке");
            }

            // Create a new rule for excel cell
            var element = dstDoc.GetElement(parser.CellName);
            var rule = HandlePpdFormDropIntoCell(ds, element);

            // Remove old bindings
            if (element.IsBinded())
            {
                _transformation.FindRuleByElement(element, _transformation.Childs).Unbind();
            }
            rule.Bind(element, RuleBindingDirection.Undefined); // no transformation update
        }

        /// <summary>
        /// Always adds the rule at the Transformation root, whatever the element's parent, and
        /// leaves the binding to the caller.
        /// </summary>
        private IRule HandlePpdFormDropIntoCell(ExcelRuleDataSource ds, IElement dstElement)
        {
            if (ds.IsTable())
            {
                throw new ConverterException("Таблицу нельзя привязать к ячейке");
            }

            var rule = new Rule(_transformation, ds, true);

            _transformation.AddChildRule(rule, true);

            return rule;
        }

        /// <summary>
        /// Returns null only when the data object yields no init string.
        /// </summary>
        private ExcelRuleDataSource CreateExcelDataSourceFromClipboard(IDataObject dataObject)
        {
            var initString = ClipboardHandler.GetInitString(dataObject);
            if (string.IsNullOrEmpty(initString))
            {
                // No data in clipboard
                return null;
            }

            var srcType = ClipboardHandler.GetDocumentType(initString);
            var srcDocument = SrcDocumentManager.CreateDocument(srcType, initString);
            var exceldataSource = srcDocument.CreateRuleDataSource(initString) as ExcelRuleDataSource;

            if (exceldataSource.IsTable())
            {
                // A dropped table is read without a header row, with its first row as data, until
                // the end of the data.
                exceldataSource.FirstRecordIsHeader = false;
                exceldataSource.EOFCriteria = ExcelRangeWrapper.EOFCriteriaEnum.EndOfData;
            }

            return exceldataSource;
        }

        public void PasteFromClipboard(IDataObject cbdata, string dstPath)
        {
        }

        /// <summary>
        /// A null DataField and an empty one both raise ArgumentNullException.
        /// </summary>
        public void OnConverterDblClick(string DataField, IDstDocument dstDoc)
        {
            if (string.IsNullOrEmpty(DataField))
                throw new ArgumentNullException("DataField");

            if (dstDoc == null)
                throw new ArgumentNullException("dstDoc");

            HandlePpdDblClick(DataField, dstDoc);
        }

        /// <summary>
        /// Picks the parent rule from where the element sits, then opens the dialog. Only Add mode
        /// changes rules here; accepting an Edit makes no further change in this method.
        /// </summary>
        private void HandlePpdDblClick(string dataField, IDstDocument dstDoc)
        {
            var element = dstDoc.GetElementByDataField(dataField);
            var selectedRule = _transformation.FindRuleByElement(element, _transformation.Childs);

            IRule parentRule = null;

            // выбор родительского правила
            if (element.Parent.Parent == null)
            {
                // ячейка не в таблице, родительское правило = Transformation
                parentRule = _transformation;
            }
            else
            {
                // ячейка в таблице, родительское правило = правило, привязанное 
                // к родит. элементу выбранного
                parentRule = _transformation.FindRuleByElement(element.Parent, _transformation.Childs);
            }

            if (parentRule != null)
            {
                // режим диалога
                var wMode = selectedRule != null && (selectedRule.Source is ScriptRuleDataSource) ? ScriptSelectionDlg.DialogMode.Edit : ScriptSelectionDlg.DialogMode.Add;
                // The dialog helper already sets the mode and edited rule; they are set again
                // below, and ParentRule is used when the field has no rule.
                using (var dialog = CreateScriptSelectionDialog(selectedRule))
                {
                    dialog.WorkMode = wMode;

                    if (selectedRule != null)
                        dialog.EditedRule = selectedRule;
                    else
                        dialog.ParentRule = parentRule;

                    dialog.AllRules = _transformation.Childs;

                    if (dialog.ShowDialog() == DialogResult.OK && wMode == ScriptSelectionDlg.DialogMode.Add)
                    {
                        // add
                        (dialog.Result.Source as ScriptRuleDataSource).SetScriptContext(new ScriptExecutionContext(new RuleDataAccessor(_transformation)));

                        if (selectedRule != null)
                        {
                            // A cell bound to a plain field keeps that rule, with the new computed
                            // rule inserted after it, but the cell is rebound to the new rule.
                            dialog.Result.Parent.InsertChildRule(dialog.Result, selectedRule, RuleInsertDirection.After, true);
                            selectedRule.Unbind();
                            dialog.Result.Bind(element, RuleBindingDirection.Undefined);
                        }
                        else
                        {
                            // The field had no binding, so the new rule is simply appended to its
                            // parent and bound.
                            dialog.Result.Parent.AddChildRule(dialog.Result, true);
                            dialog.Result.Bind(element, RuleBindingDirection.Undefined);
                        }
                    }
                }
            }
            else
            {
                // Reached only for a cell inside a table that has no bound rule.
                var message = "Невозможно создать вычисляемое поле, т.к. таблица ";
                if (!string.IsNullOrEmpty(element.Parent.Description)) message = message + "'" + element.Parent.Description + "' ";
                message += "не привязана к источнику данных.";
                MessageBox.Show(message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Returns false for a null or empty DataField; otherwise it returns true only when some
        /// rule is bound to the field's element.
        /// </summary>
        public bool IsFieldBinded(string DataField, IDstDocument dstDoc)
        {
            var result = false;

            if (!string.IsNullOrEmpty(DataField))
            {
                var element = dstDoc.GetElementByDataField(DataField);
                var boundRule = _transformation.FindRuleByElement(element, _transformation.Childs);
                if (boundRule != null)
                    result = true;
            }

            return result;
        }
    }
}
