/*
 * Computes a numeric string for a spreadsheet cell from the cell to its right: that neighbour's
 * value when it is not merged, otherwise a share of the merged value.
 */
using System.Linq;
using Converter2010.Core;
using DevExpress.Spreadsheet;
using log4net;

namespace Converter2010.CSharpScripts
{
    public class Script
    {
        public string Run(DevExpress.Spreadsheet.Cell cell)
        {
            //#преобразование
            string result = "";
            double RealMass = cell.Value.NumericValue;
            //#область данных
            if(!cell[0, 1].IsMerged)
            {
                result = cell[0, 1].Value.NumericValue.ToString();
            }
            else
            {
            //#область штрафа и начисленного платежа
                double rangeMass = cell[0, 1].GetMergedRanges()[0][0].Value.NumericValue;
                double sumMass = cell[0, 1].GetMergedRanges()[0].Sum(c => c[0, -1].Value.NumericValue);
                // The share follows this cell's part of the left-hand column: a merged value of
                // 300, left cells summing 60 and this cell 20 give 300 / 60 * 20 = 100.
                result = ((rangeMass / sumMass) * RealMass).ToString();
            }

            return (result);
        }
    }



}
