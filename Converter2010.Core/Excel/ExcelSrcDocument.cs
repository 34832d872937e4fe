/*
 * Represents an Excel workbook file as a conversion source: an init string supplies the workbook
 * path, which is stored in UNC form as ID, and sheets and ranges are read from a DevExpress
 * Workbook that is loaded lazily. On access, the workbook is reloaded when FileIsChanged reports
 * that the file's last write time differs from the one recorded earlier, so edits made outside the
 * program are picked up while the same instance is reused. CreateRuleDataSource turns a range init
 * string into an ExcelRuleDataSource that reads back through this object's range-accessor methods.
 * Close, and ChangeFileName through it, dispose the loaded workbook so the next access loads
 * afresh.
 */
using System;
using System.Runtime.InteropServices;
using System.Linq;
using System.Text;
using DevExpress.Spreadsheet;
using System.IO;
using System.Reflection;
using log4net;

namespace Converter2010.Core.Excel
{
    public class ExcelSrcDocument : ISrcDocument, IDocumentBase, IExcelRangeAccessor
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private Workbook _excelFile;
        private string _path;
        /// <summary>
        /// Path and last write time seen at the previous FileIsChanged call; the next call compares
        /// against it.
        /// </summary>
        private LastWriteInfo _lastWriteInfo;

        /// <summary>
        /// Win32 call that maps a drive name such as "Z:" to the network resource it is connected
        /// to; GetUNCPath treats a zero return as success.
        /// </summary>
        [DllImport("mpr.dll", EntryPoint = "WNetGetConnection", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int WNetGetConnection(
            [MarshalAs(UnmanagedType.LPTStr)] string localName,
            [MarshalAs(UnmanagedType.LPTStr)] StringBuilder remoteName,
            ref int length);

        private Workbook ExcelFile
        {
            get
            {
                // A new workbook is loaded when none is held or when FileIsChanged reports a
                // change; assigning through the property disposes the previous one.
                if (_excelFile == null || FileIsChanged(ID))
                {
                    ExcelFile = new Workbook().Load(ID);
                }
                return _excelFile;
            }
            // The workbook that is let go is disposed.
            set { if (_excelFile != null) _excelFile.Dispose(); _excelFile = value; }
        }

        private class LastWriteInfo
        {
            public string FileName { get; set; }
            public DateTime LastWriteTime { get; set; }
        }

        /// <summary>
        /// Returns true when the file is missing, when a different file name is checked than last
        /// time, or when its last write time differs from the recorded one. In the last two cases
        /// the recorded info is updated, so an unchanged file reports false on the next call.
        /// </summary>
        private bool FileIsChanged(string filename)
        {
            if (!File.Exists(filename))
            {
                return true;
            }

            DateTime lastWriteTime = File.GetLastWriteTime(filename);
            if (_lastWriteInfo == null || _lastWriteInfo.FileName != filename)
            {
                _lastWriteInfo = new LastWriteInfo { FileName = filename, LastWriteTime = lastWriteTime };
                return true;
            }

            if (_lastWriteInfo.LastWriteTime != lastWriteTime)
            {
                _lastWriteInfo.LastWriteTime = lastWriteTime;
                return true;
            }

            return false;
        }

        public void Close()
        {
            // Assigning null disposes the loaded workbook; the next ExcelFile access loads the
            // file again.
            ExcelFile = null;
        }

        /// <summary>
        /// Tries the Clipboard format first, whose corner cells are in R1C1 notation and are
        /// converted to A1, then the Config format, whose names are used as given. If neither
        /// parses, throws ConverterException with the parser's message. The range mode is read from
        /// the parser after whichever parse succeeded.
        /// </summary>
        public IRuleDataSource CreateRuleDataSource(string id)
        {
            var excelInitString = new ExcelInitString(id);
            String topLeftCellName, bottomRightCellName, sheetName;
            string baseCellName = "";
            if (excelInitString.Parse(ExcelInitString.InitStringType.Clipboard))
            {
                topLeftCellName = priledor.common.Interop.Excel.RangeName.R1C1ToA1(excelInitString.topLeftCellName);
                bottomRightCellName = priledor.common.Interop.Excel.RangeName.R1C1ToA1(excelInitString.bottomRightCellName);
                sheetName = excelInitString.sheetName;
                baseCellName = excelInitString.baseCellName;
            }
            else if (excelInitString.Parse(ExcelInitString.InitStringType.Config))
            {
                topLeftCellName = excelInitString.topLeftCellName;
                bottomRightCellName = excelInitString.bottomRightCellName;
                sheetName = excelInitString.sheetName;
                baseCellName = excelInitString.baseCellName;
            }
            else
            {
                throw new ConverterException(excelInitString.GetParseErrorMessage());
            }

            return new ExcelRuleDataSource(this,
                new ExcelRangeAddress(sheetName, topLeftCellName, bottomRightCellName,
                baseCellName, excelInitString.excelRangeMode));
        }

        /// <summary>
        /// Only sets ID, Name and module identity; the workbook itself is loaded on first use.
        /// </summary>
        public void CreateDocument(string id)
        {
            ParseInitString(id);
        }

        /// <summary>
        /// Rewrites a path on a mapped network drive into UNC form. Example: with Z: connected to
        /// \\host\share, the root "Z:\" is stripped from the full path of "Z:\data\book.xlsx",
        /// leaving "data\book.xlsx", which is combined into "\\host\share\data\book.xlsx". A path
        /// of two characters or less, one not starting with a letter and colon, or one on a drive
        /// for which WNetGetConnection returns an error, such as a local disk, comes back as
        /// passed.
        /// </summary>
        public static string GetUNCPath(string originalPath)
        {
            var builder = new StringBuilder(512);
            int size = builder.Capacity;
            if (originalPath.Length > 2 && originalPath[1] == ':')
            {
                char driveLetter = originalPath[0];
                if (driveLetter >= 'a' && driveLetter <= 'z' || driveLetter >= 'A' && driveLetter <= 'Z')
                {
                    int error = WNetGetConnection(originalPath.Substring(0, 2), builder, ref size);
                    if (error == 0)
                    {
                        var dir = new DirectoryInfo(originalPath);

                        string path = Path.GetFullPath(originalPath)
                            .Substring(Path.GetPathRoot(originalPath).Length);

                        return Path.Combine(builder.ToString().TrimEnd(), path);
                    }
                }
            }
            return originalPath;
        }

        /// <summary>
        /// Changing to the current ID does nothing; the comparison is made against the stored UNC
        /// form. Otherwise the workbook is closed so the next access loads the new file, and Name
        /// follows the new file name only if it still equals the old file's name, so a name set by
        /// the user is kept.
        /// </summary>
        public void ChangeFileName(string fileName)
        {
            if (this.ID == fileName)
            {
                return;
            }
            Close();

            if (this.Name == Path.GetFileNameWithoutExtension(this.ID))
            {
                this.Name = Path.GetFileNameWithoutExtension(fileName);
            }
            this.ID = fileName;
        }

        #region ISrcDocument implementation

        public SrcDocumentType DocumentType
        {
            get { return SrcDocumentType.Excel; }
        }

        /// <summary>
        /// Accepts either init-string format; if neither parses, ID, Name and the module fields are
        /// left untouched.
        /// </summary>
        void ParseInitString(String initString)
        {
            var excelInitString = new ExcelInitString(initString);
            if (excelInitString.Parse(ExcelInitString.InitStringType.Clipboard) ||
                excelInitString.Parse(ExcelInitString.InitStringType.Config))
            {
                ModuleName = "Excel";
                ModuleID = SrcDocumentType.Excel.ToString();

                ID = excelInitString.wbPath;
                Name = Path.GetFileNameWithoutExtension(excelInitString.wbPath);
            }
        }

        public string ID
        {
            get { return _path; }
            // Every assignment stores the UNC form, so ID can differ from the path that was passed
            // in.
            private set
            {
                _path = GetUNCPath(value);
            }
        }

        public string ModuleName
        {
            get;
            private set;
        }

        public string ModuleID
        {
            get;
            private set;
        }

        public string Name { get; set; }

        #endregion

        #region IExcelRangeAccessor implementation

        /// <summary>
        /// The worksheet collection indexer throws ArgumentOutOfRangeException for an unknown name;
        /// it is turned into a ConverterException naming the sheet.
        /// </summary>
        private Worksheet GetSheet(string sheetName)
        {
            try
            {
                return ExcelFile.Worksheets[sheetName];
            }
            catch (ArgumentOutOfRangeException)
            {
                throw new ConverterException(
                    string.Format("Лист '{0}' не найден.", sheetName));
            }
        }

        /// <summary>
        /// Reads names from the cached workbook; an IOException while loading it is logged and
        /// yields an empty array instead of propagating.
        /// </summary>
        public string[] GetAvailableSheetNames()
        {
            try
            {
                return GetAvailableSheetNames(ExcelFile);
            }
            catch (System.IO.IOException e)
            {
                log.Error("GetAvailableSheetNames", e);
            }

            return new string[] { };
        }

        /// <summary>
        /// Loads its own workbook and disposes it afterwards, without touching any instance's
        /// cached workbook.
        /// </summary>
        public static string[] GetAvailableSheetNames(string workbookUri)
        {
            using (var book = new Workbook().Load(workbookUri))
                return GetAvailableSheetNames(book);
        }

        private static string[] GetAvailableSheetNames(Workbook excelFile)
        {
            return excelFile.Worksheets.Select(sheet => sheet.Name).ToArray();
        }

        /// <summary>
        /// Resolves the sheet first, so an unknown sheet name surfaces as the ConverterException
        /// from GetSheet.
        /// </summary>
        public Range GetRange(ExcelRangeAddress excelRangeAddress)
        {
            return GetSheet(excelRangeAddress).Range[excelRangeAddress.RangeName];
        }

        public Worksheet GetSheet(ExcelRangeAddress excelRangeAddress)
        {
            return GetSheet(excelRangeAddress.SheetName);
        }

        public ExcelRangeWrapper GetExcelRangeWrapper(ExcelRangeAddress excelRangeAddress)
        {
            return ExcelRangeWrapper.CreateExcelRange(this, excelRangeAddress);
        }

        #endregion

        /// <summary>
        /// Hands the UNC path and the range corners to an external helper; the DevExpress workbook
        /// loaded here is not involved.
        /// </summary>
        public void MakeRangeVisibleAndSelected(ExcelRangeAddress excelRangeAddress)
        {
            priledor.common.Interop.Excel.Excel.ShowRange(ID, excelRangeAddress.SheetName,
                excelRangeAddress.TopLeftCellName, excelRangeAddress.BottomRightCellName);
        }

    }
}
