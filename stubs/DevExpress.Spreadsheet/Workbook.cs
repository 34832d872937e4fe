// Stand-in for the DevExpress Spreadsheet document API (v14.1), which cannot be had here.
// It hands on to NPOI: the file is read with NPOI's HSSF (.xls) or XSSF (.xlsx) reader.
// Only the members that Converter2010.Core uses are provided.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace DevExpress.Spreadsheet
{
    /// <summary>File formats LoadDocument understands.</summary>
    public enum DocumentFormat
    {
        Undefined,
        Xls,
        Xlsx,
    }

    /// <summary>
    /// A workbook loaded from a file. A new workbook has no sheets until LoadDocument; Dispose lets
    /// its sheets go, as the real one releases its document.
    /// </summary>
    public class Workbook : IDisposable
    {
        private readonly WorkbookOptions _options = new WorkbookOptions();
        private WorksheetCollection _worksheets = new WorksheetCollection(new List<Worksheet>());

        public WorkbookOptions Options
        {
            get { return _options; }
        }

        public WorksheetCollection Worksheets
        {
            get { return _worksheets; }
        }

        /// <summary>
        /// Reads the whole file (opened with FileShare.ReadWrite, so a file open in another program
        /// can be read). A missing file throws the usual IOException. Content that is not a
        /// workbook of the given format (or Undefined format) throws InvalidOperationException when
        /// Options.Import.ThrowExceptionOnInvalidDocument is set; otherwise it returns false and
        /// leaves the workbook without sheets.
        /// </summary>
        public bool LoadDocument(string fileName, DocumentFormat format)
        {
            var data = new MemoryStream();
            using (var file = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                file.CopyTo(data);
            }
            data.Position = 0;

            IWorkbook book;
            try
            {
                switch (format)
                {
                    case DocumentFormat.Xls:
                        book = new HSSFWorkbook(data);
                        break;
                    case DocumentFormat.Xlsx:
                        book = new XSSFWorkbook(data);
                        break;
                    default:
                        throw new InvalidOperationException("Unknown document format.");
                }
            }
            catch (Exception ex)
            {
                _worksheets = new WorksheetCollection(new List<Worksheet>());
                if (_options.Import.ThrowExceptionOnInvalidDocument)
                {
                    throw ex as InvalidOperationException
                        ?? new InvalidOperationException("Invalid document '" + fileName + "': " + ex.Message, ex);
                }
                return false;
            }

            bool date1904 = book.IsDate1904();
            var sheets = new List<Worksheet>();
            for (int i = 0; i < book.NumberOfSheets; i++)
            {
                sheets.Add(new Worksheet(new SheetSource(book.GetSheetAt(i), date1904)));
            }
            _worksheets = new WorksheetCollection(sheets);
            return true;
        }

        public void Dispose()
        {
            _worksheets = new WorksheetCollection(new List<Worksheet>());
        }
    }

    public class WorkbookOptions
    {
        private readonly WorkbookImportOptions _import = new WorkbookImportOptions();

        public WorkbookImportOptions Import
        {
            get { return _import; }
        }
    }

    public class WorkbookImportOptions
    {
        /// <summary>When set, LoadDocument throws InvalidOperationException on unreadable content.</summary>
        public bool ThrowExceptionOnInvalidDocument { get; set; }
    }

    /// <summary>The sheets of a workbook, in workbook order.</summary>
    public class WorksheetCollection : IEnumerable<Worksheet>
    {
        private readonly List<Worksheet> _sheets;

        internal WorksheetCollection(List<Worksheet> sheets)
        {
            _sheets = sheets;
        }

        public int Count
        {
            get { return _sheets.Count; }
        }

        public Worksheet this[int index]
        {
            get { return _sheets[index]; }
        }

        /// <summary>Name match ignores case, as in Excel. A missing name throws ArgumentOutOfRangeException.</summary>
        public Worksheet this[string name]
        {
            get
            {
                foreach (var sheet in _sheets)
                {
                    if (string.Equals(sheet.Name, name, StringComparison.OrdinalIgnoreCase))
                        return sheet;
                }
                throw new ArgumentOutOfRangeException("name", name, "No worksheet with this name.");
            }
        }

        public IEnumerator<Worksheet> GetEnumerator()
        {
            return _sheets.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
