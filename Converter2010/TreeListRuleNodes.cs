/*
 * Acts as the node list that a DevExpress TreeList reads in virtual mode. For each node the
 * control asks about, these handlers return that node's TreeListRuleNodes children, or pass a cell
 * read or write, keyed by the column's Name, to that TreeListRuleNode. Nodes are cast with as, so
 * a node of any other type makes a handler throw NullReferenceException.
 */
using Converter2010.Core;
using DevExpress.XtraTreeList;
using log4net;
using System.Reflection;

namespace Converter2010
{
    public class TreeListRuleNodes : EnhancedBindingList<TreeListRuleNode>, TreeList.IVirtualTreeListData
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #region IVirtualTreeListData that is used in TreeList

        public void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info)
        {
            TreeListRuleNode ruleTreeListNode = info.Node as TreeListRuleNode;
            info.Children = ruleTreeListNode.TreeListChilds;
        }

        public void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info)
        {
            TreeListRuleNode ruleTreeListNode = info.Node as TreeListRuleNode;
            info.CellData = ruleTreeListNode.GetDataByFieldName(info.Column.Name);
        }

        public void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info)
        {
            TreeListRuleNode ruleTreeListNode = info.Node as TreeListRuleNode;
            ruleTreeListNode.SetDataByFieldName(info.Column.Name, info.NewCellData);
        }
        #endregion
    }
}
