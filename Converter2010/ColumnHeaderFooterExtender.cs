/*
 * Adds clickable buttons to a DevExpress GridView: Delete, Clear and a rule button painted into
 * column headers, and Up and Down buttons painted into footer cells. The owner calls
 * AddCustomButton and AddCustomButtonFooter to build the painters and draw arguments, then
 * SubscribeToEvents. From then on, the custom-draw handlers repaint headers and footers and
 * overlay the buttons. The mouse handlers hit-test the same rectangles that CalcButtonRect gives
 * for drawing; they set Normal, Hot or Pressed states and, on mouse up, pass the button type and
 * column to the callback. Hover and press state is kept twice, in per-button fields shared by all
 * columns and in the Tag of the column last touched, and a button draws in a non-Normal state only
 * when both agree.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Converter2010.Core;
using Converter2010.Presenter;
using Converter2010.Properties;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace Converter2010
{
    /// <summary>
    /// Each button is drawn by one reused painter and argument object for all columns, so its
    /// bounds, cache and state are rewritten before every draw.
    /// </summary>
    public class ColumnHeaderFooterExtender
    {
        /// <summary>
        /// Receives the ExtenderButtonType, boxed as object, and the column; it is invoked only
        /// from OnMouseUp, after the button's state is reset to Normal and before the mouse event
        /// is marked handled.
        /// </summary>
        readonly Action<object, GridColumn> _onButtonClick;
        readonly GridView _view;

        // Define the sizes of the images in constructor.

        public ColumnHeaderFooterExtender(GridView view,
                                                            Action<object, GridColumn> onButtonClick)
        {
            _view = view;
            _onButtonClick = onButtonClick;
            // Header buttons are 14 by 14; footer buttons are 14 wide and 12 high, so the Up and
            // Down pair stacks to 24 pixels around the middle of the footer cell.
            _buttonSize = new Size(14, 14);
            _buttonSizeFooter = new Size(14, 12);
        }

        /// <summary>
        /// Painters are skinned with the look and feel that is active when AddCustomButton or
        /// AddCustomButtonFooter runs; they stay null until then, and the draw methods use them
        /// without a check.
        /// </summary>
        EditorButtonPainter _customButtonPainterDelete;
        EditorButtonPainter _customButtonPainterClear;
        EditorButtonPainter _customButtonPainterRule;
        EditorButtonPainter _customButtonPainterFooterUp;
        EditorButtonPainter _customButtonPainterFooterDown;

        /// <summary>
        /// One argument object per button, shared by every column; the rule button has two, an add
        /// glyph and an edit glyph, that share one painter, bounds and state.
        /// </summary>
        EditorButtonObjectInfoArgs _argsDelete;
        EditorButtonObjectInfoArgs _argsClear;
        EditorButtonObjectInfoArgs _argsRuleAdd;
        EditorButtonObjectInfoArgs _argsRuleEdit;
        EditorButtonObjectInfoArgs _argsFooterUp;
        EditorButtonObjectInfoArgs _argsFooterDown;

        /// <summary>
        /// Last state set for each button regardless of column; setting one header button resets
        /// the other two header buttons to Normal, and setting Up or Down resets the other.
        /// </summary>
        ObjectState _stateButtonDelete;
        ObjectState _stateButtonClear;
        ObjectState _stateButtonRule;
        ObjectState _stateButtonUp;
        ObjectState _stateButtonDown;

        Size _buttonSize;
        Size _buttonSizeFooter;

        #region Public Methods

        /// <summary>
        /// Must run before the first header paint after SubscribeToEvents, because DrawCustomButton
        /// uses these objects unchecked. Calling it again replaces the painters and arguments and
        /// picks up the current default look and feel.
        /// </summary>
        public void AddCustomButton()
        {
            CreateButtonPainter();
            CreateButtonInfoArgs();
        }

        /// <summary>
        /// Footer counterpart of AddCustomButton; it is needed before the first footer paint
        /// because SubscribeToEvents hooks footer drawing too.
        /// </summary>
        public void AddCustomButtonFooter()
        {
            CreateButtonPainterFooter();
            CreateButtonInfoArgsFooter();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Delete uses the editor's predefined glyph; Clear and the two rule buttons use resource
        /// images with an empty SuperToolTip, each with its own new AppearanceObject.
        /// </summary>
        void CreateButtonInfoArgs()
        {
            var edBtn = new EditorButton(ButtonPredefines.Delete);
            _argsDelete = new EditorButtonObjectInfoArgs(edBtn, new AppearanceObject());

            edBtn = new EditorButton(ButtonPredefines.Glyph, Resources.Clear_16x16, new SuperToolTip());
            _argsClear = new EditorButtonObjectInfoArgs(edBtn, new AppearanceObject());

            edBtn = new EditorButton(ButtonPredefines.Glyph, Resources.sum_plus, new SuperToolTip());
            _argsRuleAdd = new EditorButtonObjectInfoArgs(edBtn, new AppearanceObject());

            edBtn = new EditorButton(ButtonPredefines.Glyph, Resources.sum, new SuperToolTip());
            _argsRuleEdit = new EditorButtonObjectInfoArgs(edBtn, new AppearanceObject());
        }

        void CreateButtonInfoArgsFooter()
        {
            var edBtn = new EditorButton(ButtonPredefines.Up);
            _argsFooterUp = new EditorButtonObjectInfoArgs(edBtn, new AppearanceObject());

            edBtn = new EditorButton(ButtonPredefines.Down);
            _argsFooterDown = new EditorButtonObjectInfoArgs(edBtn, new AppearanceObject());
        }

        /// <summary>
        /// Each header button area gets its own painter instance; the rule painter draws whichever
        /// of the add or edit arguments applies.
        /// </summary>
        void CreateButtonPainter()
        {
            _customButtonPainterDelete = new EditorButtonPainter(new SkinButtonObjectPainter(DevExpress.LookAndFeel.UserLookAndFeel.Default.ActiveLookAndFeel));
            _customButtonPainterClear = new EditorButtonPainter(new SkinButtonObjectPainter(DevExpress.LookAndFeel.UserLookAndFeel.Default.ActiveLookAndFeel));
            _customButtonPainterRule = new EditorButtonPainter(new SkinButtonObjectPainter(DevExpress.LookAndFeel.UserLookAndFeel.Default.ActiveLookAndFeel));
        }

        void CreateButtonPainterFooter()
        {
            _customButtonPainterFooterUp = new EditorButtonPainter(new SkinButtonObjectPainter(DevExpress.LookAndFeel.UserLookAndFeel.Default.ActiveLookAndFeel));
            _customButtonPainterFooterDown = new EditorButtonPainter(new SkinButtonObjectPainter(DevExpress.LookAndFeel.UserLookAndFeel.Default.ActiveLookAndFeel));
        }

        /// <summary>
        /// Hooks both header and footer drawing, so both Add methods must have run before the view
        /// next paints. Calling it twice attaches each handler twice.
        /// </summary>
        public void SubscribeToEvents()
        {
            _view.CustomDrawColumnHeader += OnCustomDrawColumnHeader;
            _view.CustomDrawFooterCell += OnCustomDrawColumnFooter;
            _view.MouseDown += OnMouseDown;
            _view.MouseUp += OnMouseUp;
            _view.MouseMove += OnMouseMove;
        }

        /// <summary>
        /// Fires the callback for the button under the pointer at release; the click is decided
        /// from the release position alone, within a header button area or a footer cell.
        /// </summary>
        void OnMouseUp(object sender, MouseEventArgs e)
        {
            GridHitInfo info = _view.CalcHitInfo(e.Location);
            if (info.HitTest != GridHitTest.ColumnButton                    // mouse is over button handled with painter
                && info.HitTest != GridHitTest.FooterCell)                  // mouse is over footer item is column header
            {
                return;                                  
            }

            // A header hit gives the column directly; a footer hit gives it through the footer
            // cell, which can be null and then leaves no column.
            var column = info.HitTest == GridHitTest.ColumnButton
                                  ? info.Column
                                  : info.FooterCell != null
                                      ? info.FooterCell.Column
                                      : null;
                            
            if (column == null)
            {                                           
                return;
            }

            // Buttons are tested in a fixed order and the first hit wins. Each hit returns its
            // state to Normal, calls back, then marks the DevExpress mouse args handled so the
            // view skips its own processing of the release.
            if (IsButtonRect(e.Location, column, ExtenderButtonType.Delete))
            {
                SetButtonState(column, ObjectState.Normal, ExtenderButtonType.Delete);
                _onButtonClick(ExtenderButtonType.Delete, column);
                DXMouseEventArgs.GetMouseArgs(e).Handled = true;
                return;                                 
            }

            if (IsButtonRect(e.Location, column, ExtenderButtonType.Clear))
            {
                SetButtonState(column, ObjectState.Normal, ExtenderButtonType.Clear);
                _onButtonClick(ExtenderButtonType.Clear, column);
                DXMouseEventArgs.GetMouseArgs(e).Handled = true;
                return;
            }

            if (IsButtonRect(e.Location, column, ExtenderButtonType.Rule))
            {
                SetButtonState(column, ObjectState.Normal, ExtenderButtonType.Rule);
                _onButtonClick(ExtenderButtonType.Rule, column);
                DXMouseEventArgs.GetMouseArgs(e).Handled = true;
                return;
            }

            // Up and Down clicks count only while the column's footer summary is a Sum, although
            // hover and press on them are tracked for any column.
            if (column.SummaryItem.SummaryType == DevExpress.Data.SummaryItemType.Sum && IsButtonRect(e.Location, column, ExtenderButtonType.Up))
            {
                SetButtonState(column, ObjectState.Normal, ExtenderButtonType.Up);
                _onButtonClick(ExtenderButtonType.Up, column);
                DXMouseEventArgs.GetMouseArgs(e).Handled = true;
                return;
            }

            if ( column.SummaryItem.SummaryType == DevExpress.Data.SummaryItemType.Sum && IsButtonRect(e.Location, column, ExtenderButtonType.Down))
            {
                SetButtonState(column, ObjectState.Normal, ExtenderButtonType.Down);
                _onButtonClick(ExtenderButtonType.Down, column);
                DXMouseEventArgs.GetMouseArgs(e).Handled = true;
                return;
            }
        }

        /// <summary>
        /// Column under the pointer at the last move that landed on a header button area or a
        /// footer cell; it is not cleared when the pointer leaves, so each later move outside
        /// repeats the reset below.
        /// </summary>
        GridColumn _lastColumn;
        void OnMouseMove(object sender, MouseEventArgs e)
        {
            GridHitInfo info = _view.CalcHitInfo(e.Location);
            if (info.HitTest != GridHitTest.ColumnButton                    // mouse is over button handled with painter
                && info.HitTest != GridHitTest.FooterCell)                  // mouse is over footer item is column header
            {
                // Resetting with Undefined sets the column's Tag to Normal and repaints its header
                // and the footer, which draws all of its buttons Normal while the per-button
                // fields keep their values.
                if (_lastColumn != null)
                {
                    SetButtonState(_lastColumn, ObjectState.Normal, ExtenderButtonType.Undefined);
                }
                return;
            }

            _lastColumn = info.HitTest == GridHitTest.ColumnButton
                                  ? info.Column
                                  : info.FooterCell != null
                                      ? info.FooterCell.Column
                                      : null;

            if(_lastColumn==null)
            {
                return;
            }

            
            // The first button that contains the pointer becomes Hot; SetButtonState also returns
            // the other buttons of the same area to Normal.
            if (IsButtonRect(e.Location, _lastColumn, ExtenderButtonType.Delete))
            {
                SetButtonState(_lastColumn, ObjectState.Hot, ExtenderButtonType.Delete);
                return;
            }

            if (IsButtonRect(e.Location, _lastColumn, ExtenderButtonType.Clear))
            {
                SetButtonState(_lastColumn, ObjectState.Hot, ExtenderButtonType.Clear);
                return;
            }

            if (IsButtonRect(e.Location, _lastColumn, ExtenderButtonType.Rule))
            {
                SetButtonState(_lastColumn, ObjectState.Hot, ExtenderButtonType.Rule);
                return;
            }

            if (IsButtonRect(e.Location, _lastColumn, ExtenderButtonType.Up))
            {
                SetButtonState(_lastColumn, ObjectState.Hot, ExtenderButtonType.Up);
                return;
            }

            if (IsButtonRect(e.Location, _lastColumn, ExtenderButtonType.Down))
            {
                SetButtonState(_lastColumn, ObjectState.Hot, ExtenderButtonType.Down);
                return;
            }

            // Over the header or footer but off every button, the column's Tag goes back to Normal
            // through the Undefined path.
            SetButtonState(_lastColumn, ObjectState.Normal, ExtenderButtonType.Undefined);
        }
        /// <summary>
        /// Only marks the button under the pointer as Pressed and repaints it; the callback waits
        /// for OnMouseUp, and the press is not marked handled here.
        /// </summary>
        void OnMouseDown(object sender, MouseEventArgs e)
        {
            GridHitInfo info = _view.CalcHitInfo(e.Location);
            if (info.HitTest != GridHitTest.ColumnButton                    // mouse is over button handled with painter
                && info.HitTest != GridHitTest.FooterCell)                  // mouse is over footer item is column header
            {
                return;                                 
            }

            var column = info.HitTest == GridHitTest.ColumnButton
                                  ? info.Column
                                  : info.FooterCell != null
                                      ? info.FooterCell.Column
                                      : null;

            if (column == null)
            {                                          
                return;
            }
            
            if (IsButtonRect(e.Location, column, ExtenderButtonType.Delete))
            {
                SetButtonState(column, ObjectState.Pressed, ExtenderButtonType.Delete);
                return;
            }
            
            if (IsButtonRect(e.Location, column, ExtenderButtonType.Clear))
            {
                SetButtonState(column, ObjectState.Pressed, ExtenderButtonType.Clear);
                return;
            }

            if (IsButtonRect(e.Location, column, ExtenderButtonType.Rule))
            {
                SetButtonState(column, ObjectState.Pressed, ExtenderButtonType.Rule);
                return;
            }
            
            if (IsButtonRect(e.Location, column, ExtenderButtonType.Up))
            {
                SetButtonState(column, ObjectState.Pressed, ExtenderButtonType.Up);
                return;
            }
            
            if (IsButtonRect(e.Location, column, ExtenderButtonType.Down))
            {
                SetButtonState(column, ObjectState.Pressed, ExtenderButtonType.Down);
                return;
            }                                        
        }

        /// <summary>
        /// Stores the state both in the column's Tag, overwriting whatever Tag held, and in the
        /// per-button field. For example, hovering Delete on column A sets A's Tag and the Delete
        /// field to Hot, so A's Delete draws Hot while its Clear (field Normal, Tag Hot) draws
        /// Normal.
        /// </summary>
        private void SetButtonState(GridColumn column, ObjectState state, ExtenderButtonType buttonType)
        {
            column.Tag = state;

            // A header button repaints only that column's header and a footer button only the
            // footer; Undefined touches no field and repaints both.
            switch (buttonType)
            {
                case ExtenderButtonType.Delete:
                    _stateButtonDelete = state;
                    _stateButtonClear = ObjectState.Normal;
                    _stateButtonRule = ObjectState.Normal;
                    _view.InvalidateColumnHeader(column);
                    break;

                case ExtenderButtonType.Clear:
                    _stateButtonDelete = ObjectState.Normal;
                    _stateButtonClear = state;
                    _stateButtonRule = ObjectState.Normal;
                    _view.InvalidateColumnHeader(column);
                    break;

                case ExtenderButtonType.Rule:
                    _stateButtonDelete = ObjectState.Normal;
                    _stateButtonClear = ObjectState.Normal;
                    _stateButtonRule = state;
                    _view.InvalidateColumnHeader(column);
                    break;

                case ExtenderButtonType.Up:
                    _stateButtonDown = ObjectState.Normal;
                    _stateButtonUp = state;
                    _view.InvalidateFooter();
                    break;

                case ExtenderButtonType.Down:
                    _stateButtonUp = ObjectState.Normal;
                    _stateButtonDown = state;
                    _view.InvalidateFooter();
                    break;

                default:
                    _view.InvalidateColumnHeader(column);
                    _view.InvalidateFooter();
                    break;
            }
        }

        /// <summary>
        /// Is the mouse button over the specified button
        /// </summary>
        /// <param name="point"></param>
        /// <param name="column"></param>
        /// <param name="buttonType"></param>
        /// <returns></returns>
        bool IsButtonRect(Point point, GridColumn column, ExtenderButtonType buttonType)
        {  

            // The temporary GraphicsInfo supplies the Graphics that CalcButtonRect needs to
            // measure header inner elements; it is released once the rectangle is computed or when
            // no layout args are found.
            var gr = new GraphicsInfo();
            gr.AddGraphics(null);
            // Header buttons look up the column's header layout args; footer buttons look up the
            // footer cell whose Column matches.
            var info = _view.GetViewInfo() as GridViewInfo;
            object columnArgs;
            switch (buttonType)
            {
                case ExtenderButtonType.Delete:
                case ExtenderButtonType.Clear:
                case ExtenderButtonType.Rule:
                    columnArgs = info.ColumnsInfo[column];
                    break;
                case ExtenderButtonType.Up:
                case ExtenderButtonType.Down:
                    columnArgs = info.FooterInfo.Cells.Cast<GridFooterCellInfoArgs>().FirstOrDefault(c => c.Column == column);
                    break;
                default:
                    return false;
            }
            // A null lookup result from either branch ends as no hit.
            if (columnArgs == null)
            {
                gr.ReleaseGraphics();
                return false;
            }
            var buttonRect = CalcButtonRect(columnArgs, gr.Graphics, buttonType);
            gr.ReleaseGraphics();
            return buttonRect.Contains(point);
        }

        /// <summary>
        /// Gives a button's rectangle from the header or footer layout args. The type check is
        /// exact, so any other args type, subclasses included, gives Rectangle.Empty, which
        /// contains no point.
        /// </summary>
        Rectangle CalcButtonRect(object columnArgs, Graphics gr, ExtenderButtonType buttonType)
        {

            Rectangle cBounds;

            int minWidth;
            switch (buttonType)
            {
                // Header buttons sit left of the inner elements, which take minWidth at the
                // header's right edge, with a 2-pixel gap. With Right 100, Y 0, Height 40 and
                // minWidth 20, Delete is at x 64, y 2; Clear is at x 49, y 2; Rule is at x 64, y
                // 22, under Delete.
                case ExtenderButtonType.Delete:
                    if (columnArgs.GetType() != typeof(GridColumnInfoArgs))
                        return Rectangle.Empty;
                    minWidth = CalcInnerElementsMinWidth((GridColumnInfoArgs) columnArgs, gr);
                    cBounds = ((GridColumnInfoArgs) columnArgs).Bounds;
                    return new Rectangle(cBounds.Right - minWidth - _buttonSize.Width - 2,
                                         cBounds.Y + 2,
                                         _buttonSize.Width,
                                         _buttonSize.Height);                    
                case ExtenderButtonType.Clear:
                    if (columnArgs.GetType() != typeof(GridColumnInfoArgs))
                        return Rectangle.Empty;
                    // Adding one button width plus a pixel to minWidth is what shifts Clear to the
                    // left of Delete.
                    minWidth = CalcInnerElementsMinWidth((GridColumnInfoArgs) columnArgs, gr) + _buttonSize.Width + 1;
                    cBounds = ((GridColumnInfoArgs) columnArgs).Bounds;
                    return new Rectangle(cBounds.Right - minWidth - _buttonSize.Width - 2,
                                         cBounds.Y + 2,
                                         _buttonSize.Width,
                                         _buttonSize.Height);
                case ExtenderButtonType.Rule:
                    if (columnArgs.GetType() != typeof(GridColumnInfoArgs))
                        return Rectangle.Empty;
                    minWidth = CalcInnerElementsMinWidth((GridColumnInfoArgs)columnArgs, gr);
                    cBounds = ((GridColumnInfoArgs)columnArgs).Bounds;
                    return new Rectangle(cBounds.Right - minWidth - _buttonSize.Width - 2,
                                         cBounds.Y + cBounds.Height - _buttonSize.Height - 4,
                                         _buttonSize.Width,
                                         _buttonSize.Height);
                case ExtenderButtonType.Up:
                case ExtenderButtonType.Down:
                    if (columnArgs.GetType() != typeof (GridFooterCellInfoArgs))
                        return Rectangle.Empty;
                    cBounds = ((GridFooterCellInfoArgs) columnArgs).Bounds;
                    // Up and Down sit one pixel from the footer cell's right edge. Up ends just
                    // above the vertical middle and Down starts there, both offset down one pixel;
                    // for a cell at Y 0, 20 high, with 12-pixel buttons, Up starts at
                    // 10 - 12 + 1 = -1 and Down at 11.
                    return new Rectangle(cBounds.Right - _buttonSizeFooter.Width - 1,
                                         cBounds.Y + cBounds.Height / 2 -
                                         (buttonType == ExtenderButtonType.Up ? _buttonSizeFooter.Height : 0) + 1,
                                         _buttonSizeFooter.Width,
                                         _buttonSizeFooter.Height);
                default:
                    return Rectangle.Empty;
            }
        }

        /// <summary>
        /// Calculates the minimal width of the inner elements of header..
        /// </summary>
        /// <param name="columnArgs">the column args used in custom draw column</param>
        /// <param name="gr">the graphics object</param>
        /// <returns>the minimal width</returns>
        int CalcInnerElementsMinWidth(HeaderObjectInfoArgs columnArgs, Graphics gr)
        {
            // The ref flag goes in as true and its value after the call is ignored; only the width
            // of the measured minimum size is used.
            var makeSureSortGlyphsAreLoaded = true;
            return columnArgs.InnerElements.CalcMinSize(gr, ref makeSureSortGlyphsAreLoaded).Width;
        }

        /// <summary>
        /// Draws the header, then the buttons over it, and sets Handled so the grid skips its own
        /// header drawing; with no column, nothing is drawn here and the grid paints that header
        /// itself.
        /// </summary>
        void OnCustomDrawColumnHeader(object sender,
                                                    ColumnHeaderCustomDrawEventArgs e)
        {
            if (e.Column == null)
            {                                           
                return;
            }

            DefaultDrawColumnHeader(e);
            DrawCustomButton(e);
            e.Handled = true;
        }

        /// <summary>
        /// Same pattern for footer cells: normal cell drawing first, then Up and Down on top, then
        /// Handled.
        /// </summary>
        void OnCustomDrawColumnFooter(object sender, FooterCellCustomDrawEventArgs e)
        {
            if (e.Column == null)
            {                                      
                return;
            }

            DefaultDrawColumnFooter(e);
            DrawCustomButtonFooter(e);
            e.Handled = true;
        }

        /// <summary>
        /// Delete and Clear are drawn for every column. The rule button shows the edit glyph when
        /// the DataTable column for this field has a rule whose Source is a ScriptRuleDataSource,
        /// and the add glyph otherwise, including when the grid is not bound to a DataTable.
        /// </summary>
        void DrawCustomButton(ColumnHeaderCustomDrawEventArgs e)
        {
            SetUpButtonInfoArgs(e);
            _customButtonPainterDelete.DrawObject(_argsDelete);
            _customButtonPainterClear.DrawObject(_argsClear);
            
            var dt = _view.GridControl.DataSource as DataTable;

            var rule = dt != null && dt.Columns[e.Column.FieldName] != null ? dt.Columns[e.Column.FieldName].GetFieldRule() : null;
            if(rule!=null && rule.Source is ScriptRuleDataSource)
            {
                _customButtonPainterRule.DrawObject(_argsRuleEdit);
            }
            else
            {
                _customButtonPainterRule.DrawObject(_argsRuleAdd);
            }            
        }

        void DrawCustomButtonFooter(FooterCellCustomDrawEventArgs e)
        {
            SetUpButtonInfoArgsFooter(e);
            _customButtonPainterFooterUp.DrawObject(_argsFooterUp);
            _customButtonPainterFooterDown.DrawObject(_argsFooterDown);
        }

        /// <summary>
        /// Bounds come from the same CalcButtonRect used for hit-testing, so the drawn and
        /// clickable areas coincide; Cache is set on every paint because the args are shared by all
        /// columns.
        /// </summary>
        void SetUpButtonInfoArgs(ColumnHeaderCustomDrawEventArgs e)
        {
            _argsDelete.Cache = e.Cache;
            _argsDelete.Bounds = CalcButtonRect(e.Info, e.Graphics, ExtenderButtonType.Delete);

            _argsClear.Cache = e.Cache;
            _argsClear.Bounds = CalcButtonRect(e.Info, e.Graphics, ExtenderButtonType.Clear);

            _argsRuleAdd.Cache = e.Cache;
            _argsRuleAdd.Bounds = CalcButtonRect(e.Info, e.Graphics, ExtenderButtonType.Rule);

            _argsRuleEdit.Cache = e.Cache;
            _argsRuleEdit.Bounds = CalcButtonRect(e.Info, e.Graphics, ExtenderButtonType.Rule);

            // A Tag that is not an ObjectState, such as null on a column never touched, counts as
            // Normal.
            var ostate = ObjectState.Normal;
            if (e.Column.Tag is ObjectState)
            {
                ostate = (ObjectState)e.Column.Tag;
            }

            _argsDelete.State = (ostate == _stateButtonDelete)
                                  ? _stateButtonDelete
                                  : ObjectState.Normal;

            _argsClear.State = (ostate == _stateButtonClear)
                                 ? _stateButtonClear
                                 : ObjectState.Normal;


            _argsRuleAdd.State = (ostate == _stateButtonRule)
                                  ? _stateButtonRule
                                  : ObjectState.Normal;

            // Both rule args get the same state; DrawCustomButton decides which one is drawn.
            _argsRuleEdit.State = (ostate == _stateButtonRule)
                                  ? _stateButtonRule
                                  : ObjectState.Normal;

        }

        /// <summary>
        /// Footer version of SetUpButtonInfoArgs; it reads the same column Tag that the header
        /// buttons write.
        /// </summary>
        void SetUpButtonInfoArgsFooter(FooterCellCustomDrawEventArgs e)
        {
            _argsFooterUp.Cache = e.Cache;
            _argsFooterUp.Bounds = CalcButtonRect(e.Info, e.Graphics, ExtenderButtonType.Up);

            _argsFooterDown.Cache = e.Cache;
            _argsFooterDown.Bounds = CalcButtonRect(e.Info, e.Graphics, ExtenderButtonType.Down);

            var ostate = ObjectState.Normal;
            if (e.Column.Tag is ObjectState)
            {
                ostate = (ObjectState)e.Column.Tag;
            }

            _argsFooterUp.State = (ostate == _stateButtonUp)
                                    ? _stateButtonUp
                                    : ObjectState.Normal;

            _argsFooterDown.State = (ostate == _stateButtonDown)
                                        ? _stateButtonDown
                                        : ObjectState.Normal;
        }

        /// <summary>
        /// The header colour comes from the field info of the DataTable column with the same field
        /// name. A ColorARGB of 0, or a missing DataTable, column or field info, falls back to
        /// Control.DefaultBackColor. The colour is written into the column's AppearanceHeader,
        /// where it stays, and then fills the header.
        /// </summary>
        private void DefaultDrawColumnHeader(ColumnHeaderCustomDrawEventArgs e)
        {
            var dt = _view.GridControl.DataSource as DataTable;
            var color = (dt != null && dt.Columns[e.Info.Info.Column.FieldName] != null && dt.Columns[e.Info.Info.Column.FieldName].GetFieldInfo() != null && dt.Columns[e.Info.Info.Column.FieldName].GetFieldInfo().ColorARGB != 0)
                            ? Color.FromArgb(dt.Columns[e.Info.Info.Column.FieldName].GetFieldInfo().ColorARGB)
                    : Control.DefaultBackColor;
            // A header whose field is not a column of the bound DataTable, such as an unbound
            // column, keeps the system control colour.
            e.Column.AppearanceHeader.BackColor = dt == null || dt.Columns[e.Info.Info.Column.FieldName] == null || dt.Columns[e.Info.Info.Column.FieldName].GetFieldInfo() == FieldInfo.Empty
                                                      ? Control.DefaultBackColor
                                                      : color;

            e.Graphics.FillRectangle(e.Cache.GetSolidBrush(e.Column.AppearanceHeader.BackColor), e.Bounds);
            // The border, the caption and each visible inner element are drawn by hand; these are
            // the same inner elements whose width places the buttons painted after them.
            ControlPaint.DrawBorder3D(e.Graphics, e.Bounds);

            e.Appearance.DrawString(e.Cache, e.Info.Caption, e.Info.CaptionRect);
            foreach (DrawElementInfo element in e.Info.InnerElements)
            {
                if (element.Visible)
                    ObjectPainter.DrawObject(e.Cache, element.ElementPainter, element.ElementInfo);
            }
        }

        /// <summary>
        /// Only the horizontal alignment changes, to Near, before the cell is painted normally; the
        /// Up and Down buttons are added at its right edge afterwards.
        /// </summary>
        private static void DefaultDrawColumnFooter(FooterCellCustomDrawEventArgs e)
        {
            e.Appearance.TextOptions.HAlignment = HorzAlignment.Near;
            e.Painter.DrawObject(e.Info);
        }

        #endregion

        #region Cleanup

        void UnsubscribeFromEvents()
        {
            _view.CustomDrawColumnHeader -= OnCustomDrawColumnHeader;
            _view.CustomDrawFooterCell -= OnCustomDrawColumnFooter;
            _view.MouseDown -= OnMouseDown;
            _view.MouseUp -= OnMouseUp;
            _view.MouseMove -= OnMouseMove;
        }

        /// <summary>
        /// Only detaches the handlers; painters and draw args are kept, so SubscribeToEvents can be
        /// called again without repeating the Add methods. States in column Tags and header back
        /// colours remain as last set.
        /// </summary>
        public void RemoveCustomButtons()
        {
            UnsubscribeFromEvents();
        }
        #endregion
    }
}
