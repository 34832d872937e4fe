/*
 * Translates dialog results in both directions between the Windows Forms DialogResult and the
 * presenter's DialogResult wrapper; ViewHelper applies the first overload to whatever
 * XtraMessageBox.Show returns. The overload is picked by argument type, so one Convert name serves
 * both directions. Each overload maps by member name through a switch. Any value that has no case,
 * such as an integer cast to the enum, throws ArgumentOutOfRangeException naming the parameter.
 */
using System;
using UItypes = Converter2010.Presenter.UiTypeWrappers;
using SystemMessageBoxTypes = System.Windows.Forms;

namespace Converter2010.Utils
{
    /// <summary>
    /// Работает с возвращаемыми результатами диалогов.
    /// </summary>
    static class DialogResultConverter
    {
        /// <summary>
        /// Преобразует результат диалога из стандартного .NET-типа
        /// в обобщённый тип UiTypeWrappers.DialogResult.
        /// </summary>
        /// <param name="dialogResult"></param>Результат диалога.
        /// <returns></returns>Результат диалога.
        public static UItypes.DialogResult Convert(SystemMessageBoxTypes.DialogResult dialogResult)
        {
            // Pairs are matched by name, not by numeric value, so the two enums can number their
            // members differently; the eight names here are the only ones accepted.
            switch (dialogResult)
            {
                case SystemMessageBoxTypes.DialogResult.None:
                    return Converter2010.Presenter.UiTypeWrappers.DialogResult.None;
                case SystemMessageBoxTypes.DialogResult.OK:
                    return Converter2010.Presenter.UiTypeWrappers.DialogResult.OK;
                case SystemMessageBoxTypes.DialogResult.Cancel:
                    return Converter2010.Presenter.UiTypeWrappers.DialogResult.Cancel;
                case SystemMessageBoxTypes.DialogResult.Abort:
                    return Converter2010.Presenter.UiTypeWrappers.DialogResult.Abort;
                case SystemMessageBoxTypes.DialogResult.Retry:
                    return Converter2010.Presenter.UiTypeWrappers.DialogResult.Retry;
                case SystemMessageBoxTypes.DialogResult.Ignore:
                    return Converter2010.Presenter.UiTypeWrappers.DialogResult.Ignore;
                case SystemMessageBoxTypes.DialogResult.Yes:
                    return Converter2010.Presenter.UiTypeWrappers.DialogResult.Yes;
                case SystemMessageBoxTypes.DialogResult.No:
                    return Converter2010.Presenter.UiTypeWrappers.DialogResult.No;
                default:
                    // Example: (System.Windows.Forms.DialogResult)99 lands here and throws instead
                    // of being passed through as an unnamed value.
                    throw new ArgumentOutOfRangeException("dialogResult");
            }
        }

        /// <summary>
        /// Преобразует результат диалога из обобщённого типа
        /// UiTypeWrappers.DialogResult в стандартный .NET-тип.
        /// </summary>
        /// <param name="dialogResult"></param>Результат диалога.
        /// <returns></returns>Результат диалога.
        public static SystemMessageBoxTypes.DialogResult Convert(UItypes.DialogResult dialogResult)
        {
            // Inverse of the overload above. Converting a handled value one way and back returns
            // it unchanged, as long as both switches keep the same pairs.
            switch (dialogResult)
            {
                case Presenter.UiTypeWrappers.DialogResult.None:
                    return SystemMessageBoxTypes.DialogResult.None;
                case Presenter.UiTypeWrappers.DialogResult.OK:
                    return SystemMessageBoxTypes.DialogResult.OK;
                case Presenter.UiTypeWrappers.DialogResult.Cancel:
                    return SystemMessageBoxTypes.DialogResult.Cancel;
                case Presenter.UiTypeWrappers.DialogResult.Abort:
                    return SystemMessageBoxTypes.DialogResult.Abort;
                case Presenter.UiTypeWrappers.DialogResult.Retry:
                    return SystemMessageBoxTypes.DialogResult.Retry;
                case Presenter.UiTypeWrappers.DialogResult.Ignore:
                    return SystemMessageBoxTypes.DialogResult.Ignore;
                case Presenter.UiTypeWrappers.DialogResult.Yes:
                    return SystemMessageBoxTypes.DialogResult.Yes;
                case Presenter.UiTypeWrappers.DialogResult.No:
                    return SystemMessageBoxTypes.DialogResult.No;
                default:
                    throw new ArgumentOutOfRangeException("dialogResult");
            }
        }
    }
}
