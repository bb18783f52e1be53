using System;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;
using MiriDor.Info;

namespace MiriDor.Calendar.Types
{
	/// <summary>
	/// Структура времени с часами, минутами и секундами
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(ScheduleTimeConverter))]
	[Category("Data")]
	[RefreshProperties(RefreshProperties.All)]
	public class ScheduleTime : IEquatable<ScheduleTime>
	{
		#region Втроенные поля и объекты

		private int hours;
		private int minutes;
		private int seconds;
		#endregion
		#region Объявление событий и методов для их вызова
        
        private PropertyChangedEventHandler onPropertyChanged;

        /// <summary>
        /// Вызов событий при характеристик объекта
        /// </summary>
        private void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // Выполнение делегата события PropertyChanged, если он не пустой (если есть обработчики события)
            onPropertyChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Событие вызвается, когда изменяются свойства объекта.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Сложить новый метод с делегатом
                onPropertyChanged += value;
            }
            remove
            {
                // Удалить метод из делегата события
                onPropertyChanged -= value;
            }
        } 
        #endregion

        /// <summary>
        /// Регулярные выражения для получения правильного времени и его частей
        /// </summary>
        internal static Regex TimeRX = new Regex(TimeRegex, RegexOptions.Compiled), 
			HoursRX = new Regex(HoursRegex, RegexOptions.Compiled),
			                      MinSecRX = new Regex(MinSecRegex, RegexOptions.Compiled);

		private const string TimeRegex = @"^([01]?\d|2[0-3]):[0-5]\d(:[0-5]\d)?$";
		private const string HoursRegex = @"^([0|1]{1}\d|2[0-3])$";
		private const string MinSecRegex = @"^[0|1|2|3|4|5]{1}\d$";
		
		/// <summary>
		/// Способы преобразования типов
		/// </summary>
		private static readonly NumberStyles style = NumberStyles.Number;

		/// <summary>
		/// ScheduleTime C#
		/// </summary>
		public ScheduleTime()
		{
			
		}

		/// <param name="hh">Часы</param>
		/// <param name="mm">Минуты</param>
		/// <param name="ss">Секунды</param>
		public ScheduleTime(int hh = 0, int mm = 0, int ss = 0) : this()
		{
			// The constructor writes the fields directly and skips the range checks of the
			// property setters, so out-of-range values such as 30 hours are stored as given.
			this.hours = hh;
			this.minutes = mm;
			this.seconds = ss;
		}

		/// <summary>
		/// Goes through the double overload, so fractional hours become hours, minutes and seconds;
		/// 0.75 gives 00:45:00.
		/// </summary>
		public ScheduleTime(decimal TimeHours) : this((double)TimeHours)
		{				
		}
		
		public ScheduleTime(double TimeHours) : this()
		{
			// Only the Hours, Minutes and Seconds components are kept, so whole days are dropped:
			// 25.5 hours becomes 01:30:00.
			TimeSpan ts = TimeSpan.FromHours(TimeHours);
			this.hours = ts.Hours;
			this.minutes = ts.Minutes;
			this.seconds = ts.Seconds;
		}
		
		public ScheduleTime(TimeSpan timeSpan) : this(timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds)
		{			
		}
		
		public ScheduleTime(ScheduleTime scheduleTime) : this(scheduleTime.Hours, scheduleTime.Minutes, scheduleTime.Seconds)
		{
		}

		private bool showSeconds = true;

		/// <summary>
		/// TimeSpan of ScheduleTime
		/// </summary>
		[Bindable(false)]
		public TimeSpan Time
		{
			get
			{
				// Hours above 23 or negative parts stored through the constructor still form a
				// valid TimeSpan here, so Time and Ticks can exceed one day.
				return new TimeSpan(hours, minutes, seconds);
			}

			set
			{
				// Days are dropped, so assigning 26 hours stores 02:00:00; this is what makes the
				// operators below wrap around midnight.
				this.hours = value.Hours;
				this.minutes = value.Minutes;
				this.seconds = value.Seconds;
			}
		}

		public long Ticks => this.Time.Ticks;

		/// <summary>
		/// Хранит часы дня
		/// </summary>
		[Description("Часы (количество часов)")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(0)]
		public int Hours
		{
			get
			{
				return hours;
			}

			set
			{
				// The setter rejects out-of-range values instead of wrapping them, so callers that
				// add time must carry into the next unit first, as AddTime(string, int) does.
				if (value < 0 || value > 23)
					// ReSharper disable once NotResolvedInText
					throw new ArgumentException("Часы должны быть в диапазоне от 0 до 23");
				
				hours = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Hours"));
			}
		}

		/// <summary>
		/// Хранит количество минут
		/// </summary>
		[Description("Минуты (количество минут)")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(0)]
		public int Minutes
		{
			get
			{
				return minutes;
			}

			set
			{
				if (value < 0 || value > 59)
					// ReSharper disable once NotResolvedInText
					throw new ArgumentException("Минуты должны быть в диапазоне от 0 до 59");
				
				minutes = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Minutes"));
			}
		}

		/// <summary>
		/// Хранит количество секунд
		/// </summary>
		[Description("Секунды (количество секунд)")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(0)]
		public int Seconds
		{
			get
			{
				return seconds;
			}

			set
			{
				if (value < 0 || value > 59)
					// ReSharper disable once NotResolvedInText
					throw new ArgumentException("Секунды должны быть в диапазоне от 0 до 59");

				seconds = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Seconds"));
			}
		}
		
		[Bindable(false)]
		public bool ShowSeconds
		{
			get
			{
				return showSeconds;
			}
			
			set
			{
				showSeconds = value;
				// Hiding seconds also clears them, so turning ShowSeconds back on does not restore
				// the old value.
				if (value == false)
				{
					seconds = 0;
				}
			}
		}
		
		/// <summary>
		/// Сбрасывает значение объекта до 00:00:00
		/// </summary>
		public void Reset()
		{
			// Fields are written directly, so no PropertyChanged event is raised by this overload.
			hours = 0;
			minutes = 0;
			seconds = 0;
			showSeconds = true;
		}

		public void Reset(TimePart part)
		{
			switch (part)
			{
				case TimePart.Hours:
					Hours = 0;
					break;
				case TimePart.Minutes:
					Minutes = 0;
					break;
				case TimePart.Seconds:
					Seconds = 0;
					break;
			}
		}

		/// <summary>
		/// Проверяет строку, на соответствие формату даты time HH:MM:SS
		/// </summary>
		/// <param name="s">Строка для проверки</param>
		/// <returns>если строка отвечает заданому формату - TRUE иначе FALSE.</returns>
		public static bool IsTime(string s)
		{
			// The pattern takes h:mm, hh:mm or hh:mm:ss with hours 0 to 23 and two-digit minutes and
			// seconds, so Parse also reads strings such as "9:5" that IsTime refuses.
			return TimeRX.IsMatch(s);
		}

		/// <summary>
		/// Определен ли объект, т.е. Time.TotalSeconds != 0
		/// </summary>
		public bool IsDefine()
		{
			// A value of exactly 00:00:00 counts as undefined, so midnight cannot be told apart
			// from an empty time.
			return Time.TotalSeconds != 0;
		}

		/// <summary>
		/// Rounded to two decimals: 00:20:00 gives 0.33.
		/// </summary>
		public double TotalHours => Math.Round(Time.TotalHours, 2);

		/// <summary>
		/// Преобразует время объекта в строку ЧЧ:ММ:СС, либо ЧЧ:ММ, если секунды не отображаются.
		/// </summary>
		/// <returns>Метод возвращает строку, которая представляет время объекта.</returns>
		public override string ToString()
		{
			if (showSeconds == false)
			{
				return string.Format("{0}:{1}", hours.ToString("00"), minutes.ToString("00"));
			}
			else
			{
				return string.Format("{0}:{1}:{2}", hours.ToString("00"), minutes.ToString("00"), Seconds.ToString("00"));
			}
		}

		public string ToShortTime() => $"{hours:D2}:{minutes:D2}";

		/// <summary>
		/// Метод создает представление TimeSpan из ScheduleTime
		/// </summary>
		public TimeSpan ToTimeSpan()
		{
			return new TimeSpan(hours, minutes, seconds);
		}

		/// <summary>
		/// Конвертирует количество секунд из ScheduleTime в формат double
		/// </summary>
		/// <returns>Метод возвращает количество секунд объекта типа double</returns>
		public double TotalSeconds()
		{
			return Time.TotalSeconds;
		}

		/// <summary>
		/// Метод AddTime добавляет результат дробления аргумента timeSpan к текущему значению
		/// </summary>
		/// <param name="timeSpan">TimeSpan для добавления к значению объекта времени типа ScheduleTime</param>
		/// <returns>Метод возвращает результат сложения объекта ScheduleTime и аргумента.</returns>
		public ScheduleTime AddTime(TimeSpan timeSpan)
		{
			TimeSpan delta = ToTimeSpan();
			delta = delta.Add(timeSpan);
			// The sum wraps around midnight either way: 23:00 plus 2 hours gives 01:00, 01:00
			// minus 2 hours 23:00.
			delta = new TimeSpan((delta.Ticks % TimeSpan.TicksPerDay + TimeSpan.TicksPerDay) % TimeSpan.TicksPerDay);
			return new ScheduleTime(delta.Hours, delta.Minutes, delta.Seconds);
		}

		/// <summary>
		/// Метод AddTime добавляет результат дробления аргументов hour, minute, second к текущему значению ScheduleTime
		/// </summary>
		/// <param name="hour">Значение дробления объечта к текущему значению оболочки объекта времени ScheduleTime</param>
		/// <param name="minute">Значение дробления объечта к текущему значению оболочки объекта времени ScheduleTime</param>
		/// <param name="second">Значение дробления объечта к текущему значению оболочки объекта времени ScheduleTime</param>
		/// <returns>Метод возвращает результат сложения поля и объекта ScheduleTime</returns>
		public ScheduleTime AddTime(int hour, int minute, int second)
		{
			return AddTime(new TimeSpan(hour, minute, second));
		}

		/// <summary>
		/// Метод AddTime изменяет текущее значение ScheduleTime на указанное число интервалов времени.
		/// </summary>
		/// <param name="interval">String expression that is the interval of time you want to add.number Required. Numeric 
        /// expression that is the number of intervals you want to add.It can be positive
        /// (to get dates in the future) or negative (to get dates in the past).</param>
		[Description("interval Required. String expression that is the interval of time you want to add.number Required. Numeric expression that is the number of intervals you want to add.It can be positive (to get dates in the future) or negative (to get dates in the past).")]
		public void AddTime(string interval, int number)
		{
			TimeSpan step;
			switch (interval)
			{
				case ("h"):  //Hours				
				case ("H"):  //Hours				
					step = TimeSpan.FromHours(number);
					break;
				case ("m"):  //Minutes				
				case ("M"):  //Minutes
					step = TimeSpan.FromMinutes(number);
					break;
				case ("s"):  //Seconds				
				case ("S"):  //Seconds
					step = TimeSpan.FromSeconds(number);
					break;
				default:
					return;
			}
			// The whole number is added and the sum wraps at midnight either way: 22:00 plus 5 hours
			// gives 03:00, 00:00 minus one minute 23:59.
			Time = AddTime(step).Time;
			OnPropertyChanged(new PropertyChangedEventArgs(nameof(Time)));
		}
		

		/// <summary>
		/// Метод Equals сравнивает этот объект ScheduleTime с объектом other для равенства. 
		/// В случае равенства, метод возвращает значение true
		/// </summary>
		/// <param name="other">Объект для сравнения с текущим объектом ScheduleTime.</param>
		/// <returns>Метод возвращает true, если аргумент - это объект ScheduleTime, совпадающий с текущим объектом. В обратном случае false.</returns>
		public bool Equals(ScheduleTime other)
		{
            if (other is null)
                return false;

            // Equality compares hours, minutes and seconds, and ignores ShowSeconds.
            if (other.Hours != this.hours)
                return false;
            if (other.Minutes != this.minutes)
                return false;
            return other.Seconds == this.seconds;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ScheduleTime);
        }

		public static bool operator ==(ScheduleTime obj1, ScheduleTime obj2)
		{
			// Two nulls are equal; a null left side never throws.
			return obj1 is null ? obj2 is null : obj1.Equals(obj2);
		}

		public static bool operator !=(ScheduleTime obj1, ScheduleTime obj2)
		{
			return !(obj1 == obj2);
		}
		
		public static bool operator <=(ScheduleTime obj1, ScheduleTime obj2)
		{
			// The ordering operators throw on a null operand, unlike == and !=.
			return obj1.Time <= obj2.Time;
		}

		public static bool operator >=(ScheduleTime obj1, ScheduleTime obj2)
		{
			return obj1.Time >= obj2.Time;
		}

		public static bool operator <(ScheduleTime obj1, ScheduleTime obj2)
		{
			return obj1.Time < obj2.Time;
		}

		public static bool operator >(ScheduleTime obj1, ScheduleTime obj2)
		{
			return obj1.Time > obj2.Time;
		}

		/// <summary>
		/// Сравнение времени
		/// </summary>
		public int CompareTo(ScheduleTime other)
		{
			return ScheduleTimeComparer.Compare(this, other);
		}

		public static ScheduleTime operator + (ScheduleTime left, ScheduleTime right)
		{
			long ticks = left.Time.Ticks + right.Time.Ticks;
			// The result wraps past 24 hours.
			return new ScheduleTime { Time = new TimeSpan(ticks) };
		}

		public static ScheduleTime operator -(ScheduleTime left, ScheduleTime right)
		{
			long ticks = left.Time.Ticks - right.Time.Ticks;
			// The difference is taken as an absolute value: 09:00 minus 18:00 gives 09:00.
			ticks = ticks < 0 ? Math.Abs(ticks) : ticks;
			return new ScheduleTime { Time = new TimeSpan(ticks) };
		}
		
		[Description("For Parse \"09:18:20\"")]
		public static ScheduleTime Parse(string s)
		{

			if (s.Contains(":"))
			{
				// A string containing ':' always splits into at least two parts, so the
				// single-part branch below is never reached.
				var arr = s.Split(new[] { char.Parse(":") }, StringSplitOptions.None);
				switch (arr.Length)
				{
					// More than three parts, or a range or number failure, falls through to the
					// NotSupportedException.
					case 1:
						{
							int hh = 0;							
							if (int.TryParse(arr[0], out hh))
							{
								if (!(hh < 0 || hh > 23))	
								{
									return new ScheduleTime(hh, 0, 0);
								}
							}	
							break;
						}

					case 2:
						{
							int hh = 0, mm = 0;
							if (int.TryParse(arr[0], out hh))
							{
								if (!(hh < 0 || hh > 23))						
								{
									if (int.TryParse(arr[1], out mm))
									{
										if (!(mm < 0 || mm > 59))						
										{
											return new ScheduleTime(hh, mm, 0);
										}
									}
								}

							}
							break;
						}

					case 3:
						{
							int hh = 0;
							int mm = 0;
							int ss = 0;
							if (int.TryParse(arr[0], out hh))
							{
								if (!(hh < 0 || hh > 23))						
								{
									if (int.TryParse(arr[1], out mm))
									{
										if (!(mm < 0 || mm > 59))						
										{
											if (int.TryParse(arr[2], out ss))
											{
												if (!(ss < 0 || ss > 59))						
												{
													return new ScheduleTime(hh, mm, ss);													
												}
											}
										}
									}
								}

							}

							break;
						}	
				}
			}
			else
			{
				double time = 0.0;
				// Without a colon the text is read as decimal hours in the current culture, so
				// "0,75" or "0.75" depends on the locale; 0.75 gives 00:45:00.
				if (double.TryParse(s, style, CultureInfo.CurrentCulture, out time))
				{
					return new ScheduleTime(time);
				}
			}
			throw new NotSupportedException(string.Format("Can not convert //{0}// to type Time", s));
		}

		[Description("Аllowable string for convert \"00:00:00\" or \"0.75\"")]
		public static bool TryParse(string s, out ScheduleTime value)
		{
			value = null;
			double time = 0.0;
            if (s is null) return false;
            if (s.Contains(":"))
            {
                string[] arr = s.Split(@":".ToCharArray());
                int hh = 0;
                int mm = 0;
                int ss = 0;
                switch (arr.Length)
                {
                    // Split always returns at least one element, so this case never occurs; four
                    // or more parts fail.
                    case 0:
                        return false;

                    case 1:
                        if (!int.TryParse(arr[0], out hh))	return false;
                        break;

                    case 2:

                        if (!int.TryParse(arr[0], out hh))	return false;
                        if (!int.TryParse(arr[1], out mm))	return false;
                        break;

                    case 3:

                        if (!int.TryParse(arr[0], out hh))	return false;
                        if (!int.TryParse(arr[1], out mm))	return false;
                        if (!int.TryParse(arr[2], out ss))	return false;
                        break;

                    default:
                        return false;
                }
				
				// The range checks run after parsing; any value outside 0–23 or 0–59 makes the
				// whole parse fail instead of wrapping.
				if (hh < 0 || hh > 23)		return false;
				if (mm < 0 || mm > 59)		return false;
				if (ss < 0 || ss > 59)		return false;
							   
				value = new ScheduleTime(hh, mm, ss);
				return true;
			}
            // Decimal hours such as "25" are accepted here and wrap to 01:00:00 through the double
            // constructor.
            if(double.TryParse(s, style, NumberFormatInfo.CurrentInfo, out time))
            {
                value = new ScheduleTime(time);
                return true;
            }
            return false;
		}

        public override int GetHashCode()
        {
            // Like Equals, the hash ignores ShowSeconds.
            return this.Time.GetHashCode();
        }
    }
}
