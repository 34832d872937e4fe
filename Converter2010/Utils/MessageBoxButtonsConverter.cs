/*
 * Translates message-box button sets in both directions between Windows Forms MessageBoxButtons
 * and the presenter's wrapper enum; ViewHelper converts the caller's wrapper value with the second
 * overload before calling XtraMessageBox.Show. Each overload is a switch over the six button sets,
 * matched by name. Every other value throws ArgumentOutOfRangeException naming the parameter.
 */
using System;
using UItypes = Converter2010.Presenter.UiTypeWrappers;
using SystemMessageBoxTypes = System.Windows.Forms;

namespace Converter2010.Utils
{
    /// <summary>
    /// Работает с кнопками диалогов.
    /// </summary>
    static class MessageBoxButtonsConverter
    {
        /// <summary>
        /// Преобразует значение сообщения из стандартного .NET-типа
        /// в обобщённый тип UiTypeWrappers.MessageBoxButtons.
        /// </summary>
        /// <param name="messageBoxButtons"></param>Значения сообщения.
        /// <returns></returns>Значения сообщения.
        public static UItypes.MessageBoxButtons Convert(SystemMessageBoxTypes.MessageBoxButtons messageBoxButtons)
        {
            // Example: MessageBoxButtons.YesNoCancel becomes the wrapper's YesNoCancel, while a
            // value such as (MessageBoxButtons)42 reaches the default and throws.
            switch (messageBoxButtons)
            {
                case SystemMessageBoxTypes.MessageBoxButtons.AbortRetryIgnore:
                    return Converter2010.Presenter.UiTypeWrappers.MessageBoxButtons.AbortRetryIgnore;
                case SystemMessageBoxTypes.MessageBoxButtons.OK:
                    return Converter2010.Presenter.UiTypeWrappers.MessageBoxButtons.OK;
                case SystemMessageBoxTypes.MessageBoxButtons.OKCancel:
                    return Converter2010.Presenter.UiTypeWrappers.MessageBoxButtons.OKCancel;
                case SystemMessageBoxTypes.MessageBoxButtons.RetryCancel:
                    return Converter2010.Presenter.UiTypeWrappers.MessageBoxButtons.RetryCancel;
                case SystemMessageBoxTypes.MessageBoxButtons.YesNo:
                    return Converter2010.Presenter.UiTypeWrappers.MessageBoxButtons.YesNo;
                case SystemMessageBoxTypes.MessageBoxButtons.YesNoCancel:
                    return Converter2010.Presenter.UiTypeWrappers.MessageBoxButtons.YesNoCancel;
                default:
                    throw new ArgumentOutOfRangeException("messageBoxButtons");
            }
        }

        /// <summary>
        /// Преобразует значение сообщения из обобщённого типа
        /// UiTypeWrappers.MessageBoxButtons в стандартный .NET-тип.
        /// </summary>
        /// <param name="messageBoxButtons"></param>Значения сообщения.
        /// <returns></returns>Значения сообщения.
        public static SystemMessageBoxTypes.MessageBoxButtons Convert(UItypes.MessageBoxButtons messageBoxButtons)
        {
            // Accepts the same six names as above, so any wrapper value outside them throws here,
            // even if the wrapper enum gives it a name.
            switch (messageBoxButtons)
            {
                case Presenter.UiTypeWrappers.MessageBoxButtons.AbortRetryIgnore:
                    return SystemMessageBoxTypes.MessageBoxButtons.AbortRetryIgnore;
                case Presenter.UiTypeWrappers.MessageBoxButtons.OK:
                    return SystemMessageBoxTypes.MessageBoxButtons.OK;
                case Presenter.UiTypeWrappers.MessageBoxButtons.OKCancel:
                    return SystemMessageBoxTypes.MessageBoxButtons.OKCancel;
                case Presenter.UiTypeWrappers.MessageBoxButtons.RetryCancel:
                    return SystemMessageBoxTypes.MessageBoxButtons.RetryCancel;
                case Presenter.UiTypeWrappers.MessageBoxButtons.YesNo:
                    return SystemMessageBoxTypes.MessageBoxButtons.YesNo;
                case Presenter.UiTypeWrappers.MessageBoxButtons.YesNoCancel:
                    return SystemMessageBoxTypes.MessageBoxButtons.YesNoCancel;
                default:
                    throw new ArgumentOutOfRangeException("messageBoxButtons");
            }
        }
    }
}
