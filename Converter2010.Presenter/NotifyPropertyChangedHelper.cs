using System.Collections.Generic;
using System.ComponentModel;

namespace Converter2010.Presenter
{
    public static class NotifyPropertyChangedHelper
    {
        /// <summary>
        /// Stores value in field and raises PropertyChanged when the value changed.
        /// </summary>
        public static void SetPropertyValue<T>(object sender, PropertyChangedEventHandler handler, ref T field, T value, string propertyName)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return;
            field = value;
            if (handler != null)
                handler(sender, new PropertyChangedEventArgs(propertyName));
        }
    }
}
