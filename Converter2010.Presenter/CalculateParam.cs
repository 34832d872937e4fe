/*
 * Immutable pair of an IRule and an int row handle, both set only in the constructor.
 */
using Converter2010.Core;

namespace Converter2010.Presenter
{
    public class CalculateParam
    {
        public IRule Rule { get; private set; }
        public int RowHandle { get; private set; }

        public CalculateParam(IRule rule, int rowHandle)
        {
            Rule = rule;
            RowHandle = rowHandle;
        }
    }
}
