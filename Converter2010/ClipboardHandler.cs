/*
 * Reads the "Link" clipboard format from a Windows Forms data object and decodes it to text with
 * Encoding.Default. It classifies the source as Excel when that text starts with "Excel".
 * CheckDataIsValid chains GetInitString and GetDocumentType, and turns a ConverterException into
 * false after logging it.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Converter2010.Core;
using log4net;

namespace Converter2010
{
    internal static class ClipboardHandler
    {
        private static readonly ILog log =   
                    LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Read once at type initialization, so a log level changed later at runtime does not
        /// switch the debug branches below on or off.
        /// </summary>
        private static readonly bool logIsDebugEnabled = log.IsDebugEnabled;

        public static string GetInitString(IDataObject data)
        {
            var format = data.GetFormats();
            if (logIsDebugEnabled)
            {
                log.Debug("GetInitString. ");
                log.Debug(format);
            }

            // The type check lets the cast below run only when the format holds a MemoryStream.
            // Any other payload, or a missing format, falls through to the empty result.
            if ((data.GetDataPresent("Link")) && (data.GetData("Link").GetType() == typeof (MemoryStream)))
            {
                var linkBuffer = ((MemoryStream) data.GetData("Link")).ToArray();

                var d = Encoding.Default.GetDecoder();
                // The decoder counts the characters first so the array is sized exactly for the
                // decoded buffer. Any null bytes in the buffer stay in the returned string as '\0'
                // characters.
                var linkChars = new Char[d.GetCharCount(linkBuffer, 0, linkBuffer.Length)];
                d.GetChars(linkBuffer, 0, linkBuffer.Length, linkChars, 0);
                if (logIsDebugEnabled)
                {
                    log.Debug("GetInitString " + new string(linkChars));
                }
                return new string(linkChars);
            }
            else
            {
                if (logIsDebugEnabled)
                {
                    log.Debug("GetInitString. Неопределенный тип данных");
                    logger.AddMessage("В буфере обмена не найдена ссылка на данные в Excel", LogMessageType.WarningMessage, LogMessageCreater.Program);
                }
            }
            // An empty string means no usable link was found; GetDocumentType then returns
            // Unknown for it.
            return string.Empty;
        }

        public static bool CheckDataIsValid(IDataObject data)
        {
            try
            {
                var initStr = GetInitString(data);
                if (GetDocumentType(initStr) == SrcDocumentType.Unknown)
                    return false;
                return true;
            }
            catch (ConverterException ce)
            {
                log.Error(ce);
            }
            return false;
        }

        public static SrcDocumentType GetDocumentType(string initString)
        {
            // StartsWith without a StringComparison compares culture-sensitively. An empty string
            // gives Unknown, and a null argument throws NullReferenceException.
            if (initString.StartsWith("Excel"))
                return SrcDocumentType.Excel;
            return SrcDocumentType.Unknown;
        }
    }
}
