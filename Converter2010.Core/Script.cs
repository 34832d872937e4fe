/*
 * Runs a named script whose input and output parameters are kept in lists, by one of three routes
 * chosen by Type. "recordNumber" asks the rule accessor for a record number. "range" wraps a C#
 * formula in a template, compiles it once per formula text into the context's cache, and runs it
 * on the current cell of a rule. Any other type runs the code as JavaScript in a Jint engine; Guid
 * parameters are filled with the values of other rules, and the static guidsStack lets nested runs
 * detect a cycle. Every route writes its result to outputparams[0].
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using log4net;
using Microsoft.CSharp;
using System.Linq;


namespace Converter2010.Core
{
    public class Script
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Read once when the type initialises, so later log4net configuration changes do not alter
        /// whether Run logs the exception.
        /// </summary>
        private static readonly bool logIsDebugEnabled = log.IsDebugEnabled;

        /// <summary>
        /// Braces are doubled because string.Format fills {0} with the formula body, which must
        /// assign result; the namespace, class and method names must match what Run looks up by
        /// reflection.
        /// </summary>
        private const string CSharpTemplate =
            "\r\n" +
            "using System.Linq;\r\n" +
            "\r\n" +
            "namespace Converter2010.CSharpScripts\r\n" +
            "{{\r\n" +
            "    public class Script\r\n" +
            "    {{\r\n" +
            "        public string Run(DevExpress.Spreadsheet.Cell cell)\r\n" +
            "        {{\r\n" +
            "            string result = \"\";\r\n" +
            "            {0}\r\n" +
            "            return result;\r\n" +
            "        }}\r\n" +
            "    }}\r\n" +
            "}}\r\n";

        private string name;
        private string description;
        private string category;
        private string code;
        private string type;
        private IList<ScriptParam> inputparams;
        private IList<ScriptParam> outputparams;

        /// <summary>
        /// Shared by every Script in the process: each key is a rule Guid whose value is being
        /// resolved, and each value holds its insertion position plus a "description: full name"
        /// label used to print the cycle.
        /// </summary>
        public static Dictionary<Guid, KeyValuePair<int, string>> guidsStack = new Dictionary<Guid, KeyValuePair<int, string>>();

        /// <summary>
        /// One resolved input as the error log shows it.
        /// </summary>
        private class ParamValue
        {
            public string Name { get; set; }
            public object Value { get; set; }
            public string Description { get; set; }
        }

        public Script(string name, string description, string category, string code, string type)
        {
            this.name = name;
            this.description = description;
            this.category = category;
            this.code = code;
            this.type = type;
            this.inputparams = new List<ScriptParam>();
            this.outputparams = new List<ScriptParam>();
        }

        /// <summary>
        /// Builds fresh lists, so adding parameters to the copy leaves the source untouched; output
        /// parameters start with no value.
        /// </summary>
        public Script(Script script)
        {
            name = script.Name;
            description = script.Description;
            category = script.Category;
            code = script.Code;
            type = script.Type;
            inputparams = new List<ScriptParam>();
            outputparams = new List<ScriptParam>();
            foreach (ScriptParam param in script.InputParams)
            {
                AddInputParam(param.Name, param.GetValue(), null, param.Description, param.Type);
            }
            foreach (ScriptParam param in script.OutputParams)
            {
                AddOutputParam(param.Name, param.Description, param.Type);
            }
        }

        public string Name
        {
            get { return name; }
        }

        public string Description
        {
            get { return description; }
        }

        public string Category
        {
            get { return category; }
        }

        public string Code
        {
            get { return code; }
        }

        public string Type
        {
            get { return type; }
        }

        /// <summary>
        /// Order matters: Run reads the rule Guid from input 0 and the formula from input 1 for the
        /// "range" type.
        /// </summary>
        public void AddInputParam(string name, object value, string displayingvalue, string description, string type)
        {
            inputparams.Add(new ScriptParam(name, value, description, type));
        }

        public void AddOutputParam(string name, string description, string type)
        {
            outputparams.Add(new ScriptParam(name, null, description, type));
        }

        public IList<ScriptParam> InputParams
        {
            get { return inputparams; }
        }

        public IList<ScriptParam> OutputParams
        {
            get { return outputparams; }
        }

        /// <summary>
        /// Framework assemblies are named plainly; log4net and DevExpress are taken from the entry
        /// assembly's folder when the type initialises.
        /// </summary>
        static readonly string[] CSharpReferences = new[]{
            "System.dll",
            "System.Core.dll",
            "System.Data.dll",
            "System.Xml.dll",
            "System.Xml.Linq.dll",
            Path.Combine(ApplicationPath,"log4net.dll"),
            Path.Combine(ApplicationPath,"DevExpress.Data.v14.1.dll"),
            Path.Combine(ApplicationPath,"DevExpress.Spreadsheet.v14.1.Core.dll"),
            Path.Combine(ApplicationPath,"DevExpress.Docs.v14.1.dll"),
            Path.Combine(ApplicationPath,"DevExpress.Office.v14.1.Core.dll"),
        };

        static string ApplicationPath
        {
            get
            {
                return Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            }
        }

        //-----------------------------------------------------------------------
        public void Run(ScriptExecutionContext sce)
        {
            if (Type == "recordNumber")
            {
                outputparams[0].Value = sce.RuleValuesAccessor.GetRecordNumber(this);
            }
            else if (Type == "range")
            {
                // The formula is normalised for tabs before lookup, so identical text always maps
                // to the same cache key.
                Guid ruleGuid = (Guid)inputparams[0].Value;
                string formula = GetStringWithTab((string)inputparams[1].Value);
                object compRes;
                // On a miss the formula is compiled; TryAdd does not replace an entry that is
                // already there, and this call then uses its own assembly anyway.
                sce.CompiledCache.TryGetValue(formula, out compRes);
                if (compRes == null)
                {                    
                    CodeDomProvider provider = new CSharpCodeProvider(
                        new Dictionary<string, string> { 
                            { "CompilerVersion", "v4.0" } 
                        });
                    // создаём параметры, указываем компилятору, что мы хотим получить сборку в памяти
                    CompilerParameters parms = new CompilerParameters(CSharpReferences);
                    parms.GenerateExecutable = false;
                    parms.GenerateInMemory = true;
                    CompilerResults results = provider.CompileAssemblyFromSource(parms, string.Format(CSharpTemplate, formula));
                    // Only errors, not warnings, go into the message, joined with "; ".
                    if (results.Errors.HasErrors)
                    {
                        throw new ConverterException("Ошибка компиляции формулы: " + string.Join("; ",
                            results.Errors.Cast<CompilerError>().Where(error => !error.IsWarning).Select(error => error.ErrorText)));
                    }
                    sce.CompiledCache.TryAdd(formula, results.CompiledAssembly);
                    compRes = results.CompiledAssembly;
                }
                // A new instance is created on every call; the assembly itself comes from the
                // cache.
                object compiled = ((Assembly)compRes).CreateInstance("Converter2010.CSharpScripts.Script");     
                MethodInfo m = compiled.GetType().GetMethod("Run");
                // The cell of the rule named by input 0 is passed to the generated Run, whose
                // string result becomes the output.
                outputparams[0].Value = (string)m.Invoke(compiled, new object[] { sce.RuleValuesAccessor.GetCurrentCell(ruleGuid) });
            }
            else
            {
                RunGenericScript(sce);
            }
        }
      
        void RunGenericScript(ScriptExecutionContext sce)
        {
            List<ParamValue> paramValues = new List<ParamValue>();
            try
            {

                // The culture's number format supplies the decimal separator that
                // CastValueToScriptParamType uses to normalise numbers.
                var nfInfo = (System.Globalization.NumberFormatInfo)System.Globalization.CultureInfo.CurrentCulture.NumberFormat.Clone();
                Jint.JintEngine context = new Jint.JintEngine();
                string RuleFQName;
                string StrParamValue;
                foreach (ScriptParam scrpar in inputparams)
                {
                    RuleFQName = "";
                    StrParamValue = "";

                    // A null value leaves both strings empty, which converts to 0 for "number" and
                    // "" for "string".
                    if (scrpar.Value != null)
                    {
                        // A Guid value refers to another rule whose value must be computed first,
                        // possibly by running further scripts.
                        if (scrpar.Value.GetType() == typeof(Guid))
                        {
                            // The Guid is already being resolved higher up, so this is a cycle.
                            // Entries are ordered by insertion position to print the chain, e.g. "
                            // -> A -> B -> A" becomes "A -> B -> A" after Substring(4) drops the
                            // first arrow.
                            if (guidsStack.ContainsKey((Guid)scrpar.Value))
                            {
                                var allguids = "";
                                foreach (var guidInStack in guidsStack.Values.OrderBy(n => n.Key))
                                {
                                    allguids += " -> " + guidInStack.Value;
                                }

                                allguids += " -> " + scrpar.Description + ": " + sce.RuleValuesAccessor.GetRuleFQName((Guid)scrpar.Value);

                                // Cleared before throwing so that no entries are left behind for
                                // the next run.
                                guidsStack.Clear();

                                throw new Exception("Перенос данных прерван. Обнаружен цикл в цепочке условий: " + allguids.Substring(4));
                            }
                            else
                            {
                                // The position is the current count, so the order of nesting is
                                // kept for the cycle message.
                                guidsStack.Add((Guid)scrpar.Value, new KeyValuePair<int, string>(guidsStack.Count, scrpar.Description + ": " + sce.RuleValuesAccessor.GetRuleFQName((Guid)scrpar.Value)));
                            }

                            try
                            {
                                // GetRuleValue may run other scripts, and that is how a cycle gets
                                // back to the check above.
                                StrParamValue = sce.RuleValuesAccessor.GetRuleValue((Guid)scrpar.Value);
                                RuleFQName = sce.RuleValuesAccessor.GetRuleFQName((Guid)scrpar.Value);
                            }
                            finally
                            {
                                // Removed even when resolution throws, so the stack holds only
                                // Guids still in progress.
                                if (guidsStack.ContainsKey((Guid)scrpar.Value))
                                    guidsStack.Remove((Guid)scrpar.Value);
                            }
                        }
                        else
                            StrParamValue = GetStringWithTab(scrpar.Value.ToString());
                    }


                    ParamValue pv = new ParamValue
                    {
                        Name = scrpar.Name + "=>" + RuleFQName,
                        Value = StrParamValue,
                        Description = scrpar.Description
                    };

                    // Added before conversion, so that a value that fails to convert is still
                    // logged in its raw text form.
                    paramValues.Add(pv);

                    // The typed value replaces the text in the log record and becomes a script
                    // variable named after the parameter.
                    object Obj_Param_Value = CastValueToScriptParamType(scrpar, StrParamValue, nfInfo);
                    pv.Value = Obj_Param_Value;
                    SetTypedParameter(context, scrpar.Name, Obj_Param_Value);

                }
                guidsStack.Clear();
                context.SetParameter("XmlDocFactory", ScriptStaticObjects.XmlDocFactory);
                context.SetParameter("DclClf", ScriptStaticObjects.DclClf);
                context.SetParameter("TypeOfData", ScriptStaticObjects.TypeOfData);
                context.SetParameter("VedInfo", ScriptStaticObjects.Ved_Info);
                context.SetParameter("logger", ScriptStaticObjects.Logger);

                context.DisableSecurity();
                // The code runs first; the output is then read back by evaluating the output
                // parameter's name, so the script must define a variable with that name.
                context.Run(this.code);

                outputparams[0].Value = context.Run(string.Format("return {0};", outputparams[0].Name));
            }
            catch (Exception ex)
            {
                // Logs the script, the error and every parameter resolved so far, then rethrows
                // the original exception.
                logger.AddMessage(String.Format("Ошибка выполнения {0} {1} {2}", Category, Name, Description));
                logger.AddMessage(ex.Message);
                logger.AddMessage("Параметры:");
                foreach (var param in paramValues)
                {
                    logger.AddMessage(String.Format("{0}({1}):{2}", param.Description, param.Name, param.Value != null ? param.Value.ToString() : "<null>"));
                }
                if (logIsDebugEnabled)
                {
                    log.Error("Script.Run", ex);
                }
                throw;
            }
        }

        /// <summary>
        /// A Guid placeholder protects escaped sequences during the swap: "a\tb" becomes a, a tab
        /// and b, while "a\\tb" becomes the literal text "a\tb".
        /// </summary>
        string GetStringWithTab(string str)
        {
            Guid tempGuid = Guid.NewGuid();
            str = str.Replace(@"\\t", tempGuid.ToString());
            str = str.Replace(@"\t", "\t");
            str = str.Replace(tempGuid.ToString(), @"\t");
            return str;
        }

        /// <summary>
        /// The casts choose the matching SetParameter overload for each runtime type; any other
        /// type goes through the object overload.
        /// </summary>
        void SetTypedParameter(Jint.JintEngine context, string paramName, object Obj_Param_Value)
        {
            if (Obj_Param_Value is String)
            {
                context.SetParameter(paramName, (String)Obj_Param_Value);
            }
            else if (Obj_Param_Value is Int32)
            {
                context.SetParameter(paramName, (Int32)Obj_Param_Value);
            }
            else if (Obj_Param_Value is DateTime)
            {
                context.SetParameter(paramName, (DateTime)Obj_Param_Value);
            }
            else if (Obj_Param_Value is Boolean)
            {
                context.SetParameter(paramName, (Boolean)Obj_Param_Value);
            }
            else if (Obj_Param_Value is Double)
            {
                context.SetParameter(paramName, (Double)Obj_Param_Value);
            }
            else
            {
                context.SetParameter(paramName, Obj_Param_Value);
            }
        }

        /// <summary>
        /// For "number", empty text gives int 0, and text with a dot or comma becomes a double. If
        /// the text lacks the culture's decimal separator, commas and dots are swapped: under a
        /// comma culture "3.5" becomes "3,5", which parses as 3.5. Anything else parses as int.
        /// Convert.ChangeType uses the current culture, which matches nfInfo, and text that does
        /// not parse throws into RunGenericScript's catch.
        /// </summary>
        object CastValueToScriptParamType(ScriptParam scrpar, string StrParamValue, System.Globalization.NumberFormatInfo nfInfo)
        {

            object Result = null;

            if (scrpar.Type == "number")
            {
                if (String.IsNullOrEmpty(StrParamValue))
                {
                    Result = 0;
                }
                else
                {

                    if (GetNumberType(StrParamValue) == typeof(System.Double))
                    {
                        if (StrParamValue.IndexOf(nfInfo.NumberDecimalSeparator) == -1)
                        {
                            if (nfInfo.NumberDecimalSeparator == ".")
                                StrParamValue = StrParamValue.Replace(",", ".");
                            else StrParamValue = StrParamValue.Replace(".", ",");
                        }
                        Result = Convert.ChangeType(StrParamValue, typeof(double));
                    }
                    else
                    {
                        Result = Convert.ChangeType(StrParamValue, typeof(int));
                    }
                }


            }
            else if ((scrpar.Type == "string"))
            {

                // A null or empty value becomes "".
                Result = String.IsNullOrEmpty(StrParamValue) ? "" : StrParamValue.ToString();
            }
            else
            {
                // Other types receive the raw text.
                Result = StrParamValue;
            }

            return Result;
        }

        /// <summary>
        /// Any dot or comma means a double: "12" gives Int32, while "12,0" and "1.5" give Double.
        /// </summary>
        System.Type GetNumberType(string str)
        {
            if (str.IndexOf(".") != -1 || str.IndexOf(",") != -1)
                return typeof(Double);
            else
                return typeof(Int32);
        }
    }
}
