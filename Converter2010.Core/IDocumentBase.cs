namespace Converter2010.Core
{
  /// <summary>
  /// Общий интерфейс для любых документов.
  /// Каждый модуль должен возвращать IDocument, с которым после
  /// дальнейшей работы просто не должен уметь работать ни один модуль, кроме того,
  /// который создал этот документ
  /// Документ, тут понятие абстрактное - это некий объект, который содержит в себе данные
  /// могут быть например файл, запись в БД, данные из недр текстового файла и т.п.
  /// </summary>
  public interface IDocumentBase
  {
    /// <summary>
    /// Identifies the document inside its module.
    /// </summary>
    string ID { get; }
    string ModuleName { get; }
    string Name { get; set; }
    /// <summary>
    /// Identifies the module that created the document. Only that module should work with the
    /// document.
    /// </summary>
    string ModuleID { get; }
  }
}
