using System;

namespace Converter2010.Core
{
  /// <summary>
  /// Интерфейс для источника данных
  /// по идее может быть одна ячейка, или группа ячеек, или столбец, или строка,
  /// либо таблица - последняя стадия - абстрагирование чтения записей таблицы
  /// </summary>
  public interface IRuleDataSource
  {
    string Name { get; }
    string Path { get; }
    /// <summary>
    /// Identifier used by ISrcDocument.CreateRuleDataSource to recreate this source.
    /// </summary>
    string ID { get; }
    ISrcDocument Document { get; }

    /// <summary>
    /// Moves the source to another document, for example when the source file name changes.
    /// </summary>
    void ChangeDocument(ISrcDocument newDoc);

    string GetValue();

    string GetCurrentCellName();

    object GetCurrentCell();

    /// <summary>
    /// Сигнализирует, что значение в Source было изменено
    /// клиенты могут подписаться на это событие
    /// </summary>
    event EventHandler Modified;

    /// <summary>
    /// Drops state kept for a single transformation run.
    /// </summary>
    void CleanTemporary();

    /// <summary>
    /// A field of a table copies itself so that it reads from the given master table within
    /// transformation tr.
    /// </summary>
    IRuleDataSource Clone(IRuleDataSource masterDataSource, Transformation tr);
  }
}
