using Converter2010.Core;

namespace Converter2010.Presenter
{
    /// <summary>
    /// A rule that a range change would remove, with the reason. ID and ParentID put the rules
    /// that depend on a removed rule under it in the view's tree.
    /// </summary>
    internal class RemovingRule
    {
        public RemovingRule(int id, int parentId, IRule rule, DependencyReason reason)
        {
            ID = id;
            ParentID = parentId;
            Rule = rule;
            Reason = reason;
        }

        public int ID { get; private set; }
        public int ParentID { get; private set; }
        public IRule Rule { get; private set; }
        public DependencyReason Reason { get; private set; }

        public string Name
        {
            get { return Rule.Name; }
        }

        public string Type
        {
            get { return Rule.Source is ScriptRuleDataSource ? "Скрипт" : Rule.SourceTypeName; }
        }

        public string Address
        {
            get
            {
                // The source may be unreadable (a workbook that went missing is a reason to
                // re-point a rule), and then it has no address to show.
                try
                {
                    return Rule.SourcePath;
                }
                catch
                {
                    return "";
                }
            }
        }

        public string BoundTo
        {
            get { return Rule.DestinationPath; }
        }

        public string RemovingReasonString
        {
            get
            {
                switch (Reason)
                {
                    case DependencyReason.Unmapped: return "Нет колонки в новом диапазоне";
                    case DependencyReason.Script: return "Скрипт читает удаляемое правило";
                    case DependencyReason.FieldFilter: return "Фильтр по удаляемому правилу";
                    default: return "";
                }
            }
        }
    }
}
