namespace Converter2010.Core
{
  /// <summary>
  /// Интерфейс для модуля, который создает документ(ы), 
  /// куда могут трансформироваться данные из экселя
  /// </summary>
  public interface IDstModule
  {
    string Name { get; }
    string ProgId { get; }
    /// <summary>
    /// Program identifier used when opening a document, which may differ from ProgId.
    /// </summary>
    string OpenDocProgId { get; }
    /// <summary>
    /// Value that marks a successful run of the program.
    /// </summary>
    string ProgOkValue { get; }

    DstDocumentList GetDstDocumentList();

    IDstDocument GetDstDocument(string docId);

    /// <summary>
    /// Releases the documents held by the module.
    /// </summary>
    void Clear();
  }
}
