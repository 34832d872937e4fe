/*
 * Holds one shared instance each of the helpers scripts use, all created by the static constructor
 * before the class is first used. Clear calls Clear on the XML factory and releases the classifier
 * module's COM instance while keeping the objects themselves; a later classifier lookup that
 * misses the cache starts the module again.
 */
namespace Converter2010.Core
{
    /// <summary>
    /// Глобальны объекты для скриптов
    /// </summary>
    static class ScriptStaticObjects
    {
        /// <summary>
        /// Creating DclClfModule only stores its ProgID strings; the module starts on first use.
        /// </summary>
        static ScriptStaticObjects()
        {
            _xmlDocumentFactory = new XmlDocumentFactory();
            _dclClfModule = new DclClfModule();
            _dataType = new DataType();
            _VedInfo = new VedInfo();
            _LoggerForScript = new LoggerForScript();
        }

        #region XmlDocumentFactory

        private static XmlDocumentFactory _xmlDocumentFactory;

        public static XmlDocumentFactory XmlDocFactory
        {
            get { return _xmlDocumentFactory; }
        }

        #endregion

        #region DclClfModule

        private static DclClfModule _dclClfModule;

        public static DclClfModule DclClf
        {
            get { return _dclClfModule; }
        }

        #endregion

        /// <summary>
        /// Освобождение ресурсов
        /// </summary>
        public static void Clear()
        {
            _xmlDocumentFactory.Clear();
            _dclClfModule.FreeInstance();
        }

        #region DataType

        private static DataType _dataType;

        public static DataType TypeOfData
        {
            // Each GetTypeOfData call overwrites the values this shared instance exposes, so read
            // them right after the call.
            get { return _dataType; }
        }

        #endregion

        #region VedInfo


        private static VedInfo _VedInfo;

        public static VedInfo Ved_Info
        {
            get { return _VedInfo; }
        }

        #endregion

        #region LoggerForScript


        private static LoggerForScript _LoggerForScript;

        public static LoggerForScript Logger
        {
            get { return _LoggerForScript; }
        }

        #endregion
    }
}
