/*
 * A bindable list of script category names with no added behavior.
 */
using System.ComponentModel;

namespace Converter2010.Core
{
    public class ScriptCategoryList : BindingList<string>
    {
        public ScriptCategoryList()
            : base()
        {

        }
    }
}
