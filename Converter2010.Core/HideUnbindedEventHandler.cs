/*
 * Delegate for handlers that receive HideUnbindedEventArgs along with the sender object.
 */
namespace Converter2010.Core
{
  public delegate void HideUnbindedEventHandler(object sender, HideUnbindedEventArgs e);
}
