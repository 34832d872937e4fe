/*
 * Contract of the source selection view driven by SourcesSelectionPresenter. It receives a DataSet
 * through DataSource and exposes the selected file row as CurrentFileRow. It shows and edits the
 * transformation file name, opens a file chooser, and raises a cancelable ApplyChangesEvent.
 * ExcelFileNames holds preset workbook paths, of which the presenter applies only the first.
 * NotifyExcelFileChanged is called after a file row has changed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Converter2010.Core;

namespace Converter2010.Presenter.Interfaces
{
    public interface ISourcesSelectionView : IView, IDisposable
    {
        // Excel-документы
        object DataSource { set; }
        string TransformationFileName { get; set; }
        event EventHandler TransformationFileChanged;

        bool TransformationFileNameTextBoxVisible { set; }
        string ChooseFile(string filter);
        event EventHandler ChooseFileClicked;

        object CurrentFileRow { get; }

        event CancelEventHandler ApplyChangesEvent;
        event EventHandler Loaded;

        void FormShown();

        void TransformationFileLoaded();
        void NotifyExcelFileChanged(string newFileName);
        event EventHandler<ExcelFileChangedArgs> ExcelFileChanged;
        event EventHandler FileLoaded;
        List<string> ExcelFileNames { set; get; }
    }
}
