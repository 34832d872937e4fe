namespace Converter2010.Core
{
  /// <summary>
  /// Место вставки правила относительно соседнего
  /// </summary>
  public enum RuleInsertDirection
  {
    /// <summary>
    /// Position of a rule next to the rule given as its neighbour.
    /// </summary>
    Before,
    After,
  }
}
