namespace Converter2010.Core
{
  /// <summary>
  /// Whether rules with no binding are shown in the tree.
  /// </summary>
  public enum UnbindedRuleShowing
  {
    Show,
    Hide
  }
}
