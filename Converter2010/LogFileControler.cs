/*
 * Builds a single merged log from two sources: the application's converter.log, read from a
 * temporary copy, and a second log under the local application data folder. Each converter entry
 * is written, followed by the second log's lines whose timestamps fall between that entry and the
 * next one. GetLogFile drives the merge, and GetLineByDate walks the second log forward, holding
 * one look-ahead line across calls through a ref parameter, so both logs are expected in ascending
 * time order. CheckLogFiles separately renames the second log when it was last written on an
 * earlier day and prunes rotated copies beyond thirty per log.
 */
namespace Converter2010
{
    using Converter2010.Core;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    public class LogFileControler
    {
        /// <summary>
        /// Returns the path of a new, randomly named file in the temp folder that holds the merged
        /// output, and the caller owns that file. The temporary copy of converter.log is deleted in
        /// the finally block whether or not the merge succeeds.
        /// </summary>
        public static string GetLogFile()
        {
            string conv2010TempLogFile = GetConv2010TempLogFile();
            string convdllLogFile = GetConvdllLogFile();
            string tempFileName = Path.GetTempPath() + Path.GetRandomFileName();
            StreamReader srConv2010 = null;
            StreamReader srConvdll = null;
            using (FileStream fs = File.Create(tempFileName))
            {
                // The writer and both readers use the same default code page, so characters pass
                // from input to output unchanged.
                StreamWriter fileWriter = new StreamWriter(fs, Encoding.Default);
                try
                {
                    if (File.Exists(conv2010TempLogFile))
                    {
                        srConv2010 = new StreamReader(conv2010TempLogFile, Encoding.Default);
                    }
                    if (File.Exists(convdllLogFile))
                    {
                        srConvdll = new StreamReader(convdllLogFile, Encoding.Default);
                    }
                    string strPrevConv2010Line = null;
                    // Look-ahead line of the second log, shared by reference with GetLineByDate
                    // across all converter entries; null means no line is held.
                    string strCurrConvdllLine = null;
                    DateTimeFormatInfo dateFormat = new DateTimeFormatInfo();
                    dateFormat.FullDateTimePattern = "yyyy-dd-mm hh:mm:ss";

                    if (srConv2010 != null)
                    {
                        strPrevConv2010Line = srConv2010.ReadLine();
                    }
        
                    // Each pass handles one converter entry: a timestamped line plus any following
                    // lines that have no timestamp.
                    while (strPrevConv2010Line != null)
                    {
                        string strDateTimeConv2010 = GetMatch(strPrevConv2010Line, "([0-9][0-9][0-9][0-9])-([0-1][0-9])-([0-3][0-9]) ([0-2][0-9]):([0-5][0-9]):([0-5][0-9])");
                        // Start of the interval of second-log lines attached to this entry.
                        DateTime currConv2010DateTime = DateTime.Parse(strDateTimeConv2010, dateFormat);

                        string strCurrConv2010Line;
                        DateTime postConv2010DateTime;
                        // Reads ahead to find where the entry ends: lines without a timestamp are
                        // appended, and the first timestamped line ends the entry and sets the
                        // interval's upper bound. For example, a line at 10:00:00, an untimed
                        // line, then a line at 10:05:00 give one entry joined by a space, with an
                        // interval from 10:00:00 up to but not including 10:05:00.
                        while (true)
                        {
                            strCurrConv2010Line = srConv2010.ReadLine();
                            // Reset on every read so that, when the file ends, the last entry's
                            // interval runs to a far-future bound and takes every remaining line
                            // of the second log.
                            postConv2010DateTime = DateTime.Parse("2100-01-01 00:00:00", dateFormat);

                            if (strCurrConv2010Line != null)
                            {
                                string strPostDateTimeConv2010 = GetMatch(strCurrConv2010Line, "([0-9][0-9][0-9][0-9])-([0-1][0-9])-([0-3][0-9]) ([0-2][0-9]):([0-5][0-9]):([0-5][0-9])");
                                if (strPostDateTimeConv2010 != "")
                                {
                                    postConv2010DateTime = DateTime.Parse(strPostDateTimeConv2010, dateFormat);
                                    break;
                                }
                                strPrevConv2010Line = strPrevConv2010Line + " " + strCurrConv2010Line;
                            }
                            else
                            {
                                break;
                            }
                        }
        
                            // The entry is written before its interval's second-log lines, so each
                            // converter entry comes ahead of the lines that follow it in time.
                            WriteStringToLogFile(fileWriter, LogMessageCreater.ConverterLog, strPrevConv2010Line);
                            if (srConvdll != null)
                            {
                                string strLine;
                                // Loops until GetLineByDate returns null, meaning either the
                                // second log is exhausted or its held line belongs to a later
                                // interval.
                                while ((strLine = GetLineByDate(srConvdll, ref strCurrConvdllLine, currConv2010DateTime, postConv2010DateTime)) != null)
                                {
                                    WriteStringToLogFile(fileWriter, LogMessageCreater.ConvDllLog, strLine);
                                }
                            }

                        // The timestamped line that ended the inner loop becomes the next entry;
                        // null here ends the merge.
                        strPrevConv2010Line = strCurrConv2010Line;
                    }
                }
                finally
                {
                    // Closing the writer flushes its buffer into the temp file before the using
                    // block disposes the stream.
                    fileWriter.Close();
                    if (srConv2010 != null)
                    {
                        srConv2010.Close();
                    }
                    
                    if (srConvdll != null)
                    {
                        srConvdll.Close();
                    }

                    DeleteTmpLogFile();
                }
            }

            return tempFileName;
        }

        
        /// <summary>
        /// Выбор записей из dll log-файла. - дата строки входит в указанный интервал. 
        /// </summary>
        /// <param name="sr">Поток log-файла.</param>
        /// <param name="strDllCurrentLine">В этом параметре находится текущая строка до начала нового события.</param>
        /// <param name="dtBegin">Нижняя граница для типа DateTime.</param>
        /// <param name="dtEnd">Верхняя граница для типа DateTime.</param>
        private static string GetLineByDate(StreamReader sr, ref string strDllCurrentLine, DateTime dtBegin, DateTime dtEnd)
        {
            DateTimeFormatInfo dateFormat = new DateTimeFormatInfo();
            dateFormat.FullDateTimePattern = "yyyy-dd-mm hh:mm:ss";

            // A held line exists only when an earlier call stopped at a timestamp at or past that
            // call's upper bound. It is returned once its interval is reached and kept otherwise.
            if (strDllCurrentLine != null)
            {
                string strDateTime = GetMatch(strDllCurrentLine, "([0-9][0-9][0-9][0-9])-([0-1][0-9])-([0-3][0-9]) ([0-2][0-9]):([0-5][0-9]):([0-5][0-9])");
                if (strDateTime != "")
                {
                    DateTime currConvdllDateTime = DateTime.Parse(strDateTime, dateFormat);
                    if (currConvdllDateTime >= dtBegin && currConvdllDateTime < dtEnd)
                    {
                        string tmpStrDllCurrentLine = strDllCurrentLine;
                        strDllCurrentLine = null;
                        return tmpStrDllCurrentLine;
                    }
                    return null;
                }
            }
            
            // Skips lines stamped before dtBegin and also empty lines, since both leave the loop
            // condition true. As a result, second-log lines earlier than the first converter entry
            // are never written.
            do
            {
                strDllCurrentLine = sr.ReadLine();
                if (strDllCurrentLine == null)
                    return null;

                string strTmpCurrDateTimeConvDll = GetMatch(strDllCurrentLine, "([0-9][0-9][0-9][0-9])-([0-1][0-9])-([0-3][0-9]) ([0-2][0-9]):([0-5][0-9]):([0-5][0-9])");
                if (strTmpCurrDateTimeConvDll != "")
                {
                    DateTime tmpPreDate = DateTime.Parse(strTmpCurrDateTimeConvDll, dateFormat);
                    if (tmpPreDate < dtBegin)
                    {
                        strDllCurrentLine = "";
                    }
                }

            } while (strDllCurrentLine == "");

            if (strDllCurrentLine != null)
            {
                string strTmpCurrDateTimeConvDll = GetMatch(strDllCurrentLine, "([0-9][0-9][0-9][0-9])-([0-1][0-9])-([0-3][0-9]) ([0-2][0-9]):([0-5][0-9]):([0-5][0-9])");

                if (strTmpCurrDateTimeConvDll != "")
                {
                    DateTime tmpDate = DateTime.Parse(strTmpCurrDateTimeConvDll, dateFormat);
                    // A line at or after dtEnd returns null but stays held in the ref parameter
                    // for the next entry's interval. For example, a 10:05:00 line is held when the
                    // interval ends at 10:05:00.
                    if (tmpDate >= dtBegin && tmpDate < dtEnd)
                    {
                        string res = strDllCurrentLine;
                        strDllCurrentLine = null;
                        return res;
                    }
                    return null;
                }
                // A line without a timestamp continues the line before it and is written with the
                // lines of this interval.
                string continuation = strDllCurrentLine;
                strDllCurrentLine = null;
                return continuation;
            }
            return null;
        }

        /// <summary>
        /// Writes one tab-separated row: the first hh:mm:ss time in the line, the numeric value of
        /// the source indicator, and the text from the first Latin or Cyrillic letter to the end of
        /// the line. A line stamped 10:00:00 whose text is Started yields 10:00:00, the number, and
        /// Started. Either field is empty when its pattern finds nothing.
        /// </summary>
        private static void WriteStringToLogFile(StreamWriter fileWriter, LogMessageCreater messageCreaterIndicator, string strLine)
        {
            string strDateTime = GetMatch(strLine, "([0-2][0-9]):([0-5][0-9]):([0-5][0-9])");
            string strMessage = GetMatch(strLine, "([а-яА-Яa-zA-Z].*)");
            fileWriter.WriteLine(strDateTime + "\t" + ((int)messageCreaterIndicator) + "\t" + strMessage);
        }

        /// <summary>
        /// Copies converter.log from the startup folder into the temp folder, overwriting any
        /// earlier copy. It returns the copy's path whether or not a copy was made, and GetLogFile
        /// checks that the file exists before opening it.
        /// </summary>
        private static string GetConv2010TempLogFile()
        {
            string sourceFileName = Application.StartupPath + "\\converter.log";
            string destFileName = Path.GetTempPath() + "converter.log";

            if (File.Exists(sourceFileName))
                File.Copy(sourceFileName, destFileName, true);
            return destFileName;
        }

        /// <summary>
        /// Returns the log in place rather than a copy, or null when it is absent, so
        /// RemoveOldLogFiles skips it.
        /// </summary>
        private static string GetConv2010LogFile()
        {
            string res = Application.StartupPath + "\\converter.log";
            if (File.Exists(res))
                return res;
            return null;
        }

        /// <summary>
        /// Returns null when the log is absent; GetLogFile and CheckConvdllLogFile then treat it as
        /// missing because File.Exists returns false for null.
        /// </summary>
        private static string GetConvdllLogFile()
        {
            string conv2010Dir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\PRILEDOR\\conv";
            string path = conv2010Dir + @"\log.log";
            if (File.Exists(path))
                return path;
            return null;
        }


        public static void DeleteTmpLogFile()
        {
            string destFileName = Path.GetTempPath() + "converter.log";
            if (File.Exists(destFileName))
                File.Delete(destFileName);
        }

        /// <summary>
        /// Returns the first match of pattern in str, or an empty string when there is none.
        /// Callers compare the result with an empty string to tell timestamped lines from
        /// continuation lines.
        /// </summary>
        public static string GetMatch(string str, string pattern)
        {
            string ret = "";
            Regex r = new Regex(pattern);
            Match m = r.Match(str);
            if (m.Success)
            {
                ret = m.Value;
            }
            return ret;
        }

        public static void CheckLogFiles()
        {
            // Rotation runs before pruning, so a file renamed now is counted among the old copies.
            string convdllLog = GetConvdllLogFile();
            string conv2010Log = GetConv2010LogFile();

            CheckConvdllLogFile(convdllLog);
            RemoveOldLogFiles(convdllLog);
            RemoveOldLogFiles(conv2010Log);

        }

        private static void CheckConvdllLogFile(string convdllLogFileName)
        {
            if (File.Exists(convdllLogFileName))
            {
                // A log last written before today is renamed with that day's date appended, so
                // log.log becomes log.log followed by a dot and the date as yyyy-MM-dd. A failed
                // move is ignored and the file stays as it is.
                DateTime dtMTime = File.GetLastWriteTime(convdllLogFileName);
                DateTime dtMDate = dtMTime.Date;
                if (dtMDate != DateTime.Today)
                {
                    string newName = convdllLogFileName + "." + dtMDate.Date.ToString("yyyy-MM-dd");
                    try
                    {
                        File.Move(convdllLogFileName, newName);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        private static void RemoveOldLogFiles(string logfile)
        {
            // Collects the files in the log's folder whose lowercased path matches a pattern built
            // from the log's name. It sorts them by name, so with yyyy-MM-dd suffixes the oldest
            // come first, and then deletes all but the last thirty. With 35 matches, the first 5
            // are deleted.
            if (logfile != null)
            {
                string dir = Path.GetDirectoryName(logfile);
                string nameOfFile = Path.GetFileName(logfile);

                List<string> oldFiles = new List<string>();
                string pattern = nameOfFile.ToLower() + ".[\\d-\\d-\\d]";
                Regex r = new Regex(pattern);
                foreach (string path in Directory.GetFiles(dir))
                {
                    Match m = r.Match(path.ToLower());
                    if (m.Success)
                    {
                        oldFiles.Add(path);
                    }
                }

                if (oldFiles.Count > 30)
                {
                    oldFiles.Sort();
                    for (int i = 0; i < oldFiles.Count - 30; i++)
                    {
                        try
                        {
                            // Deletion errors are ignored, so a locked file simply remains.
                            File.Delete(oldFiles[i]);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }
    }
}
