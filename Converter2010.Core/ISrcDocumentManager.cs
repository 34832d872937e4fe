/*
 * Contract for opening a source document, either by a string id or with no id.
 */
namespace Converter2010.Core
{
  public interface ISrcDocumentManager
  {
    ISrcDocument OpenDocument(string id);
    ISrcDocument OpenDocument();
  }
}
