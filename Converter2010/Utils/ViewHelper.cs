using System;
using System.Text;
using PreTypes = Converter2010.Presenter.UiTypeWrappers;

namespace Converter2010.Utils
{
	/// <summary>
	/// Класс helper'a для View
	/// </summary>
	class ViewHelper
	{
		/// <summary>
		/// Отображает сообщщение message.
		/// </summary>
		/// <param name="message">Текст сообщения.</param>
		public static void ShowMessage(string message)
		{
			// Shown with an "Information" caption and the library's default buttons and icon.
			DevExpress.XtraEditors.XtraMessageBox.Show(message, "Информация");
		}

		/// <summary>
		/// Отображает сообщение об ошибке по исключению.
		/// </summary>
		/// <param name="e">Исключение</param>
		public static void ShowError(Exception e)
		{
			// Shows the message of the exception and of every inner exception, each on its own
			// line.
			DevExpress.XtraEditors.XtraMessageBox.Show(GetExceptionMessage(e), "Ошибка", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
		}

		/// <summary>
		/// Конвертриует исключение в строку.
		/// </summary>
		/// <param name="e">Исключение.</param>
		/// <returns>Строку.</returns>
		private static string GetExceptionMessage(Exception e)
		{
			// Ends the recursion down the inner exception chain.
			if (e == null)
			{
				return string.Empty;
			}
			// Example: an outer "A" wrapping an inner "B" gives "A\nB\n".
			return e.Message + "\n"
			             + GetExceptionMessage(e.InnerException);
		}

		/// <summary>
		/// Отображает сообщение об ошибке по тексту.
		/// </summary>
		/// <param name="message">Строка с сообщением об ошибке.</param>
		public static void ShowError(string message)
		{
			DevExpress.XtraEditors.XtraMessageBox.Show(message, "Ошибка", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
		}

		/// <summary>
		/// Отображает диалоговое сообщения с заданным сообщением и кнопками.
		/// </summary>
		/// <param name="message">Наименование сообщения.</param>
		/// <param name="messageBoxButtons">Кнопки.</param>
		/// <returns>Результат диалога.</returns>
		public static PreTypes.DialogResult ShowDialog(string message, PreTypes.MessageBoxButtons messageBoxButtons)
		{
			// Uses the application product name as the caption and converts presenter types both
			// ways around the DevExpress message box.
			return DialogResultConverter.Convert(DevExpress.XtraEditors.XtraMessageBox.Show(message,
				                                                                                                         System.Windows.
					                                                                                                         Forms.
					                                                                                                         Application.
					                                                                                                         ProductName,
				                                                                                                         MessageBoxButtonsConverter
					                                                                                                         .Convert(messageBoxButtons)));
		}

		/// <summary>
		/// Отображает диалоговое сообщения с заданным сообщением, кнопками и иконкой.
		/// </summary>
		/// <param name="message">Наименование сообщения.</param>
		/// <param name="messageBoxButtons">Кнопки.</param>
		/// <param name="messageBoxIcon">Иконка.</param>
		/// <returns>Результат диалога.</returns>
		public static PreTypes.DialogResult ShowDialog(string message, PreTypes.MessageBoxButtons messageBoxButtons,
		                                      PreTypes.MessageBoxIcon messageBoxIcon)
		{
			// Same as above, with the icon converted as well; an icon that has no mapping throws
			// before anything is shown.
			return DialogResultConverter.Convert(DevExpress.XtraEditors.XtraMessageBox.Show(message,
				                                                                                                         System.Windows.
					                                                                                                         Forms.
					                                                                                                         Application.
					                                                                                                         ProductName,
				                                                                                                         MessageBoxButtonsConverter
					                                                                                                         .Convert(messageBoxButtons),
				                                                                                                         MessageBoxIconConverter
					                                                                                                         .Convert(messageBoxIcon)
				                                                        ));
		}

		/// <summary>
		/// Отображает диалоговое сообщения с заданным сообщением, заголовком, кнопками.
		/// </summary>
		/// <param name="message">Наименование сообщения.</param>
		/// <param name="caption">Заголовок.</param>
		/// <param name="messageBoxButtons">Кнопки.</param>
		/// <returns>Результат диалога.</returns>
		public static PreTypes.DialogResult ShowDialog(string message, string caption,
		                                      PreTypes.MessageBoxButtons messageBoxButtons)
		{
			// Caller supplies the caption; the button set is converted to WinForms and the result
			// back to the presenter type.
			return DialogResultConverter.Convert(DevExpress.XtraEditors.XtraMessageBox.Show(message,
				                                                                                                         caption,
				                                                                                                         MessageBoxButtonsConverter
					                                                                                                         .Convert(messageBoxButtons)));
		}

		/// <summary>
		/// Отображает диалоговое сообщения с заданным сообщением, заголовком, кнопками и иконкой
		/// </summary>
		/// <param name="message">Наименование сообщения.</param>
		/// <param name="caption">Заголовок.</param>
		/// <param name="messageBoxButtons">Кнопки.</param>
		/// <param name="messageBoxIcon">Иконка.</param>
		/// <returns>Результат диалога.</returns>
		public static PreTypes.DialogResult ShowDialog(string message, string caption,
		                                      PreTypes.MessageBoxButtons messageBoxButtons,
		                                      PreTypes.MessageBoxIcon messageBoxIcon)
		{
			// Caller supplies caption, buttons and icon; an unmapped value throws before the
			// dialog opens.
			return DialogResultConverter.Convert(DevExpress.XtraEditors.XtraMessageBox.Show(message,
				                                                                                                         caption,
				                                                                                                         MessageBoxButtonsConverter
					                                                                                                         .Convert(messageBoxButtons),
				                                                                                                         MessageBoxIconConverter
					                                                                                                         .Convert(messageBoxIcon)
				                                                        ));
		}
	}
}
