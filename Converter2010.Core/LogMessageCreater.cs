/*
 * Lists which part of the program created a log message.
 */
namespace Converter2010.Core
{
  public enum LogMessageCreater { Program, ConverterLog, ConvDllLog, DocTransfer, };
}
