/*
 * Makes the tree list create LogTreeListNode instances instead of plain nodes, so each node can
 * carry a LogMessageType that is set and read through TypeOfMessage.
 */
using Converter2010.Core;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;

namespace Converter2010
{
    public class LogTreeList : TreeList
    {
        public LogTreeList()
        {
            // Subscribing in the constructor means every node the list creates, including the
            // first, is a LogTreeListNode.
            CreateCustomNode += logTreeList_CreateCustomNode;
        }

        private void logTreeList_CreateCustomNode(object sender, CreateCustomNodeEventArgs e)
        {
            e.Node = new LogTreeListNode(e.NodeID, e.Owner);
        }
    }

    public class LogTreeListNode : TreeListNode
    {
        private LogMessageType _typeOfMessage;

        public LogTreeListNode(int id, TreeListNodes owner) : base(id, owner)
        {
            // Each new node starts as SimpleMessage until a type is assigned.
            _typeOfMessage = LogMessageType.SimpleMessage;
        }

        public LogMessageType TypeOfMessage
        {
            get { return _typeOfMessage; }
            set { _typeOfMessage = value; }
        }
    }
}
