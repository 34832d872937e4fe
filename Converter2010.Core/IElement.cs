using System.Collections.Generic;
using System;

namespace Converter2010.Core
{
  /// <summary>
  /// Интерфейс для элементов дерева(нода)
  /// </summary>
  public interface IElement
  {
    string Name { get; }
    string Description { get; }
    string Type { get; }
    /// <summary>
    /// A value of 0 means the element is optional.
    /// </summary>
    decimal MinOccurs { get; }

    /// <summary>
    /// Документ, где находится данный элемент
    /// </summary>
    IDstDocument Document { get; }

    /// <summary>
    /// Получить список элементов-потомков
    /// </summary>
    IList<IElement> Items { get; }

    /// <summary>
    /// Элемент-родитель
    /// </summary>
    IElement Parent { get; }

    /// <summary>
    /// Guids of the rules bound to this element. One element may hold several rules.
    /// </summary>
    List<Guid> Rules { get; }

    /// <summary>
    /// Является ли элемент таблицей
    /// </summary>
    /// <returns></returns>
    bool IsTable();

    /// <summary>
    /// Существует ли связь с правилом
    /// </summary>
    /// <returns></returns>
    bool IsBinded();

    /// <summary>
    /// Получить путь к элементу
    /// </summary>
    /// <returns></returns>
    string GetPath();

    /// <summary>
    /// Установить связь с правилом
    /// </summary>
    /// <param name="rule"></param>
    void BindRule(Guid rule, RuleBindingDirection direction);

    /// <summary>
    /// Установить связь с правилом
    /// с учетом положения правила в дереве правил(учитывать выделенного родителя)
    /// </summary>
    /// <param name="rule"></param>
    void BindRule(Guid rule, Guid parentRule);

    /// <summary>
    /// Сигнализирует слою представления, что установлена привязка правила
    /// </summary>
    event EventHandler RuleBinded;

    /// <summary>
    /// Отменить связь с правилом по его ID
    /// </summary>
    /// <param name="ruleGuid"></param>
    void UnbindRule(Guid ruleGuid);

    /// <summary>
    /// Сигнализирует слою представления, что снята привязка правила
    /// </summary>
    event EventHandler RuleUnbinded;

    /// <summary>
    /// The rule whose rows the element is currently walking.
    /// </summary>
    Guid SelectedRule { get; set; }

    /// <summary>
    /// Starts the walk over rule rows. Call SelectNextRulesRow until EndOfRulesRows is true.
    /// </summary>
    void SelectFirstRulesRow(TransferExecutionContext transferExecutionContext);

    void SelectNextRulesRow(TransferExecutionContext transferExecutionContext);

    bool EndOfRulesRows { get; }

    /// <summary>
    /// Marks the element as the main field of its table.
    /// </summary>
    bool IsMainField { get; }
  }
}
