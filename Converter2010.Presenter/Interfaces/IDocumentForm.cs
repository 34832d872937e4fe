using System;
using Converter2010.Core;

namespace Converter2010.Presenter.Interfaces
{
    public interface IDocumentForm
    {
        /// <summary>
        /// Форма документа.
        /// </summary>
        IDocumentView DocumentView { get; }

        /// <summary>
        /// Enables or disables the unbind button.
        /// </summary>
        void SetBtnUnbindEnable(bool IsEnable);
    }

    /// <summary>
    /// Реализация формы с полем: путь к файлу
    /// </summary>
    public interface IDocumentView
    {
		/// <summary>
		/// Имя файла шаблона ППД
		/// </summary>
        string PpdFileName { set; }

		/// <summary>
		/// Путь к файлу исходных данных выбраных для просмотра
		/// </summary>
        string PreviewDocument { set; }

		/// <summary>
		/// Загружает форму для просмотра выходного документа.
		/// </summary>
        void LoadDocumentForm();

		/// <summary>
		/// Присвоить класс, который будет обрабатывать события Drag, Drop, DbClick
		/// </summary>
        IConverterDropHandler PpdFormBinder
        {
            // Write-only; the view forwards its drag, drop and double-click events to this
            // handler.
            set;
        }
		
		/// <summary>
		/// Выходной документ PPD
		/// </summary>
        IDstDocument DstDocument { get; set; }
        
        /// <summary>
        /// Просмотр документа для выбранных настроек.
        /// </summary>
        event EventHandler PreviewData;
		
        /// <summary>
        /// Если выбрано привязать поле в PPD
        /// </summary>
        event DocViewFieldChangedEventHandler DocViewFieldChanged;

        /// <summary>
        /// Если выбрано отвязать поле в PPD
        /// </summary>
        event EventHandler UnbindField;

        /// <summary>
        /// Поле для привязки данных в PPD выбранное в данный момент
        /// </summary>
        string CurrentField { set; get; }
    }
}
