/*
 * Manages one late-bound instance of an external module identified by a ProgID. RunInstance
 * resolves the type, creates the instance and polls its IsReady property once a second, up to 600
 * times, until it equals the ready code read from a named property; on timeout the instance is
 * released. GetPropetryValue and InvokeMember call into the running instance, so RunInstance must
 * succeed first. FreeInstance and Dispose release it.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using log4net;

namespace Converter2010.Core
{
	/// <summary>
	/// Обеспечивает управление внешним модулем
	/// </summary>
    public class DstModuleInvoker : IDisposable
	{
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        
        private string _progID;
        private string _progOkProperty;

        protected Type _moduleType;
        /// <summary>
        /// Both are set only by RunInstance; before that, late-bound calls fail on a null type.
        /// </summary>
        protected object _moduleInstance;

        public DstModuleInvoker(string progID, string progOkProperty)
        {
            _progID = progID;
            _progOkProperty = progOkProperty;
            _moduleInstance = null;
	    }
	
        public bool RunInstance()
        {
            try
            {
                // An unregistered ProgID yields a null type, so CreateInstance throws and the
                // catch below returns false.
                _moduleType = GetTypeFromProgID(_progID);
                _moduleInstance = Activator.CreateInstance(_moduleType);

	            if (!WaitForReady())
	            {
                    // Releasing on timeout makes IsReady, and so the result, false.
                    FreeInstance();
	            }
            	return IsReady();
            }
            catch (Exception ex)
            {
				log.Error("RunInstance", ex);
            }
        	return false;
        }


        /// <summary>
        /// Where the runtime has no COM activation, a class whose ProgId attribute fits stands
        /// for the registered server.
        /// </summary>
        public static Type GetTypeFromProgID(string progID)
        {
            try
            {
                return Type.GetTypeFromProgID(progID);
            }
            catch (NotImplementedException)
            {
                // The stand-in assembly is named after the ProgId's first part.
                return Assembly.Load(progID.Split('.')[0]).GetTypes()
                    .FirstOrDefault(t => t.GetCustomAttributes(typeof(ProgIdAttribute), false)
                        .Cast<ProgIdAttribute>().Any(a => a.Value == progID));
            }
        }

        private bool WaitForReady()
        {
            // The ready code is read once, before polling.
            var readyCode = (int)GetPropetryValue(_progOkProperty);
	
			var isSuccess = false;
			var TryCount = 600; //Дадим таймаут на открытие Ведомостей с 600 секунд, 10 минут и ни какой ошибки
			for (int i = 0; i < TryCount; i++)
			{
				var currCode = (int)_moduleType.InvokeMember("IsReady", BindingFlags.GetProperty, null, _moduleInstance, null);
				if (currCode == readyCode)
				{
					isSuccess = true;
					break;
				}
				// Blocks the calling thread for the whole wait.
				Thread.Sleep(1000); //gcDclWaitSlack
			}
            return isSuccess;
        }

        public object GetPropetryValue(string propname)
        {
            return _moduleType.InvokeMember(propname, BindingFlags.GetProperty, null, _moduleInstance, null);
        }

		public object InvokeMember(string name, object[] args, ParameterModifier[] modifiers)
		{
            // The modifiers mark by-reference arguments, so the module's outputs are written back
            // into args.
            return _moduleType.InvokeMember(name, BindingFlags.InvokeMethod, null, _moduleInstance, args, modifiers,
										   null, null);
		}

        /// <summary>
        /// Освобождение COM объекта
        /// </summary>
        public void FreeInstance()
        {
            // Instances from the non-COM fallback type are only dereferenced.
            if (null != _moduleInstance && Marshal.IsComObject(_moduleInstance))
            {
                Marshal.FinalReleaseComObject(_moduleInstance);
            }
            _moduleInstance = null;
        }


        public bool IsReady()
        {
            // Only checks for an instance; it does not query the module's own IsReady property.
            return !(_moduleInstance == null);
        }

        #region Члены IDisposable

        /// <summary>
        /// Освобождение неуправляемых ресурсов
        /// </summary>
        public void Dispose()
		{
            FreeInstance();
		}

        #endregion

    }
}
