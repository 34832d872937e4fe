/*
 * Form that owns a transformation properties view and reports when it is closing.
 */
using System;
using Converter2010.Core;

namespace Converter2010.Presenter.Interfaces
{
    public interface ITransformationPropertiesForm : IView, IDisposable
    {
        event EventHandler Form_Closing;
        ITransformationPropertiesView TransformationPropertiesView { get; }
    }
}
