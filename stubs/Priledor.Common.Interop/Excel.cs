// Stand-in for priledor.common.Interop.Excel.Excel from the maker's interop library (outside code
// that cannot be had here). The original drove the Excel program to show a range of a workbook;
// Excel does not run here, so the request is only written to the trace.
using System.Diagnostics;

namespace priledor.common.Interop.Excel
{
    public static class Excel
    {
        public static void ShowRange(string wbPath, string sheet, string topLeft, string bottomRight)
        {
            Trace.WriteLine(string.Format("Excel.ShowRange: Excel is not available here; not showing {0} [{1}] {2}:{3}",
                wbPath, sheet, topLeft, bottomRight));
        }
    }
}
