namespace Converter2010.Core
{
  /// <summary>
  /// Интерфейс для менеджеров создания документов для трансформации экселя
  /// </summary>
  public interface IDstDocumentManager
  {
    /// <summary>
    /// Показать диалог выбора или создания документа
    /// </summary>
    /// <returns></returns>
    IDstDocument OpenDocument();

    /// <summary>
    /// Получить или создать и вернуть документ, 
    /// который содержит данные(если есть) по запрашиваемому документу
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    IDstDocument OpenDocument(string id);
  }
}
