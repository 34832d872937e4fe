using System;

namespace Converter2010.Core
{
  /// <summary>
  /// проброс предупреждения при выполнении правил
  /// </summary>
  public class WarningEventArgs : EventArgs
  {
    /// <summary>
    /// Text of the warning raised while rules run.
    /// </summary>
    public readonly string Message;

    public WarningEventArgs(string message)
    {
      Message = message;
    }
  }
}
