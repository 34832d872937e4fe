using System;
using DevExpress.Spreadsheet;

namespace Converter2010.Core.Excel
{
    /// <summary>
    /// Класс, предоставляющий методы для работы с диапазоном ячеек значений.
    /// </summary>
    public class ExcelCell : ExcelRangeWrapper
    {
        public ExcelCell
            (
                IExcelRangeAccessor excelRangeAccessor,
                ExcelRangeAddress excelRangeAddress
            ) : base (excelRangeAccessor, excelRangeAddress)
        { }

        /// <summary>
        /// Ячейка, с которой производятся управляющие действия.
        /// </summary>
        private Cell Cell
        {
            // Index 0 is the top-left cell of the wrapped range, which for a single-cell range is
            // the cell itself.
            get { return Range[0]; }
        }

        /// <summary>
        /// Получить значение ячейки.
        /// </summary>
        /// <returns>Значение ячейки.</returns>
        public override string GetValue()
        {
            return GetValue(Cell);
        }

        /// <summary>
        /// Получить имя самой левой верхней ячейки диапазона.
        /// Для дипазона, состоящего из одной ячейки - ее имя.
        /// </summary>
        /// <returns>Имя ячейки.</returns>
        public override string GetName()
        {
            return ExcelRangeAddress.TopLeftCellName;
        }

        /// <summary>
        /// With one cell, the current cell never moves, so its name is always the range name.
        /// </summary>
        public override string GetCurrentCellName()
        {
            return GetName();
        }

        public override Cell GetCurrentCell()
        {
            return Cell;
        }
        public override RangeTypes RangeType
        {
            get { return RangeTypes.Cell; }
        }

        /// <summary>
        /// A single cell creates no temporary data, so there is nothing to release.
        /// </summary>
        public override void CleanTemporary()
        {
        }
    }
}
