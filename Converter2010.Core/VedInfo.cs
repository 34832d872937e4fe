using System.Text;
using Priledor;

namespace Converter2010.Core
{
    /// <summary>
    /// Класс для работы с библиотекой классификаторов
    /// </summary>
    public class VedInfo
    {
        /// <summary>
        /// Путь к библиотеке классификаторов
        /// </summary>
        private string _VedInfoDir = "";
        /// <summary>
        /// Идентификатор библиотеки классификаторов
        /// </summary>
        private int _nVi = -1;

        /// <summary>
        /// Конструктор
        /// </summary>
        public VedInfo()
        {
            // An empty result means the classifier program was not found, and LoadVedInfo will
            // then never register.
            _VedInfoDir = GetVedInfoDir();
        }

        /// <summary>
        /// Получить путь к программе - библиотеке классификаторов. 
        /// </summary>
        /// <returns></returns>
        private string GetVedInfoDir()
        {
            var sb = new StringBuilder();
            PriledorTools.FindProgram("VED_INFO", sb, 2);
            return sb.ToString();
        }

        /// <summary>
        /// Получить описание к коду товара
        /// </summary>
        /// <param name="GoodsTnvedCode"></param>
        /// <returns></returns>
        public string GetGoodsDescription(string GoodsTnvedCode)
        {
            // -1 means not loaded or load failed, so a failed load is retried on every call.
            if (_nVi == -1)                             //Если еще не загружали справочник
                LoadVedInfo();
            if (_nVi >= 0)                      //Если справочник загрузился
            {
                // The native calls take a pointer to the handle, so a local copy is pinned on the
                // stack and passed by address.
                int nVi = _nVi;
                unsafe
                {
                    // The buffer holds 200 characters and the same length is passed to the native
                    // call, so longer names come back cut to fit.
                    var sb = new StringBuilder(200);
                    VedInfoUtils.VIGetCommName(&nVi, GoodsTnvedCode, sb, 200);
                    return sb.ToString();
                }
            }
            // Reached when the library could not be registered, and then an empty string is
            // returned.
            logger.AddMessage("Не найдена программа ВЭД-Инфо",
                              LogMessageType.WarningMessage,
                              LogMessageCreater.DocTransfer);
            return "";
        }

        /// <summary>
        /// Загрузить данные библиотеки
        /// </summary>
        private void LoadVedInfo()
        {
            if (_VedInfoDir != "")
            {
                // The process working directory is changed for the whole application, presumably
                // so the native library can find its data files by relative path. Anything else
                // relying on the current directory is affected.
                System.Environment.CurrentDirectory = _VedInfoDir;
                _nVi = VedInfoUtils.VIRegister();
                if (_nVi >= 0)
                {
                    unsafe
                    {
                        int nVi = _nVi;
                        VedInfoUtils.VIGetVer(&nVi);
                        // Data and names are loaded once here, right after registration, before
                        // any name lookup.
                        VedInfoUtils.VILoadDataFiles(&nVi, 0, "", 1, 1);
                        VedInfoUtils.VILoadCommNames(&nVi, "");
                    }
                }
            }
        }

        /// <summary>
        /// Выгружает библиотеку классификаторов
        /// </summary>
        public void UnloadVedInfo()
        {
            // Resetting to -1 lets a later GetGoodsDescription load the library again.
            if (_nVi >= 0)
            {
                unsafe
                {
                    int nVi = _nVi;
                    VedInfoUtils.VIUnRegister(&nVi);
                    _nVi = -1;
                }
            }
        }
    }
}
