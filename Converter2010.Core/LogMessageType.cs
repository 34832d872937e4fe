/*
 * Kind of a log message: a simple message, an error or a warning.
 */
namespace Converter2010.Core
{
  public enum LogMessageType { SimpleMessage, ErrorMessage, WarningMessage, };
}
