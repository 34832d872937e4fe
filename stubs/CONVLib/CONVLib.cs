// Stand-in for CONVLib, the COM type library of the maker's CONV conversion module (outside code
// that cannot be had here). The real module transfers documents into the maker's programs and
// checks that the product is registered. No registered module exists here, so every call of
// ITransferEx is refused with a COMException saying the product is not registered; there is no
// key or setting that gets past it. ConvParams is only the parameter bag the caller fills.
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace CONVLib
{
    /// <summary>Transfer modes of the module (only the ones the caller names).</summary>
    public enum TevTransferMode
    {
        ttmBatch = 5,
        ttmMultipleFilesEx = 6
    }

    /// <summary>Transformation modes of the module (only the one the caller names).</summary>
    public enum TevTransformationMode
    {
        tmOldXml = 1
    }

    /// <summary>Named parameters for a transfer.</summary>
    public class ConvParams
    {
        private readonly List<KeyValuePair<string, object>> _values = new List<KeyValuePair<string, object>>();

        /// <summary>Sets (or replaces) the value of a named parameter.</summary>
        public void UpdateValue(string key, object value)
        {
            int i = _values.FindIndex(p => p.Key == key);
            if (i >= 0)
            {
                _values[i] = new KeyValuePair<string, object>(key, value);
            }
            else
            {
                _values.Add(new KeyValuePair<string, object>(key, value));
            }
        }

        /// <summary>Packs the parameters as rows of (name, value) into an object[,].</summary>
        public void MakeSafeArray(ref object array)
        {
            var result = new object[_values.Count, 2];
            for (int i = 0; i < _values.Count; i++)
            {
                result[i, 0] = _values[i].Key;
                result[i, 1] = _values[i].Value;
            }
            array = result;
        }
    }

    public interface ITransferEx
    {
        void DoTransfer(object convParams, ref object result);
        void BeginBatchTransfer(object convParams);
        void CommitBatchTransfer(ref object result);
        void AbortBatchTransfer();
        void Configure(ref object param);
    }

    /// <summary>The module's transfer object: refuses every call as unregistered.</summary>
    public class Transfer : ITransferEx
    {
        /// <summary>HRESULT of the refusal (REGDB_E_CLASSNOTREG: the module is not registered).</summary>
        public const int NotRegisteredHResult = unchecked((int)0x80040154);

        private static COMException NotRegistered()
        {
            return new COMException(
                "Данное программное обеспечение не зарегистрировано (модуль CONV недоступен). " +
                "The product is not registered: the CONV conversion module is not available here.",
                NotRegisteredHResult);
        }

        public void DoTransfer(object convParams, ref object result)
        {
            throw NotRegistered();
        }

        public void BeginBatchTransfer(object convParams)
        {
            throw NotRegistered();
        }

        public void CommitBatchTransfer(ref object result)
        {
            throw NotRegistered();
        }

        public void AbortBatchTransfer()
        {
            throw NotRegistered();
        }

        public void Configure(ref object param)
        {
            throw NotRegistered();
        }
    }
}
