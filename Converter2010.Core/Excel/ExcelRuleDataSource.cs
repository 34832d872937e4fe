/*
 * Binds one address on a sheet of an Excel document to a rule data source that reads either a
 * single field or a table of records. Assigning the address asks the document for a range wrapper,
 * and that wrapper then does the reading, cursor movement and EOF checks. The address setter also
 * clears the cached header names and raises NotifyFieldsRangeAddressChanged, then FieldsChanged
 * for tables only, then Modified. Table settings throw unless the address is a table, and they are
 * written to and read back from XML fragments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace Converter2010.Core.Excel
{
	public class ExcelRuleDataSource : ITableDataSource, ICustomSettingsSerializer, ISpreadsheetDataSource
	{
		private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		private ExcelSrcDocument _document;
		/// <summary>
		/// Обертка над диапазоном листа
		/// </summary>
		private ExcelRangeWrapper _excelRange;
		/// <summary>
		/// Адрес диапазона
		/// </summary>
		private ExcelRangeAddress _excelRangeAddress = ExcelRangeAddress.Empty;
		/// <summary>
		/// Адрес поменялся
		/// </summary>
		public event EventHandler NotifyFieldsRangeAddressChanged;

		/// <summary>
		/// Header names per field. GetFieldName fills this lazily, an address change resets it to
		/// null, and it can also be loaded from XML or edited through UpdateHeaderFieldName.
		/// </summary>
		private string[] _firstRecordValues;
		/// <summary>
		/// Первая запись содержит заголовки
		/// </summary>
		private bool _firstRecordIsHeader = true;
		/// <summary>
		/// Количество записей для выгрузки
		/// </summary>
		private int _recordsNumberToTransfer = 1;
		/// <summary>
		/// Выгружать сначала указанное количество записей
		/// </summary>
		private int? _firstRecordsToTransfer = null;
		/// <summary>
		/// Условия EOF
		/// </summary>
		private ExcelRangeWrapper.EOFCriteriaEnum _eofCriteria = ExcelRangeWrapper.EOFCriteriaEnum.EndOfData;

		public ExcelRuleDataSource(ExcelSrcDocument document, ExcelRangeAddress excelRangeAddress)
		{
			if (document == null) throw new ArgumentNullException("document");

			_document = document;
			// The address goes through the ExcelRangeAddress setter, so an empty address is
			// rejected there and the range wrapper is created before the EOF criteria below are
			// set.
			UpdateExcelRange(excelRangeAddress);
			// Column and Columns ranges read down to the end of the sheet rather than the end of
			// the data. The EOFCriteria setter throws unless the address is a table.
			if (excelRangeAddress.RangeMode == ExcelRangeMode.Column || excelRangeAddress.RangeMode == ExcelRangeMode.Columns)
				EOFCriteria = ExcelRangeWrapper.EOFCriteriaEnum.EndOfSheet;
		}

		/// <summary>
		/// Первая запись содержит заголовки
		/// </summary>
		public bool FirstRecordIsHeader
		{
			get { return _firstRecordIsHeader; }
			set
			{
				if (!IsTable()) throw new ConverterException("This is not a table datasource");
				// Switching the header flag changes what GetFieldName returns, so field listeners
				// are told before Modified is raised. Setting the same value raises nothing.
				if (_firstRecordIsHeader != value)
				{
					_firstRecordIsHeader = value;
					OnFieldsChanged(EventArgs.Empty);
					OnModified(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Количество записей для выгрузки
		/// </summary>
		public int RecordsNumberToTransfer
		{
			get { return _recordsNumberToTransfer; }
			set
			{
				if (!this.IsTable()) throw new ConverterException("This is not a table datasource");
				_recordsNumberToTransfer = value;
			}
		}

		/// <summary>
		/// Выгружать сначала указанное количество записей
		/// </summary>
		public int? FirstRecordsToTransfer
		{
			get { return _firstRecordsToTransfer; }
			set
			{
				if (!this.IsTable()) throw new ConverterException("This is not a table datasource");
				_firstRecordsToTransfer = value;
			}
		}

		/// <summary>
		/// Условия EOF
		/// </summary>
		public ExcelRangeWrapper.EOFCriteriaEnum EOFCriteria 
		{
			get { return _eofCriteria; }
			set
			{
				if (!IsTable()) throw new ConverterException("This is not a table datasource");
				// EOF criteria change only how far reading goes, not the field names, so only
				// Modified is raised.
				if (_eofCriteria != value)
				{
					_eofCriteria = value;
					OnModified(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Перемещает таблицу/поле на другой лист. Небезопасно!
		/// </summary>
		/// <param name="sheet"></param>
		public void ReplaceSheetUnsafe(string sheet)
		{
			// Writes the field directly, which skips the setter's empty and table/field checks,
			// leaves the header cache as it is and raises no events. Only the wrapper is fetched
			// again for the new sheet.
			_excelRangeAddress = new ExcelRangeAddress(
				sheet, 
				_excelRangeAddress.TopLeftCellName, 
				_excelRangeAddress.BottomRightCellName, 
				_excelRangeAddress.BaseCellName, 
				_excelRangeAddress.RangeMode);
			ExcelRange = _document.GetExcelRangeWrapper(_excelRangeAddress);
		}

		public ExcelRangeAddress ExcelRangeAddress
		{
			get { return _excelRangeAddress; }
			private set
			{
				if (this.ExcelRangeAddress != value)
				{
					// An empty address is refused only when it differs from the current one.
					if (value == ExcelRangeAddress.Empty)
						throw new ConverterException("Нельзя присвоить пустой адрес");

					// Once an address is set, a field address may not become a table address or
					// the reverse.
					if (_excelRangeAddress != ExcelRangeAddress.Empty
							&& _excelRangeAddress.IsTable() != value.IsTable())
						throw new ConverterException("Нельзя менять адрес поля на адрес таблицы и наоборот.");

					_excelRangeAddress = value;

					// Cached header names belong to the old range, so they are dropped and rebuilt
					// on the next GetFieldName.
					_firstRecordValues = null;

					// The old field count is taken before the wrapper is replaced, so a change can
					// be logged. For example, 5 columns before and 4 after gives a warning.
					int? fieldsCountOld = (ExcelRange != null && IsTable())
						? ExcelRange.GetFieldCount()
						: (int?)null;

					ExcelRange = _document.GetExcelRangeWrapper(_excelRangeAddress);

					if (fieldsCountOld != null && fieldsCountOld.Value != ExcelRange.GetFieldCount())
						logger.AddMessage(string.Format("В таблице {3} {0} различается количество полей. Было {1} стало {2}",
							this.Name, fieldsCountOld, ExcelRange.GetFieldCount(), this.Document.Name),
							LogMessageType.WarningMessage, LogMessageCreater.DocTransfer);

					OnNotifyFieldsRangeAddressChanged();
					if (_excelRangeAddress.IsTable())
						OnFieldsChanged(EventArgs.Empty);

					OnModified(EventArgs.Empty);
				}
				else
				{
					// When the address is unchanged, the wrapper is still fetched again.
					// ChangeDocument relies on this to bind the same address to the new document.
					ExcelRange = _document.GetExcelRangeWrapper(_excelRangeAddress);
				}
			}
		}

		protected virtual void OnNotifyFieldsRangeAddressChanged()
		{
			EventHandler handler = NotifyFieldsRangeAddressChanged;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		public ExcelRangeWrapper ExcelRange
		{
			get { return _excelRange; }
			private set { _excelRange = value; }
		}

		/// <summary>
		/// Обновляет адрес и поле ExcelRange
		/// </summary>
		/// <param name="excelRangeAddress">Диапазон в Excel</param>
		public void UpdateExcelRange(ExcelRangeAddress excelRangeAddress)
		{
			// изменение поля обновит сам excelRange
			ExcelRangeAddress = excelRangeAddress;
		}

		public void ShowInExcel()
		{
			_document.MakeRangeVisibleAndSelected(ExcelRangeAddress);
		}

		public string Name
		{
			get { return ExcelRange.GetName(); }
		}

		public string Path
		{
			// Builds "document[sheet]!name", the same shape that ExcelInitString.ParseConfig
			// splits at '[', ']' and '!'.
			get { return Document.ID + "[" + ExcelRangeAddress.SheetName + "]!" + Name; }
		}

		public string ID
		{
			get { return Path; }
		}

		/* Excel-specific методы */

		public int GetFieldCount()
		{
			return ExcelRange.GetFieldCount();
		}

		public string GetFieldValue(int fieldIndex)
		{
			return ExcelRange.GetFieldValue(fieldIndex);
		}

		internal string GetFieldName(int fieldIndex)
		{
			// With a header row, names come from the cache, which is filled on first use. Without
			// one, the wrapper supplies the column name.
			if (FirstRecordIsHeader)
			{
				if (_firstRecordValues == null)
					UpdateFirstRecordValues();
				return _firstRecordValues[fieldIndex];
			}
			else
				return ExcelRange.GetFieldName(fieldIndex);
		}

		internal string GetFieldNameFromStorage(int fieldIndex)
		{
			if (FirstRecordIsHeader)
			{
				// Reads the header from a fresh wrapper on every call, so it shows the sheet's
				// current text rather than cached or edited names.
				ExcelRangeWrapper ewr = _document.GetExcelRangeWrapper(ExcelRangeAddress);
				ewr.MoveFirst(_eofCriteria, _firstRecordIsHeader);
				return ewr.GetFieldValue(fieldIndex);
			}
			else
				return ExcelRange.GetFieldName(fieldIndex);
		}

		private void UpdateFirstRecordValues()
		{
			_firstRecordValues = new string[GetFieldCount()];
			// A separate wrapper is used, so the cursor of ExcelRange is not moved. An empty
			// header cell, or a range with no record, falls back to the wrapper's column name for
			// that field.
			ExcelRangeWrapper ewr = _document.GetExcelRangeWrapper(ExcelRangeAddress);
			ewr.MoveFirst(_eofCriteria, _firstRecordIsHeader);
			for (int i = 0; i < GetFieldCount(); i++)
			{
				if (!ewr.EOF && ewr.GetFieldValue(i) != "")
					_firstRecordValues[i] = ewr.GetFieldValue(i);
				else
					_firstRecordValues[i] = ewr.GetFieldName(i);
			}
		}

		internal void UpdateHeaderFieldName(int columnIndex, string newHeaderFieldName)
		{
			// The cache must already be filled, for example by GetFieldName. Otherwise the array
			// is null.
			_firstRecordValues[columnIndex] = newHeaderFieldName;
		}

		/// <summary>
		/// Возвращает имя столбца диапазона
		/// </summary>
		/// <param name="columnIndex"></param>
		/// <returns></returns>
		public string GetColumnName(int columnIndex)
		{
			return ExcelRange.GetFieldName(columnIndex);
		}

		public ISrcDocument Document
		{
			get { return _document; }
		}

		public void ChangeDocument(ISrcDocument newDoc)
		{
			if (newDoc == null)
			{
				throw new ArgumentNullException("newDoc", "newDoc is null.");
			}
			// Passing the current document does nothing. A different document closes the old one
			// first, and a document that is not an ExcelSrcDocument makes the cast throw.
			if (_document == newDoc)
			{
				return;
			}
			_document.Close();
			_document = (ExcelSrcDocument)newDoc;
			UpdateExcelRange(ExcelRangeAddress);
		}

		public bool EOF
		{
			get { return ExcelRange.EOF; }
		}

		public bool IsTable()
		{
			return ExcelRangeAddress.IsTable();
		}

		public string GetValue()
		{
			return ExcelRange.GetValue();
		}

		public string GetCurrentCellName()
		{
			return ExcelRange.GetCurrentCellName();
		}

		internal string GetCurrentCellName(int columnIndex)
		{
			 // Only valid when the wrapper is an ExcelTable; any other wrapper makes the cast
			 // throw.
			 return ((ExcelTable)ExcelRange).GetCurrentCellName(columnIndex);
		}

		public object GetCurrentCell()
		{
			return ExcelRange.GetCurrentCell();
		}

		internal object GetCurrentCell(int columnIndex)
		{
			return ((ExcelTable)ExcelRange).GetCurrentCell(columnIndex);
		}

		public IList<IRuleDataSource> GetFieldDataSources()
		{
			List<IRuleDataSource> rslt = new List<IRuleDataSource>();
			// The row-number source comes first, followed by one source per column index from 0 up
			// to the field count minus 1.
			rslt.Add(new ExcelRecordNumberDataSource(this));
			for (int i = 0; i < ExcelRange.GetFieldCount(); i++)
			{
				rslt.Add(new ExcelFieldRuleDataSource(this, i));
			}
			return rslt;
		}

		public void MoveFirst()
		{
			ExcelRange.MoveFirst(_eofCriteria, FirstRecordIsHeader);
			// The cursor starts on the header row, so one MoveNext places it on the first data
			// record.
			if (FirstRecordIsHeader)
			{
				MoveNext();
			}
		}

		public void MoveNext()
		{
			ExcelRange.MoveNext();
		}

		public IRuleDataSource CreateFieldRuleDataSource(string id)
		{
			int columnIndex;
			// Numeric ids are column indexes. "rowNumber" matches ExcelRecordNumberDataSource.ID,
			// so both kinds of source can be recreated from their ids.
			if (Int32.TryParse(id, out columnIndex))
			{
				return new ExcelFieldRuleDataSource(this, columnIndex);
			}
			else
			{
				if (id == "rowNumber")
				{
					return new ExcelRecordNumberDataSource(this);
				}
				else
				{
					throw new ConverterException("Can't create FieldRuleDataSource with ID=" + id);
				}
			}
		}

		public event EventHandler FieldsChanged;

		public event EventHandler Modified;

		protected virtual void OnFieldsChanged(EventArgs e)
		{
			if (FieldsChanged != null)
			{
				FieldsChanged(this, e);
			}
		}

		protected virtual void OnModified(EventArgs e)
		{
			if (Modified != null)
			{
				Modified(this, e);
			}
		}

		public string CustomSettingsToXML()
		{
			// A non-table source has no settings and yields an empty string, which
			// CustomSettingsFromXML also ignores.
			if (!IsTable())
			{
				return String.Empty;
			}

			StringBuilder xml = new StringBuilder();

			// Не очень хорошие символьные константы, но пока достаточно
			xml.AppendLine(new XElement("EOFCriteria", EOFCriteria).ToString());
			xml.AppendLine(new XElement("FirstRecordIsHeader", FirstRecordIsHeader).ToString());
			// Header names are written only when they are in use and have already been built.
			if (FirstRecordIsHeader && _firstRecordValues != null)
				xml.AppendLine(new XElement("FirstRecordValues",
					from val in _firstRecordValues
					select new XElement("Value", val)
					).ToString());
			xml.AppendLine(new XElement("RecordsNumberToTransfer", RecordsNumberToTransfer).ToString());
			if (FirstRecordsToTransfer != null)
				xml.Append(new XElement("FirstRecordsToTransfer", FirstRecordsToTransfer).ToString());

			// The wrapper's own settings are stored as the text content of one element, so their
			// markup is escaped here and returned as plain text by ReadString when read back.
			if (ExcelRange is ICustomSettingsSerializer)
			{
				xml.AppendLine(new XElement("ExcelRangeCustomSettings",
					((ICustomSettingsSerializer)ExcelRange).CustomSettingsToXML()).ToString());
			}

			return xml.ToString();
		}

		public void CustomSettingsFromXML(string xml)
		{
			if (!IsTable())
			{
				return;
			}

			XmlReaderSettings settings = new XmlReaderSettings();
			// Fragment conformance lets the reader accept the several top-level elements that
			// CustomSettingsToXML writes.
			settings.ConformanceLevel = ConformanceLevel.Fragment;
			System.IO.StringReader stringReader = new System.IO.StringReader(xml);
			XmlReader r = XmlReader.Create(stringReader, settings);
			// Values are applied through the public setters as they are read, so EOFCriteria and
			// FirstRecordIsHeader can raise their events during loading.
			while (r.Read())
			{
				switch (r.Name)
				{
					case "EOFCriteria":
						EOFCriteria = (ExcelRangeWrapper.EOFCriteriaEnum)Enum.Parse(typeof(ExcelRangeWrapper.EOFCriteriaEnum), r.ReadString());
						break;
					case "FirstRecordIsHeader":
						FirstRecordIsHeader = Boolean.Parse(r.ReadString());
						break;
					case "RecordsNumberToTransfer":
						RecordsNumberToTransfer = Convert.ToInt32(r.ReadString());
						break;
					case "FirstRecordsToTransfer":
						FirstRecordsToTransfer = Convert.ToInt32(r.ReadString());
						break;
					case "ExcelRangeCustomSettings":
						((ICustomSettingsSerializer)ExcelRange).CustomSettingsFromXML(r.ReadString());
						break;
					case "FirstRecordValues":
						{
							// ReadSubtree hands over the whole FirstRecordValues element, and each
							// Value child becomes one header name in document order.
							_firstRecordValues = XElement.Load(r.ReadSubtree()).Elements("Value").Select(e => e.Value).ToArray();
							break;
						}
				}
			}
		}

		public void CleanTemporary()
		{
			ExcelRange.CleanTemporary();
		}

		internal int[] GetMergedRowBounds()
		{
			// Row bounds exist only for tables; any other address throws.
			if (!IsTable()) throw new NotImplementedException();
			return ExcelRange.GetMergedRowBounds();
		}

		#region ISpreadsheetDataSource Members

		public string SourceFileName
		{
			get { return _document.ID; }
		}

		public string SourceSheetName
		{
			get { return ExcelRangeAddress.SheetName; }
		}

		public string RangeName
		{
			get { return ExcelRangeAddress.RangeName; }
		}

		#endregion

		#region ICloneable<IRuleSDataSource> Members

		public IRuleDataSource Clone(IRuleDataSource masterDataSource, Transformation tr)
		{
			ExcelSrcDocument doc = Document as ExcelSrcDocument;
			// The clone has the same document and address, and table settings are copied through
			// the setters. The header-name array is shared by reference, so UpdateHeaderFieldName
			// on either instance changes both.
			ExcelRuleDataSource rslt = new ExcelRuleDataSource(doc, ExcelRangeAddress);
			if (IsTable())
			{
				rslt.EOFCriteria = EOFCriteria;
				rslt.FirstRecordIsHeader = FirstRecordIsHeader;
				rslt._firstRecordValues = _firstRecordValues;
				rslt.RecordsNumberToTransfer = _recordsNumberToTransfer;
				rslt.FirstRecordsToTransfer = _firstRecordsToTransfer;
			}
			return rslt;
		}

		#endregion

	}
}
