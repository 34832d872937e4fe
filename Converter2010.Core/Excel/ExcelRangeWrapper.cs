/*
 * Base wrapper over a worksheet range, addressed by an ExcelRangeAddress and resolved through an
 * IExcelRangeAccessor. CreateExcelRange returns an ExcelTable for table addresses and an ExcelCell
 * otherwise. Range and Sheet are fetched from the accessor on every access rather than cached.
 * Cell text is read through GetValue, which follows merged cells to their first cell and formats
 * date-time values. The navigation and field members declared here are virtual, for the derived
 * range types.
 */
using System;
using System.Linq;
using DevExpress.Spreadsheet;

namespace Converter2010.Core.Excel
{
    public abstract class ExcelRangeWrapper
    {
        public enum EOFCriteriaEnum
        {
            EndOfRange, // Конец Отведенного Диапазона
            EndOfData, // Конец Данных
            EndOfSheet // Конец Листа
        }

        public enum RangeTypes
        {
            Cell,
            Table
        }

        public abstract RangeTypes RangeType { get; }
        public abstract void CleanTemporary();

        protected ExcelRangeAddress ExcelRangeAddress
        {
            get { return _excelRangeAddress; }
        }

        private readonly ExcelRangeAddress _excelRangeAddress = ExcelRangeAddress.Empty;

        /// <summary>
        /// Shared accessor that turns the stored address into live Range and Worksheet objects.
        /// </summary>
        private readonly IExcelRangeAccessor _excelRangeAccessor;

        protected ExcelRangeWrapper(IExcelRangeAccessor excelRangeAccessor,
                                    ExcelRangeAddress excelRangeAddress)
        {
            _excelRangeAccessor = excelRangeAccessor;
            _excelRangeAddress = excelRangeAddress;
        }

        public static ExcelRangeWrapper CreateExcelRange(IExcelRangeAccessor excelRangeAccessor,
                                                         ExcelRangeAddress excelRangeAddress)
        {
            if (excelRangeAddress.IsTable())
                return new ExcelTable(excelRangeAccessor,
                                      excelRangeAddress);

            return new ExcelCell(excelRangeAccessor,
                                 excelRangeAddress);
        }

        /// <summary>
        /// Resolved through the accessor on each read, so it reflects the workbook as it is at that
        /// moment.
        /// </summary>
        protected Range Range
        {
            get { return _excelRangeAccessor.GetRange(_excelRangeAddress); }
        }

        protected Worksheet Sheet
        {
            get { return _excelRangeAccessor.GetSheet(_excelRangeAddress); }
        }

        protected string GetValue(Cell cell)
        {
            // A merged cell reads the value of the first cell of its first merged range, so every
            // cell in a merged block returns the same text.
            if (cell.IsMerged)
            {
                return GetValueCore(cell.GetMergedRanges()[0][0]);
            }
            return GetValueCore(cell);
        }

        private string GetValueCore(Cell cell)
        {
            if (cell.Value.IsDateTime)
            {
                DateTime dateTime = cell.Value.DateTimeValue;
                // OLE Automation date values below 1 have no day part, so only the time is shown.
                // Example: 0.5 is noon and prints as a long time string; 45000.5 prints as a short
                // date, dropping the time. Both formats follow the current culture.
                if (dateTime.ToOADate() < 1)
                    return dateTime.ToLongTimeString();
                else
                    return dateTime.ToShortDateString();
            }
            // Other values use the string form of the cell value.
            return cell.Value.ToString();
        }

        /// <summary>
        /// Calling this or the virtual members below on a type that does not override them throws
        /// NotImplementedException.
        /// </summary>
        public virtual void MoveFirst(EOFCriteriaEnum EOFCriteria, bool firstRecordIsHeader)
        {
            throw new NotImplementedException();
        }

        public virtual void MoveNext()
        {
            throw new NotImplementedException();
        }

        public virtual bool EOF
        {
            get
            {
                throw new NotImplementedException();
            }
            protected set
            {
                throw new NotImplementedException();
            }
        }

        public virtual int GetFieldCount()
        {
            throw new NotImplementedException();
        }

        public virtual string GetFieldValue(int fieldIndex)
        {
            throw new NotImplementedException();
        }

        public virtual string GetFieldName(int fieldIndex)
        {
            throw new NotImplementedException();
        }

        public virtual string GetName()
        {
            throw new NotImplementedException();
        }

        public virtual string GetValue()
        {
            throw new NotImplementedException();
        }

        public virtual string GetCurrentCellName()
        {
            throw new NotImplementedException();
        }

        public virtual Cell GetCurrentCell()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// some crazy method required by table Enhancer.
        /// see PossibleKvitReceiver_250602MS.xml
        ///           <RuleEnhancedTable>
        ///             <TableName>ВыборкаСведенияОбЭлектронномПисьме</TableName>
        ///             <TableStart>2</TableStart>
        ///             <AppendRecRowsToIt>3</AppendRecRowsToIt>
        ///             <RecEnhanceTypeEntity>1</RecEnhanceTypeEntity>
        ///             <RecEnhanceTypeValue>(MergedRowBounds+1)+1-AppendedRecRows.Count</RecEnhanceTypeValue>
        ///           </RuleEnhancedTable>
        /// </summary>
        /// <returns>Array[0..1] where:<br></br>
        /// [0] is row index from  0 to (RowCount-1) - start index.<br></br>
        /// [1] is row index from  0 to (RowCount-1) - end index.</returns>
        internal virtual int[] GetMergedRowBounds()
        {
            throw new NotImplementedException();
        }
    }

}
