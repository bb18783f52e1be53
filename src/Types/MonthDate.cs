/*
 * Represents a calendar month as a year and month pair, where 0 in either field means empty, with
 * change notification and ordering. The Month and Year setters validate their input and raise
 * PropertyChanged under their own names. SetValue and Clear raise it under "MonthDate". ToString
 * gives the culture's month name and the year, and Parse reads that form back. Equality and the
 * comparison operators look only at year and month.
 */
using System;
using System.ComponentModel;
using MiriDor.Info;

namespace MiriDor.Calendar.Types
{
	[Serializable]
	[TypeConverter(typeof(MonthConverter))]
	public class MonthDate : INotifyPropertyChanged
    {
		/// <summary>
		/// GetText returns this for a null MonthDate. An empty but non-null MonthDate gives
		/// ToString's empty string instead.
		/// </summary>
		public static readonly string EmptyString = "Месяц";
		private int month;
		private int year;

		public static string GetText(MonthDate month)
        {
			if (month != null)
            {
				return month.ToString();
            }

			return EmptyString;
        }

		public static MonthDate Now
        {
			get
            {
				return new MonthDate(DateTime.Now);
            }
        }

		private PropertyChangedEventHandler onPropertyChanged;
		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			onPropertyChanged?.Invoke(this, e);
		}
		public event PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				onPropertyChanged += value;
			}
			remove
			{
				onPropertyChanged -= value;
			}
		}

		public MonthDate() { }
		public MonthDate(DateTime date)
		{
			month = date.Month;
			year = date.Year;
		}
		public MonthDate(int year, int month)
		{
			this.year = year;
			this.month = month;
		}

		public bool IsEmpty()
        {
			return year == 0 || month == 0;
        }

		public DateTime? LastDayMonth()
        {
			if (year != 0 && month != 0)
            {
				return new DateTime(year, month, DateTime.DaysInMonth(year, month));
			}

			return null;
        }

		public DateTime? FirstDayMonth()
		{
			if (year != 0 && month != 0)
			{
				return new DateTime(year, month, 1);
			}

			return null;
		}

		public string UFirstDayMonth()
		{
			if (year != 0 && month != 0)
			{
				// The result is month/1/year between # signs, month first and without zero
				// padding. An empty value gives an empty string.
				return $"#{month}/1/{year}#";
			}

			return string.Empty;
		}

		public string ULastDayMonth()
		{
			if (year != 0 && month != 0)
			{
				return $"#{month}/{DateTime.DaysInMonth(year, month)}/{year}#";
			}

			return string.Empty;
		}

		[Description("Месяц, Integer")]
		[RefreshProperties(RefreshProperties.All)]
		public int Month
		{
			get
			{
				return month;
			}
			set
			{
				// 0 empties both fields through Clear. Values 1 to 12 update and notify only on a
				// change, and anything else throws NotSupportedException.
				if (value == 0)
				{
					Clear();
				}
				else if (value >= 1 && value <= 12)
				{
					if (month != value)
					{
						month = value;
						OnPropertyChanged(new PropertyChangedEventArgs("Month"));
					}
				}
				else
					throw new NotSupportedException("Месяца //" + value.ToString() + "// не существует");
			}
		}

		[Description("Год, Integer")] 
		[RefreshProperties(RefreshProperties.All)]
		public int Year
		{
			get
			{
				return year;
			}
			set
			{
				// This setter accepts 1753 to 9999, while SetValue has its own bounds. 0 clears
				// both fields.
				if (value == 0)
				{
					Clear();
				}
				else if (value >= 1753 && value <= 9999)
				{
					if (year != value)
					{
						year = value;
						OnPropertyChanged(new PropertyChangedEventArgs("Year"));
					}
				}
				else
					throw new NotSupportedException("Год //" + value.ToString() + "// не поддерживается");
			}
		}

		public void AddMonth(int month)
        {
			if (month == 0)
				return;

			if (month > 0)
			{
				int newMonth = this.month + month;
				// Staying within the year goes through the Month setter, so this case notifies as
				// "Month".
				if (newMonth <= 12)
				{
					Month = newMonth;
					return;
				}

				// Month 11 plus 3 gives 14, which carries one year and sets month 2. Month 10 plus
				// 14 gives 24, which splits into 2 years and month 0, then becomes month 12 with 1
				// year.
				int valueYear = (int)Math.Truncate(newMonth / 12.0M);
				int valueMonth = newMonth - valueYear * 12;

				if (valueMonth == 0)
                {
					valueMonth = 12;
					valueYear--;
                }

				SetValue(year + valueYear, valueMonth);
			}
            else
            {
				int newMonth = this.month + month;
				if (newMonth > 0)
				{
					SetValue(year, newMonth);
				}
				else if (newMonth == 0)
				{
					SetValue(year - 1, 12);
				}
				else
				{
					// Month 3 minus 5 gives -2, so valueYear is 0-1 = -1 and valueMonth is 2,
					// which lands on month 10 of the previous year. A result of -12 gives month 12
					// two years back.
					int valueYear = (int)Math.Truncate(newMonth / 12.0M) - 1;
					int valueMonth = Math.Abs(newMonth % 12);

					SetValue(year + valueYear, 12 - valueMonth);
				}
			}
		}

		public void AddYear(int year)
        {
			if (year == 0)
				return;

			int newYear = this.year + year;
			SetValue(newYear, month);
		}

		public void SetValue(int year, int month)
		{
			if (this.month != month || this.year != year)
			{
				// Input outside these bounds (month 1 to 12, year strictly between DateTime's
				// first and last year) is ignored silently, with no notification.
				if (month > 0 && month < 13 && year > DateTime.MinValue.Year && year < DateTime.MaxValue.Year)
				{
					this.month = month;
					this.year = year;

					OnPropertyChanged(new PropertyChangedEventArgs("MonthDate"));
				}
			}
		}

		public void SetValue(DateTime date)
        {
			SetValue(date.Year, date.Month);
        }

		[Description("Дата месяц, строка")]
		[RefreshProperties(RefreshProperties.All)]
		public override string ToString()
        {
			if (Year != 0 && Month != 0)
			{
				return string.Format("{0} {1}", DateAndTime.MonthName(month), year.ToString());
			}

			return string.Empty;
		}

		public static MonthDate Parse(string str)
		{
			if (string.IsNullOrEmpty(str))
				return new MonthDate();

			// The string is split only at the first space. A missing year part throws
			// IndexOutOfRangeException, and a non-numeric year throws from int.Parse.
			string[] items = str.Split(" ".ToCharArray(), 2);

			// GetMonthId is zero-based and returns -1 for an unknown name, so month is 0 in that
			// case.
			int month = DateAndTime.GetMonthId(items[0]) + 1;
			if (!month.Between<int>(1, 12))
            {
				throw new ArgumentException("No correct name Month");
			}

			return new MonthDate(int.Parse(items[1]), month);
		}

		public MonthDate Next()
        {
			// This goes through DateTime, so an empty MonthDate throws instead of stepping.
			return new MonthDate(new DateTime(year, month, 1).AddMonths(1));
		}
		public MonthDate Back()
		{
			return new MonthDate(new DateTime(year, month, 1).AddMonths(-1));
		}

		public override bool Equals(object obj)
        {
			bool result = false;

			// A null or non-MonthDate argument reaches the cast below, which throws, and the catch
			// turns that into false.
			try
			{
				if (obj == null)
				{
					if (this.month != 0 || this.year != 0)
					{
						result = false;
					}
				}
				if (obj != null && obj.GetType() != typeof(MonthDate))
				{
					result = false;
				}
				if (((MonthDate)obj).Month == this.month && ((MonthDate)obj).Year == this.year)
				{
					result = true;
				}
			}
			catch
			{
				result = false;
			}

			return result;
		}

		public override int GetHashCode()
        {
			// The hash comes from ToString, so it depends on the current culture's month names.
			return ToString().GetHashCode();
		}

		public void Clear()
        {
			if (year != 0 || month != 0)
			{
				year = 0;
				month = 0;
				OnPropertyChanged(new PropertyChangedEventArgs("MonthDate"));
			}
		}

		public static bool operator ==(MonthDate left, MonthDate right)
		{
			// Two nulls are equal, and a null is never equal to a non-null.
			if (ReferenceEquals(left, null) && ReferenceEquals(right, null))
            {
				return true;
            }

			if (!ReferenceEquals(left, null) && !ReferenceEquals(right, null))
			{
				return (left.Year == right.Year) && (left.Month == right.Month);
			}

			return false;
		}

		public static bool operator !=(MonthDate left, MonthDate right)
		{
			return !(left == right);
		}

		public static bool operator <(MonthDate left, MonthDate right)
		{
			// The ordering operators return false whenever either side is null.
			if (!ReferenceEquals(left, null) || !ReferenceEquals(right, null))
			{
				if (!ReferenceEquals(left, null) && !ReferenceEquals(right, null))
				{
					return (left.Year < right.Year) || (left.Year == right.Year && left.Month < right.Month);
				}
			}

			return false;
		}
		public static bool operator <=(MonthDate left, MonthDate right)
		{
			return left == right || left < right;
		}

		public static bool operator >(MonthDate left, MonthDate right)
		{
			if (!ReferenceEquals(left, null) || !ReferenceEquals(right, null))
			{
				if (!ReferenceEquals(left, null) && !ReferenceEquals(right, null))
				{
					return (left.Year > right.Year) || (left.Year == right.Year && left.Month > right.Month);
				}
			}

			return false;
		}

		public static bool operator >=(MonthDate left, MonthDate right)
		{
			return left == right || left > right;
		}
    }
}
