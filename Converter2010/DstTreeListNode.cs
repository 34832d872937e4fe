/*
 * A TreeList node that carries the IElement it displays; DstTreeList creates its nodes as this
 * type and sets Element after appending them.
 */
using Converter2010.Core;
using DevExpress.XtraTreeList.Nodes;

namespace Converter2010
{
    public class DstTreeListNode : TreeListNode
    {
        private IElement _element;

        public DstTreeListNode(int id, TreeListNodes owner)
            : base(id, owner)
        {
        }

        public IElement Element
        {
            get { return _element; }
            set { _element = value; }
        }
    }
}
