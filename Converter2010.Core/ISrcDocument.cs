namespace Converter2010.Core
{
	/// <summary>
	/// Документ, представляющий собой источник данных для трансформации.
	/// DataSource - источник всегда известен заранее, поэтому тут не нужно
	/// его создавать по какому-либо идентификатору.
	/// </summary>
	public interface ISrcDocument : IDocumentBase
	{
		/// <summary>
		/// Creates a source from an id stored with a rule.
		/// </summary>
		IRuleDataSource CreateRuleDataSource(string id);

		void Close();

		/// <summary>
		/// Создает документ, только если он реально 
		/// создается(по умолчанию сначала проверяется, что документ существует)
		/// </summary>
		/// <param name="id"></param>
		void CreateDocument(string id);
		SrcDocumentType DocumentType { get; }
		void ChangeFileName(string fileName);
	}
}
