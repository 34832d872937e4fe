/*
 * Contract of a view that shows validation data, exposes the selected rule, and raises requests to
 * edit that rule or refresh the data.
 */
using System;
using Converter2010.Core;

namespace Converter2010.Presenter.Interfaces
{
    public interface IDataValidationView : IView, IDisposable
    {
        object DataSource { set; }
        object CurrentRule { get; }
        event EventHandler EditCurrentRule;
        event EventHandler UpdateData;
    }
}
