/*
 * Holds a work month as separate year and month fields, plus a WorkPeriodStat created with this
 * period. Year and Month validate their ranges and raise PeriodChanged. Setting either to 0
 * empties both fields, replaces the statistics and reports "WorkPeriod". SetPeriod writes both
 * fields without range checks and notifies only when the resulting Period differs.
 */
using System;
using System.ComponentModel;

namespace MiriDor.Calendar.Types
{
	public class WorkPeriod
	{
		private int _Year;
		private int _Month;

		private WorkPeriodStat statistic;

		private PropertyChangedEventHandler onPeriodChanged;
		protected virtual void OnPeriodChanged(PropertyChangedEventArgs e)
		{
			onPeriodChanged?.Invoke(this, e);
		}
		public event PropertyChangedEventHandler PeriodChanged
		{
			add
			{
				onPeriodChanged += value;
			}
			remove
			{
				onPeriodChanged -= value;
			}
		}

		private PropertyChangedEventHandler onStatisticChanged;
		protected virtual void OnStatisticChanged(PropertyChangedEventArgs e)
		{
			onStatisticChanged?.Invoke(this, e);
		}
		public event PropertyChangedEventHandler StatisticChanged
		{
			add
			{
				onStatisticChanged += value;
			}
			remove
			{
				onStatisticChanged -= value;
			}
		}

		public WorkPeriod()
		{
			statistic = new WorkPeriodStat(this);
		}

		public WorkPeriod(int year, int month) : this()
		{
			if (year < 1752 || year > 9999)
			{
				throw new ArgumentException("Часы должны быть в диапазоне от 1752 до 9999");
			}

			if (month <= 0 || month > 12)
			{
				throw new ArgumentException("Месяц должны быть в диапазоне от 1 до 12");
			}

			_Year = year;
			_Month = month;
		}

		public WorkPeriodStat Statistic
		{
			get
			{
				return statistic;
			}
			set
			{
				// This uses the != operator on WorkPeriodStat, so StatisticChanged fires only when
				// that comparison reports a different value.
				bool changed = statistic != value;

				statistic = value;

				if (changed)
				{
					OnStatisticChanged(new PropertyChangedEventArgs("WorkStatistic"));
				}
			}
		}

		public int Year
		{
			get
			{
				return _Year;
			}
			set
			{
				// 0 resets both fields and the statistics, and notifies even when the year was
				// already 0.
				if (value == 0)
				{
					_Year = 0;
					_Month = 0;
					ClearStatistic();
					OnPeriodChanged(new PropertyChangedEventArgs("WorkPeriod"));
				}
				else if (value >= 1752 && value <= 9999)
				{
					if (_Year != value)
                    {
						_Year = value;
						OnPeriodChanged(new PropertyChangedEventArgs("Year"));
					}
				}
				else
				{
					throw new ArgumentException("Часы должны быть в диапазоне от 1752 до 9999");
				}
			}
		}
		public int Month
		{
			get
			{
				return _Month;
			}
			set
			{
				if (value == 0)
				{
					// Unlike Year, setting 0 does nothing here when the month is already 0, even
					// if a year is still set.
					if (_Month != value)
					{
						_Month = 0;
						_Year = 0;
						ClearStatistic();
						OnPeriodChanged(new PropertyChangedEventArgs("WorkPeriod"));
					}
				}
				else if (value > 0 && value <= 12)
				{
					if (_Month != value)
					{
						_Month = value;
						OnPeriodChanged(new PropertyChangedEventArgs("Month"));
					}
				}
				else
				{
					throw new ArgumentException("Месяц должны быть в диапазоне от 1 до 12");
				}
			}
		}


		public void SetPeriod(int year, int month)
        {
			// Period builds a new MonthDate on every read, so the comparison below uses
			// MonthDate's != and compares year and month.
			MonthDate oldPeriod = Period;
			_Year = year;
			_Month = month;

			if (Period != oldPeriod)
			{
				OnPeriodChanged(new PropertyChangedEventArgs("WorkPeriod"));
			}
		}

		public MonthDate Period
		{
			get
			{
				// A non-positive value in either field yields an empty MonthDate.
				if (_Year <= 0 || _Month <= 0)
				{
					return new MonthDate();
				}

				return new MonthDate(_Year, _Month);
			}
		}

		public bool IsEmpty
        {
			get
			{
				// Reading IsEmpty changes state: a half-filled period is cleared and given new
				// statistics through the Statistic setter.
				if (_Year == 0 || _Month == 0)
				{
					_Month = 0;
					_Year = 0;
					Statistic = new WorkPeriodStat(this);
				}

				return Year == 0;
			}
		}

		public void ClearStatistic()
        {
			Statistic = new WorkPeriodStat(this);
		}

		public void Reset()
		{
			_Month = 0;
			_Year = 0;
			Statistic = new WorkPeriodStat(this);
			OnPeriodChanged(new PropertyChangedEventArgs("WorkPeriod"));
		}
	}
}
