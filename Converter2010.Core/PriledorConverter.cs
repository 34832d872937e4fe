using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using CONVLib;

using Priledor;

namespace Converter2010.Core
{
    /// <summary>
    /// Wrapper over the CONV COM module. Each instance owns its own COM objects, which are released
    /// in Dispose.
    /// </summary>
    public class PriledorConverter : IDisposable
    {
        readonly CONVLib.ConvParams _convParams;
        readonly CONVLib.ITransferEx _transferEx;
        private object _res;
        private object _cnvParamsArray;
        readonly List<string> _docIdList;

        /// <summary>
        /// Set process-wide once Initialize succeeds; later calls skip the check.
        /// </summary>
        public static bool IsInitialized;

        private bool _batchSupported = true;

        public PriledorConverter()
        {
            _convParams = new ConvParams();
            _transferEx = new Transfer() as ITransferEx;
            _res = new object();
            _cnvParamsArray = new object();
            _docIdList = new List<string>();
        }

        /// <summary>
        /// Инициализирует конвертор 
        /// </summary>
        /// <param name="conv">Конвертор.</param>
        private static void InitializeCore(PriledorConverter conv)
        {
            //Выполним следующие бездумные трансформации:

            conv.SetParams();

            conv.srcTransferMode = (int)TransferMode.DCM_CNV_BUFFER;
            conv.srcDocBuffer = "<converter><params><workmode>0x0000404</workmode></params></converter>";
            conv.destTransferMode = (int)TransferMode.DCM_CNV_BUFFER;
            conv.transformMode = (int)TransformMode.TRM_CNV_NONE;

            conv.DoTransfer("");
        }

        public static void Initialize()
        {
            if (IsInitialized)
            {
                return;
            }

            using (var conv = new PriledorConverter())
            {
                try
                {
                    InitializeCore(conv);

                    IsInitialized = true;
                }
                catch (Exception ex)
                {
                    // Any failure is reported as missing registration; the original exception is
                    // dropped.
                    throw new Exception("Данное программное обеспечение не зарегистрировано.\r\n" +
                                        "Для регистрации программы обращайтесь в Примерсофт или к региональному дилеру.");
                }
            }
        }

        public static void Configure(int i)
        {
            using (var conv = new PriledorConverter())
            {
                try
                {
                    // Failures are ignored so that the configuration dialog can open even when the
                    // software is not registered.
                    InitializeCore(conv);
                }
                catch
                {
                }

                var o = (object)i;
                conv._transferEx.Configure(ref o);
            }
        }



        /// <summary>
        /// Задает параметры преобразования модуля CONV
        /// </summary>
        private void SetParams()
        {
            // базовый каталог
            _convParams.UpdateValue("ApplicationPath", AppDomain.CurrentDomain.BaseDirectory);
                // выполнение нового модуля

            // версия программы
            string versionId = Utils.GetVersionFromSetupIni("CONV2010");
            _convParams.UpdateValue("ApplicationParams", versionId);
                // при обращении к старому модулю получим предупреждение
        }

        #region Описание параметров модуля

        /// <summary>
        /// Определяет будет ли работать диалоговое окно с выбором кодируемых объектов /// long - значение долже быть 0. 
        /// </summary>
        public int withDialogs { set { _convParams.UpdateValue("withDialogs", value); } }

        /// <summary>
        /// Устанавливает окно визуализации процесса трансформации.
        /// </summary>
        public IntPtr stateWinHandle { set { _convParams.UpdateValue("stateWinHandle", value); } }

        /// <summary>
        /// Дескриптор окна родительской формы.
        /// </summary>
        public IntPtr parentWinHandle { set { _convParams.UpdateValue("parentWinHandle", value); } }

        /// <summary>
        /// Определяет режим трансформации исходного документа // int: AsttTransferMode:DCM_CNV_FILE=2, DCM_CNV_BUFFER=3.
        /// </summary>
        public int srcTransferMode { set { _convParams.UpdateValue("srcTransferMode", value); } }

        /// <summary>
        /// Определяет режим трансформации целевого документа // int: AsttTransferMode:DCM_CNV_FILE=2, DCM_CNV_BUFFER=3
        /// </summary>
        public int destTransferMode { set { _convParams.UpdateValue("destTransferMode", value); } }

        /// <summary>
        /// Определяет использует ли трансформацию к исходному документу или нет, и если трансформация используется, то как она определяетс
        /// </summary> // long: AsttTransformMode: TRM_CNV_NONE = 0x00000000, TRM_CNV_FIND = 0x00000001, TRM_CNV_FILE = 0x00000002
        public int transformMode { set { _convParams.UpdateValue("transformMode", value); } }

        /// <summary>
        /// Определяет путь к модулю запуска исходного документа ///string:*.unit
        /// </summary>
        public string srcUnit
        {
            set { _convParams.UpdateValue("srcUnit", value); }
        }

        /// <summary>
        /// Определяет исходный документ промежуточного ///string:*.cnv
        /// </summary>
        public string srcDocBuffer
        {
            set { _convParams.UpdateValue("srcDocBuffer", value); }
        }

        /// <summary>
        /// Определяет целевой модуль запуска.//*.unit
        /// </summary>
        public string destUnit
        {
            set { _convParams.UpdateValue("destUnit", value); }
        }

        /// <summary>
        /// Определяет идентификатор схемы исходного документа.//*.fmt
        /// </summary>
        public string srcSchemeId
        {
            set { _convParams.UpdateValue("srcSchemeId", value); }
        }

        /// <summary>
        /// Определяет идентификатор схемы целевого документа.//*.fmt
        /// </summary>
        public string destSchemeId
        {
            set { _convParams.UpdateValue("destSchemeId", value); }
        }

        /// <summary>
        /// Устанавливает идентификатор исходного документа
        /// </summary>
        public string srcDocId
        {
            set { _convParams.UpdateValue("srcDocId", value); }
        }

        /// <summary>
        /// Определяет файл с исходным документом //string:*.cnv
        /// </summary>
        public string srcDocFile
        {
            set { _convParams.UpdateValue("srcDocFile", value); }
        }

        /// <summary>
        /// Определяет файл преобразований
        /// </summary>
        public string transformFile
        {
            set { _convParams.UpdateValue("transformFile", value); }
        }

        public List<string> DocId
        {
            get { return _docIdList; }
        }

        public void SetDestDocId(string docKey, string value)
        {
            var destDocIdPath = "destDocId/0/ID/" + docKey;
            _convParams.UpdateValue(destDocIdPath, value);
        }
        #endregion

        /// <summary>
        /// Запустить конвертацию
        /// </summary>
        /// <param name="docKey">DocKey of the document.</param>
        public void DoTransfer(string docKey)
        {
            _docIdList.Clear();
            // Parameters are packed into a safe array on every call, so setters used before this
            // take effect.
            _convParams.MakeSafeArray(ref _cnvParamsArray);

            _transferEx.DoTransfer(_cnvParamsArray, ref _res);

            // The document IDs for docKey are collected from the result tree; the previous list is
            // cleared first.
            GetDocumentID(docKey, _res, _docIdList);
        }

        public void BeginBatchTransfer()
        {
            _convParams.MakeSafeArray(ref _cnvParamsArray);
            try
            {
                _transferEx.BeginBatchTransfer(_cnvParamsArray);
            }
            catch (COMException ex)
            {
                // This COM error means the module lacks batch mode; later Commit and Abort calls
                // then do nothing.
                if (((uint) ex.ErrorCode) == 0x8004023C)
                {
                    _batchSupported = false;
                }
                else
                {
                    throw;
                }
            }
        }

        public void CommitBatchTransfer()
        {
            if (_batchSupported)
            {
                _transferEx.CommitBatchTransfer(ref _res);
            }
        }

        public void AbortBatchTransfer()
        {
            if (_batchSupported)
            {
                try
                {
                    _transferEx.AbortBatchTransfer();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The result is walked as rows of (key, value). A matching key adds the value; any other
        /// row is searched again recursively. Non-array values end that branch.
        /// </summary>
        private void GetDocumentID(string docKey, object obj, List<string> docIdList)
        {
            if (!(obj is object[,]))
            {
                return;
            }

            var objRes = (object[,])obj;

            var count = objRes.GetLength(0);

            for (int i = 0; i < count; i++)
            {
                if ((string)objRes[i, 0] == docKey)
                {
                    docIdList.Add(objRes[i, 1].ToString());
                }
                else
                {
                    GetDocumentID(docKey, objRes[i, 1], docIdList);
                }
            }
        }

        public void Dispose()
        {
            if (Marshal.IsComObject(_convParams))
                Marshal.FinalReleaseComObject(_convParams);
            if (Marshal.IsComObject(_transferEx))
                Marshal.FinalReleaseComObject(_transferEx);
        }



        /// <summary>
        /// The order sets the values sent to the module: DCM_CNV_BUFFER is 3 and TRM_CNV_NONE is 0.
        /// </summary>
        enum TransferMode
        {
            DCM_CNV_UNK,
            DCM_CNV_UNIT,
            DCM_CNV_FILE,
            DCM_CNV_BUFFER
        }

        enum TransformMode
        {
            TRM_CNV_NONE,
            TRM_CNV_FIND,
            TRM_CNV_FILE
        }
    }
}
