namespace Converter2010.Core
{
    /// <summary>
    /// The project that an ISrcDocumentKeeperable document reads itself from and writes itself to.
    /// </summary>
    public class Project
    {
    }
}
