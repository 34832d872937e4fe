namespace Converter2010.Core
{
  /// <summary>
  /// Тип связывания правила с элементом
  /// «по месту» – т.е. необходимо записать в элемент, который указан справа от правила, 
  /// «по новой записи» - создать в массиве элементов последовательности, соответствующей правилу, новый эдемент и записать туда 
  /// </summary>
  public enum RuleBindingDirection
  {
    /// <summary>
    /// Undefined means no binding mode has been chosen yet.
    /// </summary>
    Undefined,
    /// <summary>
    /// Writes into the existing element. ToNewRow adds a new element to the sequence first.
    /// </summary>
    ToCurrentRow,
    ToNewRow,
  }
}
