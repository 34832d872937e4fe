/*
 * Contract for reading the current worksheet, switching to another sheet given as a string, and
 * counting sheets.
 */
namespace Converter2010.Core
{
    public interface IExcelSheetReplace
    {
        string GetCurrentSheet();
        void ReplaceSheet(string sheet);
        int GetSheetCount();
    }
}
