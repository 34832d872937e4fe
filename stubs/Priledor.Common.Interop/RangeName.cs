// Stand-in for priledor.common.Interop.Excel.RangeName from the maker's interop library (outside
// code that cannot be had here): conversions between Excel cell names (A1 and R1C1 styles),
// column letters and column numbers. Column and row numbers are 1-based, as in Excel.
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace priledor.common.Interop
{
    namespace Excel
    {
        public static class RangeName
        {
            // A cell in R1C1 style: letters, row number, letters, column number ("R3C2").
            private static readonly Regex R1C1Cell = new Regex(@"^\s*[A-Za-z]+(\d+)[A-Za-z]+(\d+)\s*$");

            /// <summary>
            /// "R3C2" gives "B3"; a range "R1C1:R3C2" gives "A1:B3". A part that is not in R1C1
            /// style is returned unchanged.
            /// </summary>
            public static string R1C1ToA1(string r1c1)
            {
                if (r1c1 == null)
                {
                    return null;
                }
                var parts = r1c1.Split(':');
                for (int i = 0; i < parts.Length; i++)
                {
                    var m = R1C1Cell.Match(parts[i]);
                    if (m.Success)
                    {
                        int row = int.Parse(m.Groups[1].Value);
                        int col = int.Parse(m.Groups[2].Value);
                        parts[i] = GetColumnName(col) + row;
                    }
                }
                return string.Join(":", parts);
            }

            /// <summary>
            /// Column number of the leading letters: "A" gives 1, "AA" 27; "E5" and "$E$5" give 5.
            /// No letters give 0.
            /// </summary>
            public static int GetColumnNumber(string columnName)
            {
                int number = 0;
                if (columnName == null)
                {
                    return number;
                }
                foreach (char ch in columnName.TrimStart('$', ' '))
                {
                    char c = char.ToUpperInvariant(ch);
                    if (c < 'A' || c > 'Z')
                    {
                        break;
                    }
                    number = number * 26 + (c - 'A' + 1);
                }
                return number;
            }

            /// <summary>
            /// Column letters of a 1-based column number: 1 gives "A", 27 gives "AA".
            /// </summary>
            public static string GetColumnName(int columnNumber)
            {
                if (columnNumber < 1)
                {
                    throw new ArgumentOutOfRangeException("columnNumber", columnNumber, "Column numbers start at 1.");
                }
                var sb = new StringBuilder();
                while (columnNumber > 0)
                {
                    int rest = (columnNumber - 1) % 26;
                    sb.Insert(0, (char)('A' + rest));
                    columnNumber = (columnNumber - 1) / 26;
                }
                return sb.ToString();
            }

            /// <summary>
            /// Column letters of an A1 cell name: "B12" gives "B".
            /// </summary>
            public static string GetColumnNameFromA1(string a1)
            {
                int number = GetColumnNumber(a1);
                return number > 0 ? GetColumnName(number) : string.Empty;
            }

            /// <summary>
            /// Row number of an A1 cell name: "B12" gives 12; no row gives 0.
            /// </summary>
            public static int GetRowNumberFromA1(string a1)
            {
                var m = Regex.Match(a1 ?? string.Empty, @"(\d+)\s*$");
                return m.Success ? int.Parse(m.Groups[1].Value) : 0;
            }
        }
    }
}
