/*
 * Contract for a view that edits transformation settings. It exposes the chosen Excel and
 * transformation file names, option flags, and the selected sheets and documents. It raises events
 * when a file is loaded or the Excel file changes.
 */
using System;
using System.Collections.Generic;
using Converter2010.Core;

namespace Converter2010.Presenter.Interfaces
{
    public interface ITransformationPropertiesView : IView
    {
        String ExcelFileName { get; }
        String TransformationFileName { get; }
        Boolean ConvertToExistent { get; set; }

        Boolean EveryDocumentInOwnPackage { get; set; }
        Boolean UpperCaseForAllFields { get; set; }

        /// <summary>
        /// The presenter reads FromMultipleSheets but can only set whether the option is enabled.
        /// </summary>
        Boolean FromMultipleSheets { get; }
        Boolean FromMultipleSheetsEnabled { set; }

        Boolean ApplyChanges();
        Boolean TransformationFileNameTextBoxVisible { set; }

        void FormShown();
        
        /// <summary>
        /// DocumentList is write-only, and CheckedDocuments returns the selection made from it.
        /// </summary>
        DstDocumentList DocumentList { set; }
        IEnumerable<DstDocument> CheckedDocuments();

        event EventHandler FileLoaded;

        List<string> SheetList { set; }

        string[] SelectedSheets { get; }

        event EventHandler<ExcelFileChangedArgs> ExcelFileChanged;

        void RecordControl();

        List<string> ExcelFileNames { set; }
    }

    
}
