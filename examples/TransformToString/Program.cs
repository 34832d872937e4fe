using System;
using System.IO;
using Converter2010.COM;

namespace TransformToString
{
    /// <summary>
    /// Usage: TransformToString.exe scheme.cnvtx book.xlsx
    /// Runs the scheme on the workbook (every Excel source of the scheme reads that workbook) and
    /// prints the destination document's XML. goods.cnvtx and goods.xlsx beside this file are a
    /// small scheme and workbook: three goods (number, description) into /GTD/Goods of gcGTD.
    /// On Windows a caller creates the class by its ProgId through COM; here it creates it
    /// directly.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: TransformToString.exe scheme.cnvtx book.xlsx");
                return 2;
            }

            IApplication application = new Application();
            try
            {
                // 0: no window of the caller owns the progress window.
                string xml = application.DoTransformToStringWithoutSelectionDlg(0, Path.GetFullPath(args[0]), Path.GetFullPath(args[1]));
                Console.WriteLine(xml);
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
        }
    }
}
