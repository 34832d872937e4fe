namespace Converter2010.Presenter.Interfaces
{
    /// <summary>
    /// Расположение привязанных к ячейкам данных
    /// </summary>
    public enum DataBindingLocation
    {
        /// <summary>
        /// Replace writes into the bound cell itself; the others place data on that side of it.
        /// </summary>
        Replace, Left, Right, Top, Bottom
    }
}
