/*
 * Holds one column's index, address and header, and passes the mapped-to flag's changes to a
 * helper with the change event, so listeners can follow that flag.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;


namespace Converter2010.Presenter
{
    internal class Column : INotifyPropertyChanged
    {
        bool _isMappedTo;
        public Column This { get { return this; } }

        public int ColumnIndex { get; set; }
        public string ColumnAddress { get; set; }
        public string ColumnHeader { get; set; }

        public bool IsMappedTo
        {
            get { return _isMappedTo; }
            // Only this property hands PropertyChanged to the helper; the other setters raise no
            // notification.
            set { NotifyPropertyChangedHelper.SetPropertyValue(this, PropertyChanged, ref _isMappedTo, value, "IsMappedTo"); }
        }

        public override string ToString()
        {
            // Display text is the address alone, null until ColumnAddress is set.
            return this.ColumnAddress;
        }
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }

}
