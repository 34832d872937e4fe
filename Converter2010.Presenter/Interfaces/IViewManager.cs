/*
 * Creates and displays views, modally or not, and shows message, error and choice dialogs. The
 * button sets come from the presenter's own wrapper enum.
 */
using System;
using Converter2010.Presenter.UiTypeWrappers;

namespace Converter2010.Presenter.Interfaces
{
    public interface IViewManager
    {
        /// <summary>
        /// The two CreateView overloads differ only in whether presenter parameters are passed.
        /// </summary>
        TView CreateView<TView>(PresenterParam[] presenterParamsItems) where TView : IView;
        TView CreateView<TView>() where TView : IView;
        void ShowView<TView>(TView view) where TView : IView;
        DialogResult ShowViewDialog<TView>(TView view) where TView : IView;
        void ShowMessage(String message);
        void ShowError(String message);

        /// <summary>
        /// The ShowDialog overloads vary in whether a caption and an icon are given.
        /// </summary>
        DialogResult ShowDialog(String message, String caption, MessageBoxButtons messageBoxButtons);
        DialogResult ShowDialog(String message, String caption, MessageBoxButtons messageBoxButtons, MessageBoxIcon messageBoxIcon);
        DialogResult ShowDialog(String message, MessageBoxButtons messageBoxButtons);
        DialogResult ShowDialog(String message, MessageBoxButtons messageBoxButtons, MessageBoxIcon messageBoxIcon);
    }
}
