namespace Converter2010.Core
{
  /// <summary>
  /// Интерфейс, используемый для сохранения/восстановления документов, 
  /// получаемых по проекту, в удобой для проекта форме
  /// </summary>
  public interface ISrcDocumentKeeperable
  {
    /// <summary>
    /// Restores the documents from the project; Write stores them.
    /// </summary>
    void Read(Project project);
    void Write(Project project);
  }
}
