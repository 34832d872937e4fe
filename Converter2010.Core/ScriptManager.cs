/*
 * Loads a catalog of script templates once, when the class is first used, from every XML file in
 * the SCRIPTS folder of the application's base directory. The category list, the per-category name
 * list and the simple one-input list are all derived from that catalog. CreateScript returns a new
 * Script built from a stored template's fields and parameters, so callers get their own parameter
 * lists.
 */
using System.Collections.Generic;
using System.Xml;
using System;
namespace Converter2010.Core
{
    public static class ScriptManager
    {
        private static IList<Script> scrList;
        private static ScriptCategoryList scrCategList;
        private static ScriptFuncList scrFuncList;
        private static ScriptParamList scrParamList;

        /// <summary>
        /// scrList must exist before CreateScriptList fills it. An exception while loading makes
        /// the type initializer fail, after which every use of ScriptManager throws.
        /// </summary>
        static ScriptManager()
        {
            scrList = new List<Script>();
            CreateScriptList();
            scrCategList = new ScriptCategoryList();
            scrFuncList = new ScriptFuncList();
            scrParamList = new ScriptParamList();

        }

        private static void CreateScriptList()
        {
            XmlDocument xmlScripts = new XmlDocument();
            XmlNodeList scripts, allvals;
            string name, description, category, code, strtype;
            int scriptCount, paramCount;
            // A missing folder leaves the catalog empty rather than failing.
            string path = AppDomain.CurrentDomain.BaseDirectory + "SCRIPTS\\";
            System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(path);
            if (dir.Exists)
            {
                System.IO.FileInfo[] ScriptsFiles = dir.GetFiles("*.xml");

                foreach (System.IO.FileInfo file in ScriptsFiles)
                {
                    // The one XmlDocument is reused, and each Load replaces the previous file's
                    // content.
                    xmlScripts.Load(path + file.Name);
                    scripts = xmlScripts.SelectNodes("/ScriptList/Script");

                    foreach (XmlNode scr in scripts)
                    {
                        strtype = "";
                        // A Script element with no attributes gets an empty type.
                        if (scr.Attributes.Count > 0)
                        {
                            strtype = scr.Attributes["type"].InnerText;
                        }
                        // Each Script element needs Name, Description, Category, Code, InputParams
                        // and OutputParams children, and a missing one throws during loading.
                        name = scr["Name"].InnerText;
                        description = scr["Description"].InnerText;
                        category = scr["Category"].InnerText;
                        code = scr["Code"].InnerText;
                        scrList.Add(new Script(name, description, category, code, strtype));
                        scriptCount = scrList.Count;
                        foreach (XmlNode ipar in scr["InputParams"])
                        {
                            // Input parameters start with no value, and each PossibleValue below
                            // is attached to the parameter just added, the last in the list.
                            scrList[scriptCount - 1].AddInputParam(ipar.Attributes["name"].InnerText, null, null, ipar.Attributes["descr"].InnerText, ipar.Attributes["type"].InnerText);
                            allvals = ipar.SelectNodes("PossibleValues/PossibleValue");
                            foreach (XmlNode val in allvals)
                            {
                                paramCount = scrList[scriptCount - 1].InputParams.Count;
                                scrList[scriptCount - 1].InputParams[paramCount - 1].AddPossibleValue(val.InnerText);
                            }
                        }
                        foreach (XmlNode opar in scr["OutputParams"])
                        {
                            scrList[scriptCount - 1].AddOutputParam(opar.Attributes["name"].InnerText, opar.Attributes["descr"].InnerText, opar.Attributes["type"].InnerText);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Built on the first call that finds it empty and reused afterward, which stays valid
        /// because the catalog only changes in the static constructor.
        /// </summary>
        public static ScriptCategoryList GetScriptCategoryList()
        {
            if (scrCategList.Count == 0)
                CreateScriptCategoryList();
            return scrCategList;
        }

        private static void CreateScriptCategoryList()
        {
            foreach (Script scr in scrList)
            {
                // Keeps each category once, in the order it first appears in the catalog.
                if (!scrCategList.Contains(scr.Category))
                    scrCategList.Add(scr.Category);
            }
        }

        public static ScriptFuncList GetScriptFuncList(string category)
        {
            // The same shared dictionary is cleared and refilled on every call, so a list returned
            // earlier changes to match the latest category. Two scripts with the same name in one
            // category make Add throw.
            scrFuncList.Clear();
            foreach (Script scr in scrList)
            {
                if (scr.Category == category)
                    scrFuncList.Add(scr.Name, scr.Description);
            }
            return scrFuncList;
        }

        /// <summary>
        /// Copies the first template with a matching name, or returns null when none matches. The
        /// new parameters have no values, and their possible values are the same objects as the
        /// template's.
        /// </summary>
        public static Script CreateScript(string name)
        {
            foreach (Script scr in scrList)
            {
                if (scr.Name == name)
                {
                    Script nscript = new Script(scr.Name, scr.Description, scr.Category, scr.Code, scr.Type);
                    foreach (ScriptParam scrpar in scr.InputParams)
                    {
                        nscript.AddInputParam(scrpar.Name, null, null, scrpar.Description, scrpar.Type);
                        int paramCount = nscript.InputParams.Count;
                        foreach (object val in scrpar.PossibleValues)
                        {
                            nscript.InputParams[paramCount - 1].AddPossibleValue(val);
                        }
                    }
                    foreach (ScriptParam scrpar in scr.OutputParams)
                    {
                        nscript.AddOutputParam(scrpar.Name, scrpar.Description, scrpar.Type);
                    }
                    return nscript;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds a new dictionary on each call, holding only scripts of type "standart" with
        /// exactly one input parameter; a repeated name among them throws.
        /// </summary>
        public static Dictionary<string, string> GetSimpleScriptList()
        {
            Dictionary<string, string> _scrlist = new Dictionary<string, string>();

            foreach (Script scr in scrList)
            {
                if (scr.Type == "standart" && scr.InputParams.Count == 1)
                {
                    _scrlist.Add(scr.Name, scr.Description);
                }

            }

            return _scrlist;
        }
    }
}
