/*
 * Keeps the transformation properties view in step with the Transformation. On construction and on
 * each FileLoaded event it pushes the destination document list, the multiple-sheets flag and,
 * when that flag is on, the source workbook's sheet names. On ExcelFileChanged it reloads the
 * sheet list from the newly chosen file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Converter2010.Core;
using Converter2010.Presenter.Interfaces;
using Excel = Converter2010.Core.Excel;

namespace Converter2010.Presenter
{
    [RequiresParam(typeof(Transformation))]
    public class TransformationPropertiesPresenter :
        PresenterBase<ITransformationPropertiesView>
    {
        internal TransformationPropertiesPresenter(ITransformationPropertiesView transformationPropertiesView,
                                                   PresenterParam[] presenterParams) :
                                                       base(transformationPropertiesView, presenterParams)
        {
            View.FileLoaded += View_FileLoaded;
            View.ExcelFileChanged += ViewOnExcelFileChanged;
            ResetData();
        }

        private void ViewOnExcelFileChanged(object sender, ExcelFileChangedArgs e)
        {
            // Reads the sheet names directly from the new file; a read failure is not caught here.
            View.SheetList = Excel.ExcelSrcDocument.GetAvailableSheetNames(e.NewFileName).ToList();
        }

        private void View_FileLoaded(object sender, EventArgs e)
        {
            ResetData();
        }

        private void ResetData()
        {
            View.DocumentList = Transformation.GetDstDocumentList();

            View.FromMultipleSheetsEnabled = EnableMultipleSheets();
            View.SheetList = EnableMultipleSheets()? GetSheetList().ToList(): new List<string>();
        }

        /// <summary>
        /// Multiple sheets are offered only when there is exactly one Excel source document and
        /// GetSheetCount returns 1. GetSheetList relies on this when it takes list[0].
        /// </summary>
        private bool EnableMultipleSheets()
        {
            return
                Transformation.GetSrcDocumentList().OfType<Excel.ExcelSrcDocument>().Count() == 1
                &&
                Transformation.GetSheetCount() == 1;
        }

        private IEnumerable<string> GetSheetList()
        {
            List<Excel.ExcelSrcDocument> list = Transformation.GetSrcDocumentList().OfType<
                                                    Excel.ExcelSrcDocument>().ToList();
            return list[0].GetAvailableSheetNames();
        }

        private Transformation Transformation
        {
            get { return Params.FindByType<Transformation>(); }
        }
    }
}
