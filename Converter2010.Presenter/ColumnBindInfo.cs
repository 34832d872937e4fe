/*
 * Immutable link between an int column id and the FieldInfo bound to it, both set only in the
 * constructor.
 */
using Converter2010.Presenter.Interfaces;

namespace Converter2010.Presenter
{
    public class ColumnBindInfo
    {
        public int ColumnId { get; private set; }
        public FieldInfo FieldInfo { get; private set; }

        public ColumnBindInfo(int columnId, FieldInfo fieldInfo)
        {
            ColumnId = columnId;
            FieldInfo = fieldInfo;
        }
    }
}
