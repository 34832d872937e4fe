using Converter2010.Core;

namespace Converter2010.Presenter
{
    /// <summary>
    /// One rule of the scheme with the data it reads and what the check found (empty when
    /// nothing).
    /// </summary>
    public class DataValidationRow
    {
        public DataValidationRow(IRule rule, string name)
        {
            Rule = rule;
            Name = name;
        }

        public IRule Rule { get; private set; }
        public string Name { get; private set; }
        public string Source { get; set; }
        public string BoundTo { get; set; }
        public string Values { get; set; }
        public string Result { get; set; }
    }
}
