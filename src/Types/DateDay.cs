using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Windows.Forms.Design;


namespace MiriDor.Calendar.Types {
    /// <summary>
    /// Класс дня для календаря похоже на дату но без указания года
    /// </summary>
    [Serializable]
	[TypeConverter(typeof(DayConverter))]
	[RefreshProperties(System.ComponentModel.RefreshProperties.All)]
	[Category("Data")]
	[Description("Класс день, DateDay")]
	[ComVisible(true)]
	public class DateDay : IEquatable<DateDay>, IComparable<DateDay>, ISerializable {

        #region ПОЛЯ
        private int _Day;
		private Months _Month;
		private string _Name;
		/// <summary>
		/// A day has no year: its limits are those of this leap year, so 29 February is a day.
		/// </summary>
		internal const int LeapYear = 2000;
		#endregion

		#region СОБЫТИЯ
        private EventHandler onValueChanged;
		protected virtual void OnValueChanged(EventArgs e) {
			this.onValueChanged?.Invoke(this, e);
		}
		public event EventHandler ValueChanged {
			add {
				this.onValueChanged += value;
			}
			remove {
				this.onValueChanged -= value;
			}
		}

		private DayCancelEventHandler onValidating;
		protected virtual void OnValidating(DayCancelEventArgs e) {
			this.onValidating?.Invoke(this, e);
		}
		public event DayCancelEventHandler Validating {
			add {
				this.onValidating += value;
			}
			remove {
				this.onValidating -= value;
			}
		}
		#endregion

		#region КОНСТРУКТОРЫ
		public DateDay() {
			// Default is today's day and month, read from one Now.
			DateTime now = DateTime.Now;
			_Day = now.Day;
			_Month = (Months)now.Month;
			_Name = string.Empty;
		}
		public DateDay(int day, int month) : this(day, month, "") { }
		public DateDay(int day, int month, string desc) {
			int maxDay;
            if (month >= 1 && month <= 12) {
				maxDay = DateTime.DaysInMonth(LeapYear, month);
			}
            else {
				throw new ArgumentException("Номер месяца должен быть в диапазоне от 1 до 12");
			}
			if(day < 1 || day > maxDay) {
				throw new ArgumentException(string.Format("День должен быть в диапазоне от 1 до {0}", maxDay));
			}
            _Month = (Months)month;
			_Day = day;
			_Name = desc;
		}
		/// <summary>
		/// An unparsable string leaves the fields at their defaults: day 0, month 0 and a null
		/// name.
		/// </summary>
		public DateDay(string str) {
			if(TryParse(str, out DateDay result)) {
				_Day = result._Day;
				_Month = result._Month;
				_Name = result.Description;
			}
		}
		public DateDay(DateTime date, string name) {
			_Day = date.Day;
			_Month = (Months)date.Month;
			_Name = name;
		}
		public DateDay(DateTime date) : this(date, "") { }
		protected DateDay(SerializationInfo info, StreamingContext context) {
			if(info == null) {
				return;
			}
			// Keys must match those written in GetObjectData; the month is stored as an int.
			_Day = (int)info.GetValue("Day", typeof(int));
			_Month = (Months)info.GetValue("Months", typeof(int));
			_Name = (string)info.GetValue("Name", typeof(string));
		}
		#endregion

		public virtual void GetObjectData(SerializationInfo info, StreamingContext context) {
			if(info == null) {
				return;
			}
			info.AddValue("Day", _Day, typeof(int));
			info.AddValue("Months", (int)_Month, typeof(int));
			info.AddValue("Name", _Name, typeof(string));
		}

		public static string DateDayCode(DateTime date) {
            return string.Format("{0}.{1}", date.Day, date.Month);
		}

		public string Text() {
			return ToString();
		}

		/// <summary>
		/// преобразует строку в класс DateDay
		/// </summary>
		/// <remarks>при неудачном форматировании вернёт null</remarks>
		/// <param name="str">строка с данными о дне. формат д.м.и, где д. день,м. месяц,и. имя, день и месяц - обязательные значения</param>
		/// <param name="dateDay">выходной параметр, день</param>
		/// <returns>возвращает удачно прочитанно данные в строке или нет</returns>
		public static bool TryParse(string str, out DateDay dateDay) {
            dateDay = null;
			if(string.IsNullOrEmpty(str)) {
				return false;
			}

			// The name is all that follows the second dot, dots included.
			string[] strs = str.Split(".".ToCharArray(), 3);
			if(strs.Length < 2) {
				return false;
			}
            string text = string.Empty;
			if(!int.TryParse(strs[0], out int day)) {
				return false;
			}
			if(!int.TryParse(strs[1], out int month)) {
				return false;
			}
			if(strs.Length > 2) {
				text = strs[2];
			}
			if(!Correct(day, month)) {
				return false;
			}
			dateDay = new DateDay(day, month, text);
			return true;
		}
		/// <summary>
		/// преобразует строку в класс DateDay
		/// </summary>
		/// <remarks>при неудачном форматировании вернёт null</remarks>
		/// <param name="value">строка с данными о дне. формат д.м.и, где д. день,м. месяц,и. имя, день и месяц - обязательные значения</param>
		/// <returns>возвращает экземпляр DateDay, иначе null</returns>
		public static DateDay Parse(string value) {
			if(string.IsNullOrEmpty(value)) {
				throw new Exception("Value is null or empty");
			}
            string[] d_m = value.Split(".".ToCharArray());
            if(d_m.Length < 2) {
                throw new ArgumentException("День в формате <Day>.<Month>");
            }
            if(!int.TryParse(d_m[1], out int month)) {
                throw new ArgumentException("Mесяц должен быть в числовом формате");
            }
            if (!int.TryParse(d_m[0], out int day)) {
                throw new ArgumentException("День должен быть в числовом формате");
            }
            if(month < 1 || month > 12) {
				throw new ArgumentException("Номер месяца должен быть в диапазоне от 1 до 12");
			}

			int daysInMonth = DateTime.DaysInMonth(LeapYear, month);
			if(day >= 1 && day <= daysInMonth) {
                return new DateDay(day, month);
			}
            throw new ArgumentException(string.Format("День должен быть в диапазоне от 1 до {0}", daysInMonth));
		}
		public override string ToString() {

            return string.Join(" ", new string[3] {
				_Day.ToString(),
                DateAndTime.Month((int)Month),
				Description
				});
		}

		/// <summary>
		/// возвращает код дата в формате Day.Month
		/// </summary>
		public string Code {
			get {
				// Code drives equality and hashing, so days differing only in description are
				// equal.
				return string.Format("{0}.{1}", _Day, (int)_Month);
			}
		}

        #region Сравнение структур
        /// <summary>
		/// проверят возможность создания даты без указания года
		/// </summary>
		/// <remarks>для этого вычисляется количество дней за тот или иной месяц</remarks>
		/// <param name="NumDay">номер Дня</param>
		/// <param name="NumMonth">номер Месяца</param>
		/// <returns></returns>
		private static bool Correct(int NumDay, int NumMonth) {
			if(NumMonth < 1 || NumMonth > 12) {
				return false;
			}			

			int daysInMonth = DateTime.DaysInMonth(LeapYear, NumMonth);
			return NumDay >= 1 && NumDay <= daysInMonth;
		}

		/// <summary>
		/// встроенная функция сравнения
		/// </summary>
		/// <remarks>используется для списка или массива</remarks>
		/// <param name="other">другой день типа DateDay</param>
		public int CompareTo(DateDay other) {
			return DayComparer.Compare(this, other);
		}

		/// <summary>
		/// определяет равенства данного типа с аргументом
		/// </summary>
		public bool Equals(DateDay other) {
			if(other is null) {
				return false;
			}
			return this.GetHashCode() == other.GetHashCode();
		}

		public override bool Equals(object obj) {
			return obj != null && obj is DateDay && GetHashCode() == ((DateDay)obj).GetHashCode();
		}

		public override int GetHashCode() {
			return Code.GetHashCode();
		}
		#endregion

		/// <summary>
		/// сравнивает равенство 2-х структур <seealso cref="DateDay"/>
		/// </summary>
		public static bool operator ==(DateDay left, DateDay right) {
			if (left is null || right is null) {
				return left is null && right is null;
			}
			return left.Code == right.Code;
		}
		public static bool operator !=(DateDay left, DateDay right) {
			return !(left == right);
		}
		public static bool operator <(DateDay left, DateDay right) {
			// The same ordering as CompareTo: by month, then by day.
			return left is not null && right is not null && DayComparer.Compare(left, right) < 0;
		}
		public static bool operator >(DateDay left, DateDay right) {
			return left is not null && right is not null && DayComparer.Compare(left, right) > 0;
		}

		#region БИБЛИОТЕЧНЫЕ СВОЙСТВА
		/// <summary>
		/// номер месяца в диапазоне от 1 .. 12
		/// </summary>
		/// <returns>Возвращает номер месяца года.</returns>
		[Category("Value")]
		[RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		[DisplayName("Месяц")]
		[Description("Номер месяца, Integer")]
		[Editor(typeof(MonthEditor), typeof(UITypeEditor)), TypeConverter(typeof(MonthEnumConverter))]
		public Months Month {
			get {
				return _Month;
			}
			set {
                // Zero or negative months are ignored silently.
                if((int)value <= 0){
					return;
				}
				bool changed = !(_Month == value);
				// Validating fires only for values that fit the current day; others are dropped
				// without notice.
				if(Correct(this.Day, (int)value)) {
					DayCancelEventArgs e = new DayCancelEventArgs(this.Day, (int)value);
					OnValidating(e);
					if(e.Cancel) {
						return;
					}
					_Month = value;
					if (changed) {
						OnValueChanged(new EventArgs());
					}
				}
			}
		}

		/// <summary>
		/// День месяца в диапазоне от 1 .. 31
		/// </summary>
		[Category("Value")]
		[RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		[DisplayName("День")]
		[Description("День, integer"), 
		Editor(typeof(DayEditorNumeric), typeof(UITypeEditor))]
		public int Day {
			get {
				return _Day;
			}
			set {
				// Change is detected before validation so ValueChanged fires only when the value
				// actually differs.
				bool changed = _Day != value;
				if(Correct(value, (int)Month)) {
					DayCancelEventArgs e = new DayCancelEventArgs(value, (int)Month);
					OnValidating(e);
					if(e.Cancel) {
						return;
					}
					_Day = value;
					if (changed) {
						OnValueChanged(new EventArgs());
					}
				}
			}
		}

		/// <summary>
		/// Описание, если необходимо установить праздник
		/// </summary>
		[RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[DisplayName("Описание")]
		public string Description {
			get {
				return _Name; 
			}
			set => _Name = value;
		}

		#endregion

		[Serializable]
		internal class DayComparer : IEqualityComparer<DateDay> {
			/// <summary>
			/// Orders by month, then by day; throws when either side is null.
			/// </summary>
			public static int Compare(DateDay x, DateDay y) {
				if(!(x is null) && !(y is null)) {	
					if(x.Month != y.Month) {
						if((int)x.Month > (int)y.Month)
							return 1;
						return -1;
					} else {
						if(x.Day > y.Day) {
							return 1;
						}
						if (x.Day < y.Day) {
							return -1;
						}
						return 0;
					}
				}
				throw new Exception("DateDay left or DateDay right Is Null");
			}

			public bool Equals(DateDay x, DateDay y) {
				if(x is null && y is null)
					return true;
				if (y is null || x is null) {
					return false;
				}
				return GetHashCode(x) == GetHashCode(y);
			}
			public int GetHashCode(DateDay obj) {
				return obj.GetHashCode();
			}
		}
	}
}
