using System;
using System.Collections.Generic;

namespace Converter2010.Core
{
  /// <summary>
  /// Внутренний источник, описывающих записи таблицы
  /// </summary>

  public interface ITableDataSource : IRuleDataSource
  {
    /// <summary>
    /// Number of fields in one record.
    /// </summary>
    int GetFieldCount();
    void MoveFirst();
    void MoveNext();
    /// <summary>
    /// На текущей записи
    /// </summary>
    bool EOF { get; }

    /// <summary>
    /// One source for each field. Their values follow the table's current record.
    /// </summary>
    IList<IRuleDataSource> GetFieldDataSources();

    /// <summary>
    /// Создает источник данных для поля таблицы.
    /// Перед использованием должна вызваться таблица MoveFirst()
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    IRuleDataSource CreateFieldRuleDataSource(string id);

    /// <summary>
    /// Raised when the set of fields changes. Field sources taken earlier may then be out of date.
    /// </summary>
    event EventHandler FieldsChanged;

    /// <summary>
    /// число транспортируемых записей
    /// </summary>
    int RecordsNumberToTransfer
    {
      // How many records are transferred.
      get;
      set;
    }

    /// <summary>
    /// определение начала диапазона переносимых записей
    /// </summary>
    int? FirstRecordsToTransfer
    {
      // Null means the transfer starts from the first record.
      get;
      set;
    }

  }
}
