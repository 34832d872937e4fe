/*
 * Contract of a view that shows the old Excel file, sheet, range name and base cell beside
 * editable new ones, with field and rule lists pushed in as data sources. Old values are
 * write-only displays. ApplyChangesEvent is cancelable, and BeginUpdate and EndUpdate bracket
 * batched updates.
 */
using System;
using System.ComponentModel;
using Converter2010.Core;

namespace Converter2010.Presenter.Interfaces
{
    public interface IRangeSelectionView : IView, IDisposable
    {
        string NewFileName { get; set; }
        event EventHandler ChooseNewFileNameClicked;
        string NewSheetName { get; }
        string[] NewSheetListDataSource { set; }
        event EventHandler NewSheetNameChanged;
        string NewRangeName { get; set; }
        event EventHandler NewRangeNameChanged;
        string NewBaseCell { get; set; }
        object NewFieldListDataSource { set; }

        string OldFileName { get; set; }
        string OldSheetName { set; }
        string OldRangeName { set; }
        string OldBaseCell { set; }

        object RuleListDataSource { set; }
        object RemovingRuleListDataSource { set; }

        string ChooseExcelFile();

        event CancelEventHandler ApplyChangesEvent;

        void BeginUpdate();

        void EndUpdate();
    }
}
