// Stand-in for GenericParsing.GenericParserAdapter of the GenericParsing library (outside code that
// is not served here), written from what the data-binding presenter calls: it reads delimited text
// (a paste from Excel) from a TextReader into a DataTable of string columns.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;

namespace GenericParsing
{
    /// <summary>
    /// Reads delimited text into a DataTable. Every line of the text is a row, including the piece
    /// after the last line break (empty when the text ends with one), which SkipEndingDataRows can
    /// drop. A field may be quoted with TextQualifier; inside quotes a doubled qualifier is the
    /// qualifier itself, and delimiters and line breaks are plain text. Rows shorter than the widest
    /// row leave their last cells empty.
    /// </summary>
    public class GenericParserAdapter : IDisposable
    {
        private TextReader _reader;

        public GenericParserAdapter(TextReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            _reader = reader;
            ColumnDelimiter = ',';
            TextQualifier = '"';
        }

        /// <summary>When set, the first row names the columns instead of being data.</summary>
        public bool FirstRowHasHeader { get; set; }

        public char ColumnDelimiter { get; set; }

        public char? TextQualifier { get; set; }

        /// <summary>How many rows at the end of the text are left out.</summary>
        public int SkipEndingDataRows { get; set; }

        public DataTable GetDataTable()
        {
            if (_reader == null)
                throw new ObjectDisposedException(GetType().Name);

            var rows = ReadRows(_reader.ReadToEnd());
            string[] header = FirstRowHasHeader && rows.Count > 0 ? rows[0] : null;
            if (header != null)
                rows.RemoveAt(0);
            rows.RemoveRange(Math.Max(0, rows.Count - SkipEndingDataRows), Math.Min(rows.Count, Math.Max(0, SkipEndingDataRows)));

            var table = new DataTable();
            int width = Math.Max(header != null ? header.Length : 0, rows.Count > 0 ? rows.Max(r => r.Length) : 0);
            for (int i = 0; i < width; i++)
            {
                string name = header != null && i < header.Length && header[i] != "" ? header[i] : "Column" + (i + 1);
                while (table.Columns.Contains(name))
                    name += "_";
                table.Columns.Add(name, typeof(string));
            }
            foreach (var row in rows)
                table.Rows.Add(row.Cast<object>().ToArray());
            return table;
        }

        private List<string[]> ReadRows(string text)
        {
            var rows = new List<string[]>();
            var fields = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;

            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c != TextQualifier)
                        field.Append(c);
                    else if (i + 1 < text.Length && text[i + 1] == TextQualifier)
                        field.Append(text[++i]);
                    else
                        quoted = false;
                }
                else if (c == TextQualifier && field.Length == 0)
                    quoted = true;
                else if (c == ColumnDelimiter)
                {
                    fields.Add(field.ToString());
                    field.Clear();
                }
                else if (c == '\r' || c == '\n')
                {
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                        i++;
                    fields.Add(field.ToString());
                    field.Clear();
                    rows.Add(fields.ToArray());
                    fields.Clear();
                }
                else
                    field.Append(c);
            }
            fields.Add(field.ToString());
            rows.Add(fields.ToArray());
            return rows;
        }

        public void Dispose()
        {
            if (_reader != null)
                _reader.Dispose();
            _reader = null;
        }
    }
}
