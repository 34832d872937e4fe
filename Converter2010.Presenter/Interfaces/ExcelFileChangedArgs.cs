/*
 * Event arguments that carry the path of the newly chosen Excel file, fixed when the object is
 * constructed.
 */
using System;

namespace Converter2010.Presenter.Interfaces
{
    public class ExcelFileChangedArgs : EventArgs
    {
        public readonly string NewFileName;

        public ExcelFileChangedArgs(string newFileName)
        {
            NewFileName = newFileName;
        }
    }
}
