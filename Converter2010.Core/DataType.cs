using System;
using System.Globalization;

namespace Converter2010.Core
{
    /// <summary>
    /// Stateful; the typed values come from the most recent GetTypeOfData call only, and values
    /// from older calls may remain.
    /// </summary>
    public class DataType
    {
        int _ivalue;
        double _dvalue;
        DateTime _dtvalue;
        string _svalue;

        public string GetTypeOfData(string str)
        {
            if (String.IsNullOrEmpty(str)) return "string";
            // Integers are checked first, so "12" is int, not float.
            if (int.TryParse(str, out _ivalue)) return "int";
            var decimalSeparator = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
            // Both ',' and '.' are made into the current culture separator, so "1,5" and "1.5"
            // both parse as 1.5.
            switch (decimalSeparator)
            {
                case ".":
                    str = str.Replace(",", ".");
                    break;
                case ",":
                    str = str.Replace(".", ",");
                    break;
            }
            if (Double.TryParse(str, out _dvalue))
            {
                // Rounds to 4 decimals using the current culture, e.g. 1.23456 becomes 1.2346.
                _dvalue = Convert.ToDouble(_dvalue.ToString("N4"));
                return "float";
            }
            if (DateTime.TryParse(str, out _dtvalue))
            {
                // Dates are reported as "float" with their OLE Automation day number in
                // DoubleDate.
                _dvalue = _dtvalue.ToOADate();
                return "float";
            }
            _svalue = str;
            return "string";
        }

        /// <summary>
        ///  возвращает int значениие определнного с помощью GetTypeOfData типа данных
        /// </summary>
        public int IntDate
        {
            get { return _ivalue; }
        }

        /// <summary>
        /// возвращает Double значениие определнного с помощью GetTypeOfData типа данных
        /// </summary>
        public double DoubleDate
        {
            get { return _dvalue; }
        }

        /// <summary>
        /// возвращает DateTime значениие определнного с помощью GetTypeOfData типа данных
        /// </summary>
        public DateTime DateTimeDate
        {
            get { return _dtvalue; }
        }

        /// <summary>
        /// возвращает string значениие определнного с помощью GetTypeOfData типа данных
        /// </summary>
        public string StringDate
        {
            get { return _svalue; }
        }
    }
}
