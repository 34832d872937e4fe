namespace Converter2010.Core
{
  /// <summary>
  /// Интерфейс для документов, куда трансформируется эксель
  /// </summary>
  public interface IDstDocument: IDocumentBase
  {
    IElement Root { get; }
    string Description { get; }
    /// <summary>
    /// Resolves a path to an element of this document's tree.
    /// </summary>
    IElement GetElement(string path);

    /// <summary>
    /// Возвращает элемент, содержащий данные из файла Parameters.xml
    /// (Получить точный путь к эл-ту в Parameters.xml)
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    IElement GetElementByDataField(string path);

    /// <summary>
    /// Открыть документ
    /// </summary>
    void Open();

    /// <summary>
    /// Закрыть документ
    /// </summary>
    void Close();
  }
}
