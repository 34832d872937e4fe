namespace Converter2010.Core
{
  /// <summary>
  /// Изменение правила перенесения.
  /// Описание в файле RuleModificationNotifier.cs.
  /// </summary>
  public delegate void RuleModifiedEventHandler(object sender, RuleModifiedEventArgs e);
}
