/*
 * Maps script names to descriptions, filled per category by ScriptManager.
 */
using System.Collections.Generic;

namespace Converter2010.Core
{
    public class ScriptFuncList : Dictionary<string, string>
    {
        public ScriptFuncList()
            : base()
        {

        }
    }
}
