/*
 * Loads a workbook, choosing its format from the file's first byte; the strict import option makes
 * an invalid file fail, and that failure is rethrown as ArgumentException.
 */
namespace Converter2010.Core.Excel
{
    using System;
    using System.IO;

    using DevExpress.Spreadsheet;

    /// <summary>
    /// Методы расширения
    /// </summary>
    public static class ExcelFileExtensions
    {
        public static Workbook Load(this Workbook excelFile, string filename)
        {
            // The option stays set on the passed workbook after this call.
            excelFile.Options.Import.ThrowExceptionOnInvalidDocument = true;
            try
            {
                excelFile.LoadDocument(filename, GetDocumentFormat(filename));
            }
            catch (InvalidOperationException ex)
            {
                // Only InvalidOperationException is wrapped; errors opening the file pass through.
                throw new ArgumentException("Неизвестный формат файла '" + filename + "'", ex);
            }

            return excelFile;
        }

        /// <summary>
        /// Возвращает формат документа.
        /// </summary>
        /// <param name="filename">Имя файла.</param>
        /// <returns>Формат документа.</returns>
        private static DocumentFormat GetDocumentFormat(string filename)
        {
            // Opening with ReadWrite sharing lets the header be read while another process has the
            // file open for writing.
            using (var f = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                var header = f.ReadByte();
                if (header == 0xd0)
                {
                    return DocumentFormat.Xls;
                }

                if (header == 0x50)
                {
                    return DocumentFormat.Xlsx;
                }

                // An empty file reads -1 and, like any other first byte, gives Undefined.
                return DocumentFormat.Undefined;
            }
        }
    }
}
