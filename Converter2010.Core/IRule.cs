using System;

namespace Converter2010.Core
{
  /// <summary>
  /// Интерфейс для правила, описывающего перемещение
  /// данных из одного документа(столбец, таблица, файл, скрипт, ...) в другой документ
  /// предполагается, что правило может быть выполнено над пунктом назначения 
  /// только один раз
  /// также может будет сделано, что обработка дерева правил 
  /// подпадает под одну из следующих категорий:
  ///   -если первый шаг не сумел найти соответствующих пуктов назначения, 
  ///   то оставшюяся часть дерева правил не выполняется, 
  ///   - но она будет пытаться найти, т.е. 
  ///   одна ветка не мешает выполнять другие ветки, сделано это для того, чтобы иметь 
  ///   координацию в таблицах
  /// </summary>
  public interface IRule : EnhancedBindingList<IRule>.IChildsAsEnhancedBindingList
  {
    #region Doc

    /// <summary>
    /// Null for a root rule.
    /// </summary>
    IRule Parent { get; }

    /// <summary>
    /// Guid of the rule this one was made from.
    /// </summary>
    Guid Origin { get; set; }

    /// <summary>
    /// Источник данных
    /// </summary>
    IRuleDataSource Source { get; }

    /// <summary>
    /// Вершина или конечный пункт назначения, куда будут переносится данные
    /// </summary>
    IElement BoundTo { get; set; }

    /// <summary>
    /// Дочерние правила
    /// </summary>
    RuleList Childs { get; }
    #endregion

    /// <summary>
    /// Проверить, что правило - корневое
    /// </summary>
    /// <returns></returns>
    bool IsRoot();

    /// <summary>
    /// Gives the object that announces changes to the rule tree.
    /// </summary>
    RuleModificationNotifier GetRuleModificationNotifier();

    /// <summary>
    /// An independent child is run on its own and is not held back by its sibling branches.
    /// </summary>
    void AddChildRule(IRule rule, bool ruleIsIndepended);

    /// <summary>
    /// Places insertedRule before or after insertNear among this rule's children.
    /// </summary>
    void InsertChildRule(IRule insertedRule, IRule insertNear, 
      RuleInsertDirection direction, bool ruleIsIndepended);

    void MoveChildRule(IRule movedRule, IRule moveToRule,
                    RuleInsertDirection direction);

    void RemoveChildRule(IRule rule);

    /// <summary>
    /// Moves this rule's children under another rule, which becomes their new list owner.
    /// </summary>
    void MoveToAnotherRuleChilds(IRule anotherRuleListOwner);

    /// <summary>
    /// Подготавливает правило к уничтожению, отсоединяя потомков
    /// Использовать для правил, которые не будут больше использоваться,
    /// но потомки, которые еще пригодятся, должны остаться
    /// </summary>
    void MakeSafeToDestroy();

    /// <summary>
    /// Flag независимости правила
    /// </summary>
    /// <returns></returns>
    bool CheckChildRuleIsIndependend(IRule rule);

    /// <summary>
    /// Full name of the rule, built from its position in the rule tree.
    /// </summary>
    string FQName { get; }

    string Name { get; set; }

    /// <summary>
    /// Сброс имен правил-дубляжей для поля после удаления правил
    /// </summary>
    void ResetFieldRuleNames();

    SrcDocumentType SourceModuleType { get; }
    string SourceModuleName { get; }
    string SourceTypeName { get; }
    string SourcePath { get; }
    string DestinationModuleName { get; }
    string DestinationDocumentName { get; }
    string DestinationPath { get; }

    /// <summary>
    /// Полное название правила для выдачи в Excel
    /// </summary>
    /// <returns></returns>
    string GetDescription();

    /// <summary>
    /// Получить Guid правила
    /// </summary>
    /// <returns></returns>
    Guid Guid { get; }

    /// <summary>
    /// Получить название файла(если источник - excel)
    /// </summary>
    /// <returns></returns>
    string SourceFileName { get; }

    /// <summary>
    /// Получить название листа в excel, если используется в качестве источника
    /// </summary>
    /// <returns></returns>
    string SourceSheetName { get; }

    /// <summary>
    /// Получить название ячейки или группы ячеек, если используется в качестве источника
    /// </summary>
    /// <returns></returns>
    string SourceRangeName { get; }

    /// <summary>
    /// Проверить таблица ли
    /// </summary>
    /// <returns></returns>
    bool IsTable();

    /// <summary>
    /// Получить значение источника
    /// </summary>
    /// <returns></returns>
    string GetValue();

    /// <summary>
    /// Получить название текущей ячейки, если используется в качестве источника
    /// </summary>
    /// <returns></returns>
    string GetCurrentCellName();

    /// <summary>
    /// Current source cell as an object; its type depends on the source module.
    /// </summary>
    object GetCurrentCell();

    /// <summary>
    /// Row walk: call MoveFirst, then MoveNext until EOF is true, and read GetValue on each row.
    /// </summary>
    void MoveFirst(TransferExecutionContext transferExecutionContext);

    void MoveNext();

    /// <summary>
    /// Проверить, достигнут ли конец
    /// </summary>
    bool EOF { get; }

    /// <summary>
    /// Binds the rule to an element. The direction chooses between writing into the current row and
    /// adding a new row.
    /// </summary>
    void Bind(IElement elementBindTo, RuleBindingDirection direction);

    void Unbind();

    FieldFilter FieldFilter { get; }
    /// <summary>
    /// Filters this rule by the values of another rule, given by its Guid.
    /// </summary>
    void SetFilter(Guid guidOfRuleFilterBy);
    /// <summary>
    /// Sets a filter from an expression string.
    /// </summary>
    void SetFilter(string filter);
    /// <summary>
    /// Takes a RuleAccessor to turn the Guid of a filtering rule into readable text.
    /// </summary>
    string GetFilterDisplayValue(RuleAccessor ruleAccessor);
    void ClearFilter();
    bool FilterIsSet();
    /// <summary>
    /// Группируемся по данному полю
    /// </summary>
    bool GroupBy { get; set; }

    /// <summary>
    /// Суммируем данные в поле
    /// </summary>
    bool Sum { get; set; }

    /// <summary>
    /// Сортируем по данному полю
    /// </summary>
    bool OrderBy { get; set; }

    /// <summary>
    /// Сортируем по убыванию
    /// </summary>
    bool OrderByDesc { get; set; }

    /// <summary>
    /// Raised when the rule changes, so views and saved projects can be refreshed.
    /// </summary>
    event EventHandler Modified;

    /// <summary>
    /// Raised on its own when GroupBy changes, because grouping changes how sibling fields are
    /// read.
    /// </summary>
    event EventHandler GroupByChanged;

    /// <summary>
    /// Display colour of the rule as a packed ARGB integer.
    /// </summary>
    int ColorARGB
    {
        get;
        set;
    }

    /// <summary>
    /// Очищает данные, которые используются только во время выполнения одного преобразования.
    /// Если какие-нить данные нужно отфильтровать из-за того, что они отображались
    /// только _во_время_ одного из преобразований, их нужно брать отсюда
    /// </summary>
    void CleanTemporary();

    /// <summary>
    /// Получить порядковый номер текущей записи источника, с которым активно правило
    /// </summary>
    /// <returns>порядковый номер текущей записи, в случае,
    /// если запись не таблица, то возвращается -1</returns>
    int GetRecordNumber();

    /// <summary>
    /// Признак ненайденного элемента/поля назначения
    /// </summary>
    bool UnfindedField
    {
      // Set when the target element could not be found while the rule was being applied.
      get;
      set;
    }
  }
}
