/*
 * Holds one row of right and wrong answer counts for a day, month or year, and builds a chart
 * label from YEAR and DATE according to DataType. The label is kept once built; if no label can be
 * built, null is returned and the build is tried again on the next read.
 */
using System;
using System.Globalization;

namespace Chinese
{
	public class HistoryData
	{
		string key;

		#region SQLite fields

		public long COMBINED { get; set; }

		public int YEAR { get; set; }

		public long DATE { get; set; }

		public long RIGHT { get; set; }
		public long WRONG { get; set; }
		public ChartDataType DataType { get; set; }

		#endregion

		public int HISTORY_YEAR { get; set; }
		public long HISTORY_DAY { get; set; }
		public int HISTORY_MONTH { get; set; }
		public long DRAWN_RIGHT { get; set; }
		public long DRAWN_WRONG { get; set; }
		public long PINYIN_RIGHT { get; set; }
		public long PINYIN_WRONG { get; set; }
		public double HISTORY_TIME { get; set; }

		public string Key
		{
			get
			{
				if (key == null)
				{
					if (DataType == ChartDataType.Day)
					{
						try
						{
							// For Day, DATE is read as DateTime ticks; a value outside DateTime's
							// range throws here and the catch leaves key null.
							var date = new DateTime(DATE);
							key = date.Day.ToString() + " " + new DateTime(DATE).ToString("MMM", CultureInfo.InvariantCulture) + ".\r\n" + YEAR.ToString();
						}
						catch
						{
						}
					}
					else if (DataType == ChartDataType.Month)
					{
						// For Month, DATE holds the month number 1 to 12, so DATE 3 gives "Mar."
						// followed by a line break and YEAR.
						key = new DateTime(YEAR, (int)DATE, 1).ToString("MMM", CultureInfo.InvariantCulture) + ".\r\n" + YEAR.ToString();
					}
					else if (DataType == ChartDataType.Year)
					{
						key = YEAR.ToString();
					}
				}

				return key;
			}
		}
	}
}
