namespace Converter2010.Core
{
  /// <summary>
  /// Сохранение/восстановление пользовательских настроек в XML
  /// </summary>
  public interface ICustomSettingsSerializer
  {
    /// <summary>
    /// Settings are stored as an XML string, and CustomSettingsFromXML reads back the same form.
    /// </summary>
    string CustomSettingsToXML();
    void CustomSettingsFromXML(string xml);
  }
}
