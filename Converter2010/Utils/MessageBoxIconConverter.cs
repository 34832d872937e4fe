/*
 * Translates message-box icons in both directions between Windows Forms MessageBoxIcon and the
 * presenter's wrapper enum; ViewHelper uses it before calling XtraMessageBox.Show. Each overload
 * is a switch over five icons, matched by name. Any value without a case throws
 * ArgumentOutOfRangeException naming the parameter.
 */
using System;
using UItypes = Converter2010.Presenter.UiTypeWrappers;
using SystemMessageBoxTypes = System.Windows.Forms;

namespace Converter2010.Utils
{
    /// <summary>
    /// Работает с иконами диалогов.
    /// </summary>
    static class MessageBoxIconConverter
    {
        /// <summary>
        /// Преобразует ккону сообщения из стандартного .NET-типа
        /// в обобщённый тип UiTypeWrappers.MessageBoxIcon.
        /// </summary>
        /// <param name="messageBoxIcon"></param>Икона сообщения.
        /// <returns></returns>Икона сообщения.
        public static UItypes.MessageBoxIcon Convert(SystemMessageBoxTypes.MessageBoxIcon messageBoxIcon)
        {
            // Several Windows Forms names share values: Error and Stop equal Hand, Warning equals
            // Exclamation, and Information equals Asterisk. So MessageBoxIcon.Error is accepted
            // here and comes out as the wrapper's Hand.
            switch (messageBoxIcon)
            {
                case SystemMessageBoxTypes.MessageBoxIcon.None:
                    return Converter2010.Presenter.UiTypeWrappers.MessageBoxIcon.None;
                case SystemMessageBoxTypes.MessageBoxIcon.Asterisk:
                    return Converter2010.Presenter.UiTypeWrappers.MessageBoxIcon.Asterisk;
                case SystemMessageBoxTypes.MessageBoxIcon.Exclamation:
                    return Converter2010.Presenter.UiTypeWrappers.MessageBoxIcon.Exclamation;
                case SystemMessageBoxTypes.MessageBoxIcon.Hand:
                    return Converter2010.Presenter.UiTypeWrappers.MessageBoxIcon.Hand;
                case SystemMessageBoxTypes.MessageBoxIcon.Question:
                    return Converter2010.Presenter.UiTypeWrappers.MessageBoxIcon.Question;
                default:
                    throw new ArgumentOutOfRangeException("messageBoxIcon");
            }
        }

        /// <summary>
        /// Преобразует икону сообщения из обобщённого типа
        /// UiTypeWrappers.MessageBoxIcon в стандартный .NET-тип.
        /// </summary>
        /// <param name="messageBoxIcon"></param>Икона сообщения.
        /// <returns></returns>Икона сообщения.
        public static SystemMessageBoxTypes.MessageBoxIcon Convert(UItypes.MessageBoxIcon messageBoxIcon)
        {
            // A wrapper Hand becomes Windows Forms Hand, which has the same value as Error and
            // Stop, so the box shows the error icon.
            switch (messageBoxIcon)
            {
                case Presenter.UiTypeWrappers.MessageBoxIcon.None:
                    return SystemMessageBoxTypes.MessageBoxIcon.None;
                case Presenter.UiTypeWrappers.MessageBoxIcon.Asterisk:
                    return SystemMessageBoxTypes.MessageBoxIcon.Asterisk;
                case Presenter.UiTypeWrappers.MessageBoxIcon.Exclamation:
                    return SystemMessageBoxTypes.MessageBoxIcon.Exclamation;
                case Presenter.UiTypeWrappers.MessageBoxIcon.Hand:
                    return SystemMessageBoxTypes.MessageBoxIcon.Hand;
                case Presenter.UiTypeWrappers.MessageBoxIcon.Question:
                    return SystemMessageBoxTypes.MessageBoxIcon.Question;
                default:
                    throw new ArgumentOutOfRangeException("messageBoxIcon");
            }
        }
    }
}
