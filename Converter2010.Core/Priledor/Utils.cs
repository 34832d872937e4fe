using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Converter2010.Core;

namespace Priledor
{
	public class Utils
	{
	    /// <summary>
	    /// Imported by ordinal 4, not by name.
	    /// </summary>
	    [DllImport("comtls32.dll", EntryPoint = "#4")]
        static extern int RegInterface(int FunctionId, int Params);

        [DllImport("kernel32.dll", EntryPoint = "LoadLibrary")]
        static extern int LoadLibrary(string FileName);

	    /// <summary>
        /// Функция возвращает путь к текущей программе
        /// </summary>
        public static string ProgramPath()
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }

        /// <summary>
        /// An empty ProductID reads Products/Product1 from setup.ini in the program folder instead.
        /// </summary>
        public static string GetVersionFromSetupIni(string ProductID)
        {
            IniReader ini = new IniReader(ProgramPath() + "setup.ini");
            if (ProductID == "") ProductID = ini.ReadString("Products", "Product1");
            return ini.ReadString(ProductID, "Version");
        }

	    /// <summary>
	    /// Получить версию системы в виде целочисленного значения
	    /// </summary>
	    /// <param name="ProductID">Идентификатор продукта</param>
	    /// <returns>Версия в виде целого числа. Например: 300 для версии 3.0.0.0</returns>
	    public static int GetVersionFromSetupIniAsInt(string ProductID)
	    {
	        string ver = GetVersionFromSetupIni(ProductID);
	        // Dots are removed, e.g. "3.0.0" becomes 300. An unparsable value gives 0.
	        ver = ver.Replace(".", "");
	        int res = 0;
	        int.TryParse(ver, out res);
	        return res;
	    }

	    /// <summary>
		/// Функция загрузки формы регистрации
		/// </summary>
		public static void ShowRegDialog(int i)
		{
           PriledorConverter.Configure(i);
		}

        public static void LoadDlls()
        {
            // Loads the DLL from the program folder so that later ordinal imports resolve to that
            // copy.
            var dll = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "comtls32.dll");
            LoadLibrary(dll);
        }

        /// <summary>
        /// Возвращает сообщение о версии приложения
        /// </summary>
        public static string GetAssemblyTitle(System.Reflection.Assembly ForAssembly)
        {
            if (ForAssembly == null)
            {
                ForAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            }
            object[] attributes = ForAssembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
            if (attributes.Length > 0)
            {
                AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)attributes[0];
                if (titleAttribute.Title != "") return titleAttribute.Title;
            }
        	// Without a title the fallback is ForAssembly's file name.
        	return System.IO.Path.GetFileNameWithoutExtension(ForAssembly.CodeBase);
        }
	}
}
