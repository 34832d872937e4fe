/*
 * Wraps an IRule as a node of a virtual tree and keeps the node's child list in step with the
 * rule's child RuleList. The constructor builds a child node for each child rule, recursively, and
 * then subscribes to the RuleList's ListChanged event. Adds, deletes, item changes and resets from
 * that event are mirrored into a TreeListRuleNodes list at matching indexes. TreeListRuleNodes
 * hands that list to the tree control as the node's children and routes cell reads and writes, by
 * column name, to GetDataByFieldName and SetDataByFieldName. The root rule, which has no parent,
 * shows empty cells and ignores edits.
 */
using System;
using Converter2010.Core;
using log4net;
using System.Reflection;
using Converter2010.Core.Excel;

namespace Converter2010
{
    public class TreeListRuleNode:EnhancedBindingList<TreeListRuleNode>.IChildsAsEnhancedBindingList
    {
        #region Loging
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion
        /// <summary>
        /// Root means the rule has no parent; both cell accessors test this first.
        /// </summary>
        private bool isRoot()
        {
            return _rule.Parent == null;
        }
        
        private RuleList _childRules;
        /// <summary>
        /// Kept index-aligned with _childRules: entry i wraps _childRules[i], and the index-based
        /// handlers below depend on that.
        /// </summary>
        private TreeListRuleNodes _treeListChilds=new TreeListRuleNodes();
        private IRule _rule;
        private RuleAccessor _ruleAccessor;

        public TreeListRuleNode(IRule rule, RuleAccessor ruleAccessor)
        {
            _rule = rule;
            _ruleAccessor = ruleAccessor;
            // Each child node's constructor runs this again for its own rule, so the whole subtree
            // is built here, and the recursion stops at rules that have no children.
            InitialSetChildRules(_rule);
        }
        #region ChildRules and TreeListChilds property settings
        
        private void InitialSetChildRules(IRule rule)
        {
            _childRules = rule.Childs;
            ResetTreeListChilds();
            AttachChildRulesChangedHandler();
        }

        private void ResetTreeListChilds()
        {
            // With events muted during the rebuild, bound controls get the single reset from
            // ResetBindings instead of one event for each Clear and Add.
            _treeListChilds.RaiseListChangedEvents = false;
            // The old nodes stop following their rules before they are dropped.
            foreach (TreeListRuleNode x in _treeListChilds)
            {
                x.DetachChildRulesChangedHandler();
            }
            _treeListChilds.Clear();
            foreach (IRule x in _childRules)
            {
                _treeListChilds.Add(new TreeListRuleNode(x, _ruleAccessor));
            }
            _treeListChilds.RaiseListChangedEvents = true;
            _treeListChilds.ResetBindings();
        }

        private void AttachChildRulesChangedHandler()
        {
            _childRules.ListChanged += new System.ComponentModel.ListChangedEventHandler(_childRules_ListChanged);
        }

        private void DetachChildRulesChangedHandler()
        {
            // A new delegate over the same target and method compares equal to the one that was
            // added, so this removes that subscription.
            _childRules.ListChanged -= new System.ComponentModel.ListChangedEventHandler(_childRules_ListChanged);
            foreach (TreeListRuleNode x in _treeListChilds)
            {
                x.DetachChildRulesChangedHandler();
            }
        }

        /// <summary>
        /// Event types that have no case, such as property-descriptor changes, are ignored.
        /// </summary>
        void _childRules_ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
        {
            switch (e.ListChangedType)
            {
                case System.ComponentModel.ListChangedType.ItemAdded:
                    OnChildAdded(e.NewIndex);
                    break;
                case System.ComponentModel.ListChangedType.ItemChanged:
                    OnChildChanged(e.NewIndex);
                    break;
                case System.ComponentModel.ListChangedType.ItemDeleted:
                    OnChildDeleted(e.NewIndex);
                    break;
                case System.ComponentModel.ListChangedType.ItemMoved:
                    OnChildMoved(e.OldIndex, e.NewIndex);
                    break;
                case System.ComponentModel.ListChangedType.Reset:
                    ResetTreeListChilds();
                    break;
                default:
                    break;
            }
        }

        private void OnChildMoved(int OldIndex, int NewIndex)
        {
            throw new ConverterException();
        }

        private void OnChildDeleted(int index)
        {
            _treeListChilds.RemoveAt(index);
        }

        private void OnChildChanged(int index)
        {
            // The node is kept and only a change notice is raised, because the node reads its
            // rule's values on each cell request.
            _treeListChilds.ResetItem(index);
        }

        private void OnChildAdded(int index)
        {
            // Reads the new rule from _childRules at the event index, so the rule must already be
            // in the list when ItemAdded is raised; the new node subscribes to its own children.
            _treeListChilds.Insert(index, new TreeListRuleNode(_childRules[index], _ruleAccessor));
        }

        public TreeListRuleNodes TreeListChilds
        {
            get
            {
                return _treeListChilds;
            }
        }
        #endregion        
        /// <summary>
        /// Returns the rule value for a tree column name; the root row and unknown names give an
        /// empty string.
        /// </summary>
        public object GetDataByFieldName(string fieldName)
        {
            if (isRoot())
            { 
                return ""; 
            }
            switch (fieldName)
            {
                case "colName":
                    return _rule.Name;
                case "colSourceModuleName":
                    return _rule.SourceModuleName;
                case "colSourceTypeName":
                    return _rule.SourceTypeName;
                case "colSourcePath":
                    return _rule.SourceFileName;
                case "colDestinationModuleName":
                    return _rule.DestinationModuleName;
                case "colDestinationDocumentName":
                    return _rule.DestinationDocumentName;
                case "colDestinationPath":
                    return _rule.DestinationPath;
                case "colFilter":
                    return _rule.GetFilterDisplayValue(_ruleAccessor);
                case "colGroupBy":
                    return _rule.GroupBy;
                case "colSum":
                    return _rule.Sum;
                case "colOrderBy":
                    return _rule.OrderBy;
                case "colOrderByDesc":
                    return _rule.OrderByDesc;
                case "colFileName":
                    return GetSourcePath();
                case "colSheetName":
                    return _rule.SourceSheetName;
                case "colRangeName":
                    return _rule.SourceRangeName;
                default:
                    return "";
            }   
        }

        /// <summary>
        /// For Excel sources, keeps SourcePath from the "[sheet]" marker onward and puts only the
        /// file name of SourceFileName in front of it. Example: SourcePath
        /// "C:\d\book.xls[Sheet1]A1", sheet "Sheet1" and SourceFileName "C:\d\book.xls" give p = 13
        /// and the result "book.xls[Sheet1]A1". If the marker is missing (p = -1) or sits at index
        /// 0, or if the source is of another kind, SourcePath is returned as is.
        /// </summary>
        private string GetSourcePath()
        {
            if (_rule.Source is ExcelFieldRuleDataSource || _rule.Source is ExcelRuleDataSource)
            {
                int p = _rule.SourcePath.IndexOf("[" + _rule.SourceSheetName + "]");
                if (p>0)
                {
                    return System.IO.Path.GetFileName(_rule.SourceFileName) + _rule.SourcePath.Substring(p);
                }                    
            }
            return _rule.SourcePath;
        }

        /// <summary>
        /// Writes an edited cell into the rule. Only the name, the filter and the four flag columns
        /// can be set, and any other column throws ConverterException. Edits on the root are
        /// dropped. The flags are unboxed with a cast, so a non-bool value throws
        /// InvalidCastException and null throws NullReferenceException.
        /// </summary>
        public void SetDataByFieldName(string fieldName, object data)
        {
            if (isRoot())
            {
                return;
            }
            switch (fieldName)
            {
                case "colName":
                    _rule.Name = data as string;
                    break;
                case "colFilter":
                    _rule.SetFilter(data as string);
                    break;
                case "colGroupBy":
                    _rule.GroupBy = (bool)data;
                    break;
                case "colSum":
                    _rule.Sum = (bool)data;
                    break;
                case "colOrderBy":
                    _rule.OrderBy = (bool)data;
                    break;
                case "colOrderByDesc":
                    _rule.OrderByDesc = (bool)data;
                    break;
                default:
                    throw new ConverterException();
            }
        }

        #region IChildsAsEnhancedBindingList Members

        /// <summary>
        /// Returns the same list instance as TreeListChilds, not a copy.
        /// </summary>
        public EnhancedBindingList<TreeListRuleNode> ChildsAsEnhanceBindingList
        {
            get { return TreeListChilds; }
        }

        #endregion

        public IRule Rule
        {
            get { return _rule; }
        }
    }
}
