using System;
using System.ComponentModel;

namespace MiriDor.Calendar.Types
{
	/// <summary>
	/// Временной интервал в пределах одного года
	/// </summary>
	public class YearRange
	{
		private DateTime nextDate;
		private readonly CalendarData calendar;

        /// <summary>
		/// Инициализирует новый экземпляр YearRange, по дате и объекту класса CalendarData
		/// </summary>
		/// <param name="date">Дата, из которой извлекается значение года</param>
		/// <param name="owner">Объекта календаря, хранящий расписание работы</param>
		public YearRange(DateTime date, CalendarData owner)
		{
			this.calendar = owner;
			this.Year = date.Year;
			this.Start = date.Date;
			this.End = new DateTime(Year, 12, 31);
			// This value is overwritten straight away by Initialize, which leaves it as the day
			// after End.
			this.nextDate = new DateTime(Year + 1, 1, 1);
			this.Initialize();
			// On the first day only the hours after the given time of day count.
			ScheduleDay first = calendar.GetScheduleDay(date);
			this.LaborTime -= first.GetLaborTime - first.GetRemainerLaborTime((decimal)date.TimeOfDay.TotalHours);
		}

		private void Initialize()
		{
			// Counting starts from the given date, not from January 1, so the total covers only
			// the rest of the year.
			nextDate = new DateTime(Start.Ticks);
			// The do-while runs the body at least once; since Start is never later than End,
			// December 31 also runs once.
			do
			{
				// The calendar passed in must not be null, or this call throws
				// NullReferenceException.
				var day = calendar.GetScheduleDay(nextDate);
    
				if (day.IsWorkDay)
				{
					// Hours are added on top of the current total; Initialize is called once, from
					// the constructor.
					this.LaborTime += day.GetLaborTime;
				}
    
				// Once the loop ends, nextDate is January 1 of the following year, which NextDate
				// returns.
				nextDate = nextDate.AddDays(1);
			} while (nextDate <= End);
			IsInitialized = true;
		}
        
        private PropertyChangedEventHandler onPropertyChanged;

        /// <summary>
        /// Вызов событий при характеристик объекта
        /// </summary>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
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

		/// <summary>
		/// Определяет, инициализирован ли объект
		/// </summary>
		public bool IsInitialized { get; private set; }
		/// <summary>
		///  Значение года в виде целого числа
		/// </summary>
		[Description("Год, Integer")]
		[RefreshProperties(RefreshProperties.All)]
		public int Year { get; private set; }
		/// <summary>
		/// Окончание диапазона
		/// </summary>
		public DateTime End { get; private set; }
		/// <summary>
		/// Начало диапозона
		/// </summary>
		public DateTime Start { get; private set; }
		/// <summary>
		/// Следующая дата после End диапозона
		/// </summary>
		/// <returns>DataTime</returns>
		public DateTime NextDate() => this.nextDate;

		/// <summary>
		/// Количество рабочего времени в диапазоне
		/// </summary>
		public decimal LaborTime { get; private set; }
		
		/// <summary>
		/// Строковое представление YearRange
		/// </summary>
		[Description("Год, строка")]
		[RefreshProperties(RefreshProperties.All)]
		public override string ToString()
		{
			return this.Year.ToString();
		}
	}
}
