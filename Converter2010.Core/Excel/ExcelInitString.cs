using System;
using System.Text.RegularExpressions;

namespace Converter2010.Core.Excel
{
	/// <summary>
	/// Строка, передаваемая между рабочим книгами Excel и ПО Конвертер.
	/// </summary>
	class ExcelInitString
	{
		public enum InitStringType { Clipboard, Config }

		private string _initString;

		public string appID = null;
		public string wbPath = null;
		public string sheetName = null;
		public string topLeftCellName = null;
		public string bottomRightCellName = null;
		public string fieldCellName = null;

		public string baseCellName = "";

		public ExcelRangeMode excelRangeMode = ExcelRangeMode.Unknown;


		private bool _succeed = false;

		public ExcelInitString(string initString)
		{
			_initString = initString;
		}

		/// <summary>
		/// Строка буфера обмена, полученная из Excel.
		/// Разбивает на элементы.
		/// </summary>
		/// <returns></returns>
		private bool ParseClipboard()
		{
			// Fields are "appID\0" then a path, "[workbook]", sheet name, then "\0"; groups 1 to 4
			// are taken in that order by ParseForPattern.
			string workbookPattern = @"(.+)\0(.+)\[(.+)\](.+)\0";
			string tablePattern = @"([A-Z]+\d+[A-Z]+\d+)\:([A-Z]+\d+[A-Z]+\d+)";
			string cellPattern = @"([A-Z]+\d+[A-Z]+\d+)";
			string columnPattern = @"([A-Z]+\d+)\0";
			string columnsPattern = @"([A-Z]+\d+)\:([A-Z]+\d+)";

			// Order matters: the Table pattern (two R1C1-style cells joined by ':') is tried
			// before the looser Column, Columns and Cell patterns, which would also match parts of
			// a table string.
			if (ParseForPattern(workbookPattern + tablePattern, ExcelRangeMode.Table)) return true;
			if (ParseForPattern(workbookPattern + columnPattern, ExcelRangeMode.Column)) return true;
			if (ParseForPattern(workbookPattern + columnsPattern, ExcelRangeMode.Columns)) return true;
			if (ParseForPattern(workbookPattern + cellPattern, ExcelRangeMode.Cell)) return true;
			return false;
		}

		/// <summary>
		/// Выполняет парсинг строки, соответствующей регулярному выражению pattern
		/// </summary>
		/// <param name="pattern"></param>
		/// <param name="mode"></param>
		/// <returns></returns>
		private bool ParseForPattern(string pattern, ExcelRangeMode mode)
		{
			Regex regex = new Regex(pattern);
			Match match = regex.Match(_initString);

			if (match.Success)
			{
				GroupCollection gr = match.Groups;

				int k = 0;
				appID = gr[++k].Value;
				// The workbook path is the directory group plus the bracketed file name group, so
				// "C:\dir\" and "book.xls" give "C:\dir\book.xls".
				wbPath = gr[++k].Value + gr[++k].Value;
				sheetName = gr[++k].Value;

				switch (mode)
				{
					case ExcelRangeMode.Table:
						{
							topLeftCellName = gr[++k].Value;
							bottomRightCellName = gr[++k].Value;
							excelRangeMode = ExcelRangeMode.Table;
							break;
						}
					case ExcelRangeMode.Column:
						{
							// A single column like "C3" gets a row prefix on both ends ("R1C3",
							// "R2C3"), so every mode leaves both corner names set.
							topLeftCellName = "R1" + gr[++k].Value;
							// No increment here: the same column group is reused for the
							// bottom-right corner.
							bottomRightCellName = "R2" + gr[k].Value;
							excelRangeMode = ExcelRangeMode.Column;
							break;
						}
					case ExcelRangeMode.Columns:
						{
							topLeftCellName = "R1" + gr[++k].Value;
							bottomRightCellName = "R2" + gr[++k].Value;
							excelRangeMode = ExcelRangeMode.Columns;
							break;
						}
					case ExcelRangeMode.Cell:
						{
							topLeftCellName = gr[++k].Value;
							// A single cell uses the same name for both corners.
							bottomRightCellName = topLeftCellName;
							excelRangeMode = ExcelRangeMode.Cell;
							break;
						}
					default:
						{
							return false;
						}
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// Строка,записанная в файл конфигурации.
		/// Разбивает строку на элементы.
		/// </summary>
		/// <returns></returns>
		private bool ParseConfig()
		{
			// Config form is "path[sheet]!TopLeft:BottomRight#Field,Base"; LastIndexOf is used so
			// that separators inside the path are skipped.
			int i_hash = _initString.LastIndexOf("#");
			int i_colon = _initString.LastIndexOf(":");
			int i_excel = _initString.LastIndexOf("!");
			int i_square = _initString.LastIndexOf("]");
			int i_square1 = _initString.LastIndexOf("[");
			int i_comma = _initString.LastIndexOf(",");
			// A comma before the closing bracket belongs to the path or sheet name, not to the
			// base cell suffix.
			if (i_comma > 0 && i_comma < i_square)
				i_comma = -1;
			// The same holds for a '#' before the closing bracket, e.g. a folder "No #2".
			if (i_hash > 0 && i_hash < i_square)
				i_hash = -1;

			if (i_hash == -1)
				i_hash = i_comma;

			// fieldCellEnd is the end of the field cell name: the comma, or the whole string when there is
			// no comma; without '#' (i_hash is the comma) it gives an empty field cell name.
			int fieldCellEnd = (i_comma == -1) ? (_initString.Length) : Math.Max(i_comma, i_hash + 1);

			// A string without brackets is taken as a bare workbook path and counts as a
			// successful parse.
			if (i_square1 == -1 && i_square == -1)
			{				
				wbPath = _initString;
				return true;
			}

			if (i_excel == -1)
				return false;

			wbPath = _initString.Substring(0, i_square1);
			sheetName = _initString.Substring(i_square1 + 1, i_square - i_square1 - 1);
			baseCellName = "";
			if(i_comma > 0)
				baseCellName = _initString.Substring(i_comma + 1); 
			
			// A colon at or before '!' is not a range separator, so the address is one cell used
			// for both corners; it ends at the base cell's comma.
			if (i_colon == -1 || i_colon <= i_excel)
			{
				topLeftCellName = bottomRightCellName = _initString.Substring(i_excel + 1, ((i_comma == -1) ? _initString.Length : i_comma) - i_excel - 1);				
			}
			else
			{
				topLeftCellName = _initString.Substring(i_excel + 1, i_colon - i_excel - 1);
				if (i_hash == -1)
				{
					bottomRightCellName = _initString.Substring(i_colon + 1, _initString.Length - i_colon - 1);					
				}
				else
				{
					bottomRightCellName = _initString.Substring(i_colon + 1, i_hash - i_colon - 1);
					fieldCellName = _initString.Substring(i_hash + 1, fieldCellEnd - i_hash - 1);
				}
			}

			return true;
		}

		/// <summary>
		/// Выполняет парсинг строки xlsInitString
		/// </summary>
		/// <param name="pfrom"></param>
		/// <returns>true - парсинг прошел успешно</returns>
		public bool Parse(InitStringType pfrom)
		{
			_succeed = false;
			switch (pfrom)
			{
				case InitStringType.Clipboard:
					{
						_succeed = ParseClipboard();
						break;
					}
				case InitStringType.Config:
					{
						_succeed = ParseConfig();
						break;
					}
			}
			return _succeed;
		}

		/// <summary>
		/// Возвращает сообщение об ошибке, вызванной неверной строкой инициализации
		/// </summary>
		/// <returns></returns>
		public string GetParseErrorMessage()
		{
			if (_succeed)
				return null;

			// A clipboard string with "\0[name]...\0" that matched none of the range patterns
			// means the workbook has not been saved.
			if (IsFromNotSavedXls())
				return String.Format("Документ Excel '{0}' не сохранен. Сохраните документ и попробуйте еще раз.", GetNotSavedWorkbookName());

			return "Неверный формат данных при переносе или вставке из Excel.";
		}

		/// <summary>
		/// Возвращает имя не сохраненного документа Excel
		/// </summary>
		/// <returns></returns>
		private string GetNotSavedWorkbookName()
		{
			string pattern = @".+\0\[(.+)\].+\0.+";

			Regex regex = new Regex(pattern);
			Match match = regex.Match(_initString);

			if (match.Success)
				return match.Groups[1].Value;

			return null;
		}

		/// <summary>
		/// Содержится ли в строке вид выделения данных из не сохраненного документа Excel
		/// </summary>
		/// <returns></returns>
		private bool IsFromNotSavedXls()
		{
			string pattern = @".+\0\[.+\].+\0.+";

			Regex regex = new Regex(pattern);
			Match match = regex.Match(_initString);

			return match.Success;
		}

		/// <summary>
		/// Конструирует строку инициализации по входным данным
		/// </summary>
		/// <param name="type"></param>
		/// <param name="workbook"></param>
		/// <param name="sheet"></param>
		/// <param name="topLeftCell"></param>
		/// <param name="bottomRightCell"></param>
		/// <param name="fieldCell"></param>
		/// <returns></returns>
		public static string Build(InitStringType type, string workbook, string sheet, string topLeftCell, string bottomRightCell, string fieldCell)
		{
			return null;
		}
	}
}
