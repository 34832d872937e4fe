namespace Converter2010.Core
{
	/// <summary>
	/// Типы документов, откуда получает данные эксель
	/// </summary>
	public enum SrcDocumentType { Unknown, Excel, Script, DataTable }
}
