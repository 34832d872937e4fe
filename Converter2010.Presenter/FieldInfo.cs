/*
 * Identifies a bound field by a table id and a field id, joined into a slash-separated FullId, and
 * carries a display name. Settings such as Name, Index or Visible are not stored here: each read
 * looks them up in ParamFields.Instance by FullId. ToString and Parse convert to and from the text
 * "FullId[FieldName]". Equality and hashing both go by FullId alone.
 */
using System;
using System.Linq;

namespace Converter2010.Presenter
{
    public class FieldInfo
    {
        public string Name { get { return ParamFields.Instance[FullId].Name; } }
        public bool ShowSummary { get { return ParamFields.Instance[FullId].ShowSummary; } }
        public string SummaryMask { get { return ParamFields.Instance[FullId].SummaryMask; } }
        public int Index { get { return ParamFields.Instance[FullId].Index; } }
        public int ParentId { get { return ParamFields.Instance[FullId].ParentId; } }
        public int ColorARGB { get { return ParamFields.Instance[FullId].ColorARGB; } }
        public bool Visible { get { return ParamFields.Instance[FullId].Visible; } }

        public ParamField Params { get { return ParamFields.Instance[FullId]; } }

        public string TableId { get; private set; }
        public string FieldId { get; private set; }

        private string _fieldName;
        public string FieldName
        {
            get { return _fieldName; }
            private set
            {
                _fieldName = value;
            }
        }


        /// <summary>
        /// Both ids are empty, so FullId is "". ToString spots this instance by reference, and
        /// Parse maps "[Empty]" back to this same object.
        /// </summary>
        public static readonly FieldInfo Empty = new FieldInfo("", "", "Нет привязки");


        public string FullId
        {
            get
            {
                // Empty parts are dropped before joining: ("Orders", "Sum") gives "Orders/Sum",
                // ("", "Sum") gives "Sum", and two empty ids give "".
                var separator = "/";
                string[] idParts = new string[] {
                    TableId,
                    FieldId
                };
                return string.Join(separator, idParts.Where(id => !string.IsNullOrEmpty(id)));
            }
        }


        public FieldInfo(string tableId, string fieldId, string fieldName)
        {
            TableId = tableId;
            FieldName = fieldName;
            FieldId = fieldId;
        }

        public FieldInfo(string fullId, string fieldName)
        {
            // Splits at the last slash so nested table ids stay whole: "a/b/Sum" gives TableId
            // "a/b" and FieldId "Sum". With no slash, LastIndexOf returns -1, so TableId is "" and
            // FieldId is the whole string.
            var lastIndex = fullId.LastIndexOf('/');
            TableId = lastIndex < 0 ? "" : fullId.Substring(0, lastIndex);
            FieldName = fieldName;
            FieldId = fullId.Substring(lastIndex + 1);
        }


        public override string ToString()
        {
            return (this == Empty) ? "[Empty]" : FullId + "[" + FieldName + "]";
        }

        public static FieldInfo Parse(string parsedString)
        {
            if (parsedString == "[Empty]")
                return Empty;

            // "Orders/Sum[Total]" splits into "Orders/Sum", "Total" and a trailing "", hence the
            // check for at least three parts.
            var strings = parsedString.Split(new[] { '[', ']' });
            if (strings.Length < 3)
                throw new ArgumentException("Ivalid string format: " + parsedString);
            var keys = strings[0].Split(new[] { '/' });
            //не самое элегатное решение, однако вполне безопасное
            var tableId = string.Join("/", keys.Take(keys.Length - 1));
            var fieldId = keys.Last();
            var fieldName = strings[1].TrimEnd();
            return new FieldInfo(tableId, fieldId, fieldName);
        }

        public override int GetHashCode()
        {
            return FullId.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Objects that are not FieldInfo fall back to reference equality. Otherwise equal
            // FullIds mean equal, whatever the FieldName, which keeps this consistent with
            // GetHashCode.
            if (!(obj is FieldInfo))
                return base.Equals(obj);
            var other = (FieldInfo) obj;
            return other.FullId == FullId;
        }
    }
}
