namespace Converter2010.Core
{
  /// <summary>
  /// Типы документов, куда трансформируется эксель (эксель или скрипт)
  /// </summary>
  public enum DstDocumentType
  {
    /// <summary>
    /// Only one value is defined.
    /// </summary>
    Test
  }
}
