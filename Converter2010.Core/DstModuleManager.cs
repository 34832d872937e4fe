using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace Converter2010.Core
{
    /// <summary>
    /// Knows the destination modules. They are listed in DstModules\Modules.xml beside the core
    /// (a serialized list of DstModuleProperties); each module's documents are the XSD schemas in
    /// its SchemaPath folder.
    /// </summary>
    public static class DstModuleManager
    {
        private static List<DstModule> _modules;

        public static string ModulesFolder
        {
            get { return Path.Combine(Path.GetDirectoryName(typeof(DstModuleManager).Assembly.Location), "DstModules"); }
        }

        private static List<DstModule> Modules
        {
            get
            {
                if (_modules == null)
                {
                    var serializer = new XmlSerializer(typeof(List<DstModuleProperties>));
                    using (var stream = File.OpenRead(Path.Combine(ModulesFolder, "Modules.xml")))
                    {
                        var properties = (List<DstModuleProperties>)serializer.Deserialize(stream);
                        _modules = properties.Select(p => new DstModule(p)).ToList();
                    }
                }
                return _modules;
            }
        }

        /// <summary>
        /// The list that the module picker shows: the "not selected" entry, then every module.
        /// </summary>
        public static BindingList<IDstModule> GetModuleList()
        {
            var list = new BindingList<IDstModule>();
            list.Add(new DummyModule());
            foreach (var module in Modules)
                list.Add(module);
            return list;
        }

        public static DstModule GetModule(string moduleID)
        {
            return Modules.FirstOrDefault(m => m.ProgId == moduleID);
        }

        public static string GetModuleTitle(string moduleID)
        {
            var module = GetModule(moduleID);
            return module != null ? module.Name : moduleID;
        }

        public static void CloseAll()
        {
            if (_modules == null)
                return;
            foreach (var module in _modules)
                module.Clear();
        }
    }
}
