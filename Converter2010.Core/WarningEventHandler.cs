namespace Converter2010.Core
{
  /// <summary>
  /// делегат для проброса предупреждения при выполнении правил
  /// </summary>
  /// <param name="sender"></param>
  /// <param name="e"></param>
  public delegate void WarningEventHandler(object sender, WarningEventArgs e);
}
