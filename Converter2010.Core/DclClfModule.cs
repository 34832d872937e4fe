/*
 * Reads single field values from classifiers of an external module started by ProgID through
 * DstModuleInvoker. GetRusFirm takes the classifier id from a module property and defers to
 * GetClassificatorValue, which starts the module on demand, calls GetClfInfo and picks the field
 * from the returned name/value grid. The last successful query's grid is kept in one LastResult,
 * so repeating that query for any field skips the module.
 */
using System;
using System.Reflection;

namespace Converter2010.Core
{
	public class DclClfModule : DstModuleInvoker
	{
        /// <summary>
        /// The second argument names the module property holding the ready code that RunInstance
        /// waits for.
        /// </summary>
        public DclClfModule()
            : base("Declarant.clsPRILEDOR_Dcl", "gcDclOk")
		{}

        public string GetRusFirm(string KeyName, string KeyValue, int CompareMode, string ResultField)
        {
            var clfID = (string)GetPropetryValue("gcDclClfRussianFirms");
	        return GetClassificatorValue(clfID, KeyName, KeyValue, CompareMode, ResultField);
        }

        // Для счетчика обращений  - информация с предыдущего обращения (для ускорения)
        private class LastResult
        {
            private string clfID;
            private string KeyName;
            private string KeyValue;
            private int CompareMode;

            /// <summary>
            /// Row 0 holds field names and row 1 the values, in matching columns.
            /// </summary>
            public object[,] lastResult;

            public LastResult()
            {
                clfID = "";
                KeyName = "";
                KeyValue = "";
                // -1 and empty strings make the first Compare fail unless a call passes exactly
                // those values.
                CompareMode = -1;
            }

            public void Set(string clfID, string KeyName, string KeyValue, int CompareMode, object[,] lastResult)
            {
                this.clfID = clfID;
                this.KeyName = KeyName;
                this.KeyValue = KeyValue;
                this.CompareMode = CompareMode;
                this.lastResult = lastResult;
            }

            public bool Compare(string clfID, string KeyName, string KeyValue, int CompareMode)
            {
                // ResultField is not part of the key, so one cached grid answers every field of
                // the same query.
                return this.clfID.Equals(clfID) && this.KeyName.Equals(KeyName) && this.KeyValue.Equals(KeyValue) && this.CompareMode == CompareMode;
            }
        }

        private LastResult _lastResult = new LastResult();

	    public string GetClassificatorValue(string clfID, string KeyName, string KeyValue, int CompareMode, string ResultField)
	    {
            if (_lastResult.Compare(clfID, KeyName, KeyValue, CompareMode))
                return GetFieldValue(_lastResult.lastResult, ResultField);

	        // A failed start gives "" without touching the cache.
	        if (!IsReady() && !RunInstance()) return "";

            var args = new Object[] { clfID, new object[] { KeyName }, new object[] { KeyValue }, new object[] { CompareMode }, null };
            var modifier = new ParameterModifier(5);
            // Marks the fifth argument as by-reference so the call writes the result grid back
            // into args[4].
            modifier[4] = true;

	        var modifiers = new ParameterModifier[] { modifier };

            var errorcode = (int)InvokeMember("GetClfInfo", args, modifiers);
	        // Any other code returns "" and leaves the previous cache entry in place.
	        if (errorcode == (int) GetPropetryValue("gcDclOk"))
	        {
                object[,] result = (object[,])args[4];

                // Запоминаем в кеш
                _lastResult.Set(clfID, KeyName, KeyValue, CompareMode, result);

                return GetFieldValue(result, ResultField);
            }
            return "";
	    }

        private string GetFieldValue(Object[,] result, string ResultField)
        {
            // Example: row 0 {"A","B"} and row 1 {"1","2"} with ResultField "B" give "2"; no match
            // gives "" and a non-string value gives null.
            int idxMin = result.GetLowerBound(1);
            int idxMax = result.GetUpperBound(1);
            for (var j = idxMin; j <= idxMax; j++)
            {
                if (((string) result[0, j]).Equals(ResultField))
                {
                    return result[1, j] as String;
                }
            }
            return "";
        }


        public int CmpLike
        {
            get
            {
                if (!IsReady()) RunInstance();
                // Starts the module first if needed; the property arrives as Int16 and is widened
                // to int.
                return (Int16)GetPropetryValue("gcDclStrCompMid");
            }
        }

        public int CmpEqual
        {
            get
            {
                if (!IsReady()) RunInstance();
                return (Int16)GetPropetryValue("gcDclStrCompEqual");
            }
        }

    }

}
