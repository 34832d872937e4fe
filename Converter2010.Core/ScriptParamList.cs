/*
 * A bindable list of ScriptParam objects with no added behavior.
 */
using System.ComponentModel;

namespace Converter2010.Core
{
    public class ScriptParamList : BindingList<ScriptParam>
    {
        public ScriptParamList()
            : base()
        {

        }
    }
}
