// Stand-in for the DevExpress Spreadsheet document API (v14.1), which cannot be had here.
// Values are taken from NPOI cells (formulas give their cached result). Only the members that
// Converter2010.Core uses are provided, plus the obvious type tests.
using System;
using System.Globalization;

namespace DevExpress.Spreadsheet
{
    /// <summary>The value of one cell: empty, number (possibly date-formatted), text, boolean or error.</summary>
    public class CellValue
    {
        private enum Kind
        {
            Empty,
            Numeric,
            Text,
            Boolean,
            Error,
        }

        internal static readonly CellValue Empty = new CellValue(Kind.Empty, 0, null, false, false);

        private readonly Kind _kind;
        private readonly double _number;
        private readonly string _text;
        private readonly bool _isDate;
        private readonly bool _date1904;

        private CellValue(Kind kind, double number, string text, bool isDate, bool date1904)
        {
            _kind = kind;
            _number = number;
            _text = text;
            _isDate = isDate;
            _date1904 = date1904;
        }

        internal static CellValue FromNumber(double number, bool isDate, bool date1904)
        {
            return new CellValue(Kind.Numeric, number, null, isDate, date1904);
        }

        internal static CellValue FromText(string text)
        {
            return new CellValue(Kind.Text, 0, text, false, false);
        }

        internal static CellValue FromBoolean(bool value)
        {
            return new CellValue(Kind.Boolean, value ? 1 : 0, null, false, false);
        }

        internal static CellValue FromError(string text)
        {
            return new CellValue(Kind.Error, 0, text, false, false);
        }

        public bool IsEmpty { get { return _kind == Kind.Empty; } }

        /// <summary>True for numbers, date-formatted ones included.</summary>
        public bool IsNumeric { get { return _kind == Kind.Numeric; } }

        /// <summary>True for a number whose cell format is a date or time format.</summary>
        public bool IsDateTime { get { return _kind == Kind.Numeric && _isDate; } }

        public bool IsText { get { return _kind == Kind.Text; } }
        public bool IsBoolean { get { return _kind == Kind.Boolean; } }
        public bool IsError { get { return _kind == Kind.Error; } }

        /// <summary>The number (a date gives its serial number); 0 for anything that is not a number.</summary>
        public double NumericValue
        {
            get { return _kind == Kind.Numeric ? _number : 0; }
        }

        /// <summary>The text of a text value; null otherwise.</summary>
        public string TextValue
        {
            get { return _kind == Kind.Text ? _text : null; }
        }

        public bool BooleanValue
        {
            get { return _kind == Kind.Boolean && _number != 0; }
        }

        /// <summary>
        /// A number read as an Excel date serial (1900 or 1904 system, as the workbook says);
        /// DateTime.MinValue for a non-number. A serial below 1 is a time of day and gives that
        /// time on 1899-12-30, so DateTimeValue.ToOADate() is below 1 too.
        /// </summary>
        public DateTime DateTimeValue
        {
            get
            {
                if (_kind != Kind.Numeric)
                    return DateTime.MinValue;
                double oa = _number;
                if (oa >= 1)
                {
                    if (_date1904)
                        oa += 1462;
                    else if (oa < 61)
                        oa += 1; // Excel counts a 29 February 1900 that never was.
                }
                try
                {
                    return DateTime.FromOADate(oa);
                }
                catch (ArgumentException)
                {
                    return DateTime.MinValue;
                }
            }
        }

        /// <summary>
        /// Plain text of the value in the current culture: numbers with up to 15 significant digits
        /// ("5", "1.5" or "1,5", "1E+20"), dates as short date (time-only values as long time,
        /// date and time as the general date/time form), booleans as TRUE/FALSE, errors as their
        /// code (#DIV/0!), empty as "". Number formats of the cells are not applied.
        /// </summary>
        public override string ToString()
        {
            switch (_kind)
            {
                case Kind.Numeric:
                    if (_isDate)
                    {
                        DateTime date = DateTimeValue;
                        if (_number >= 0 && _number < 1)
                            return date.ToLongTimeString();
                        if (date.TimeOfDay == TimeSpan.Zero)
                            return date.ToShortDateString();
                        return date.ToString(CultureInfo.CurrentCulture);
                    }
                    return _number.ToString("G15", CultureInfo.CurrentCulture);
                case Kind.Boolean:
                    return _number != 0 ? "TRUE" : "FALSE";
                case Kind.Text:
                case Kind.Error:
                    return _text;
                default:
                    return "";
            }
        }
    }
}
