namespace Converter2010.Core
{
  /// <summary>
  /// Предложить тут ряд доступных методов из DataSource для скриптов
  /// </summary>
  public interface ISpreadsheetDataSource
  {
    /// <summary>
    /// Read-only members that scripts may use.
    /// </summary>
    string SourceFileName { get; }
    string SourceSheetName { get; }
    string RangeName { get; }
  }
}
