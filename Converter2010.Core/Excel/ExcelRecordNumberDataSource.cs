/*
 * Reports the row span of the parent table's current record as the text "low-high" and tests
 * whether that span overlaps a given interval. Every row value comes from the parent's
 * GetMergedRowBounds, which throws unless the parent's address is a table.
 */
using System;
using System.Text.RegularExpressions;

namespace Converter2010.Core.Excel
{
	/// <summary>
	/// IRuleDataSource для поля Номер_Строки
	/// </summary>
	public class ExcelRecordNumberDataSource : IRuleDataSource
	{
		private readonly ExcelRuleDataSource _parentDataSource;

		public ExcelRecordNumberDataSource(ExcelRuleDataSource parentDataSource)
		{
			_parentDataSource = parentDataSource;
		}

		public string Name
		{
			get { return "Номер строки"; }
		}

		public string Path
		{
			get { return ""; }
		}

		public string ID
		{
			get { return "rowNumber"; }
		}

		public string GetValue()
		{
			int[] bounds = _parentDataSource.GetMergedRowBounds();
			return bounds[0] + "-" + bounds[1];
		}

		public ISrcDocument Document
		{
			get { return _parentDataSource.Document; }
		}

		public string GetCurrentCellName()
		{
			return "";
		}

		public object GetCurrentCell()
		{
			return null;
		}

		private static readonly Regex _intersectsWithRegex = new Regex("-");

		/// <summary>
		/// The interval is split on '-', so "3-7" gives low 3 and high 7, and text without a '-'
		/// makes parts[1] throw. With merged rows 5..9, rowLow 5 lies inside 3..7, so the result is
		/// true. The third test covers an interval that lies wholly inside the record's rows, such
		/// as 6-7.
		/// </summary>
		public bool IntersectsWith(string interval)
		{
			// Past the end there is no current record, so nothing can overlap.
			if (_parentDataSource.EOF)
				return false;

			string[] parts = _intersectsWithRegex.Split(interval);
			int low = int.Parse(parts[0]);
			int high = int.Parse(parts[1]);

			int[] mergedRowBounds = _parentDataSource.GetMergedRowBounds();
			int rowLow = mergedRowBounds[0];
			int rowHigh = mergedRowBounds[1];

			return ((low <= rowLow && rowLow <= high)
						|| (low <= rowHigh && rowHigh <= high)
						|| (rowLow <= low && high <= rowHigh));
		}

		public void ChangeDocument(ISrcDocument newDoc)
		{ }

		public void CleanTemporary()
		{ }

		public event EventHandler Modified;

		public IRuleDataSource Clone(IRuleDataSource masterDataSource, Transformation tr)
		{
			throw new NotImplementedException();
		}
	}
}
