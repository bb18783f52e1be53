using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace MiriDor.Calendar.Types {
	/// <summary>
	/// Parses a serialized calendar string into a weekly schedule and exception days, and computes
	/// task start and end dates from working hours.
	/// </summary>
	public class CalendarData {

		/// <summary>
		/// Caches of monthly and yearly labor totals, filled lazily and reused across TargetDates
		/// calls.
		/// </summary>
		private readonly Dictionary<string, MonthRange> mRanges;
		private readonly Dictionary<int, YearRange> yRanges;

		/// <summary>позволяет настроить первоначальные параметры контрола до того как они будут выполнены</summary>
		[System.ComponentModel.Category("Action")]
		[System.ComponentModel.Description("Событие происходит по окончании инициализации контейнера")]
		[RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		private EventHandler onInitialized;

        /// <summary>
        /// позволяет настроить первоначальные параметры контрола до того как они будут выполнены
        /// </summary>
		[System.ComponentModel.Category("Action")]
		[System.ComponentModel.Description("Событие происходит по окончании инициализации расписания рабочей недели")]
		[RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		private EventHandler onInitializedWeekDays;

        /// <summary>
        /// позволяет настроить первоначальные параметры контрола до того как они будут выполнены
        /// </summary>
		[System.ComponentModel.Category("Action")]
		[System.ComponentModel.Description("Событие происходит по окончании инициализации расписания дней исключений")]
		[RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		private EventHandler onInitializedExceptDays;

        #region Строки инициализации

        /// <summary>
        /// Captures the body of the DaysOfWeek block between its opening marker and the closing
        /// parentheses before the next VIEW section.
        /// </summary>
        private const string DaysOfWeekRegex = @"(?<=DaysOfWeek\u0028\u0029\u0028(\u007F){2}(\s){4}\u0028).+(?=\u0029{3}(\u007F){2}\s{2}\(\d(\u007C){2}VIEW)";
		private readonly Regex daysOfWeek = new Regex(DaysOfWeekRegex, RegexOptions.Compiled);

		/// <summary>
		/// Splits the captured block into per-day elements at each DEL character followed by four
		/// spaces.
		/// </summary>
		private const string SplitDayRegex = @"\u007F\s{4}[^\s{2}]";
		private readonly Regex splitDay = new Regex(SplitDayRegex, RegexOptions.Compiled);

		/// <summary>
		/// Day number digit that follows a leading 0 and two pipes; it is one-based in the string.
		/// </summary>
		private const string DaySchedRegex = @"(?<=^0\u007c{2})\d";
		private readonly Regex daySched = new Regex(DaySchedRegex, RegexOptions.Compiled);

		/// <summary>
		/// One time range per match: Start and End are HH:mm after the s and f markers.
		/// </summary>
		private const string SchedRangeRegex = @"\u0028\d\u007c{2}(?<Idx>\d)\u0028s\u007c(?<Start>\d\d:\d\d)\u007cf\u007c(?<End>\d\d:\d\d)\u0029";
		private readonly Regex schedRange = new Regex(SchedRangeRegex, RegexOptions.Compiled);

		private const string ExceptionDaysRegex = @"(?<=Exceptions\(\)\((\u007F){2}(\s){4}\u0028).+";
		private readonly Regex exceptionDays = new Regex(ExceptionDaysRegex, RegexOptions.Compiled);

		/// <summary>
		/// Exception day number given as a five-digit OLE Automation date, for example 45000.
		/// </summary>
		private const string ExceptDaySchedRegex = @"(?<=\u007c{2})(?<Idx>\d+)\u0028d\u007c(?<dateOle>\d{5})";
		private readonly Regex exceptDaySched = new Regex(ExceptDaySchedRegex, RegexOptions.Compiled);

		#endregion

		public CalendarData(int id, string name, string calendarData) {
			DaysOfWeek = new ScheduleWeek();
			ExceptionDays = new ScheduleExceptionDays();
            Name = name;
			CalendarID = id;
            mRanges = new Dictionary<string, MonthRange>();
            yRanges = new Dictionary<int, YearRange>();
            CalendarDataString = calendarData;
        }

        #region ПОЛЯ

        private string dataString = string.Empty;

        private readonly object initLock = new object();

        #endregion

        #region СВОЙСТВА

        public int CalendarID { get; private set; }


		/// <summary>
		/// Setting the string starts two background parses at once; the setter returns before
		/// either ends, so callers must wait for Initialized.
		/// </summary>
		public string CalendarDataString {
			get {
				return dataString;
			}
			set {
				dataString = value;
				// A new string starts afresh: the week, the exception days, the flags and the caches.
				DaysOfWeek = new ScheduleWeek();
				ExceptionDays = new ScheduleExceptionDays();
				IsInitialize = IsIniWeek = IsIniExcept = false;
				mRanges.Clear();
				yRanges.Clear();
				Task.Run(() => {
					ParseStringWeekDays();
					// Each flag is set before its event fires, so InitializedWeekDays handlers
					// already see IsIniWeek true.
					IsIniWeek = true;
					Thread.Sleep(100);
					OnInitializedWeekDays(new EventArgs());
					// Both tasks call InitializeData; the first to see both flags raises Initialized.
					InitializeData();
				});
				Task.Run(() => {
					ParseStringExceptionDays();
					IsIniExcept = true;
					Thread.Sleep(100);
					OnInitializedExceptDays(new EventArgs());
					InitializeData();
				});
			}
		}
		/// <returns>состояние инициализации</returns>
		public bool IsInitialize { get; private set; }

		/// <returns>состояние инициализации рабочей недели</returns>
		public bool IsIniWeek { get; private set; }
		/// <returns>состояние инициализации дней исключений</returns>
		public bool IsIniExcept { get; private set; }

		public string Name { get; set; }
		public ScheduleWeek DaysOfWeek { get; set; }
		public ScheduleExceptionDays ExceptionDays { get; set; }
		/// <summary>
		/// Valid only after the exception parse has finished.
		/// </summary>
		public int CountExceptionDays => ExceptionDays.Schedule.Count;

        #endregion

        #region СОБЫТИЯ

		internal virtual void OnInitialized(EventArgs e) {
			onInitialized?.Invoke(this, e);
		}
		public event EventHandler Initialized {
			add {
				onInitialized += value;
			}
			remove {
				onInitialized -= value;
			}
		}

		internal virtual void OnInitializedWeekDays(EventArgs e) {
			onInitializedWeekDays?.Invoke(this, e);
		}
		public event EventHandler InitializedWeekDays {
			add {
				onInitializedWeekDays += value;
			}
			remove {
				onInitializedWeekDays -= value;
			}
		}

		internal virtual void OnInitializedExceptDays(EventArgs e) {
			onInitializedExceptDays?.Invoke(this, e);
		}
		public event EventHandler InitializedExceptDays {
			add {
				onInitializedExceptDays += value;
			}
			remove {
				onInitializedExceptDays -= value;
			}
		}
		#endregion

		/// <summary>провеодится инициализация после завершения инициализации РНД и дней исключений</summary>
		private void InitializeData() {
			lock(initLock) {
				if(IsInitialize || !(IsIniWeek && IsIniExcept)) {
					return;
				}
				IsInitialize = true;
			}
			Thread.Sleep(100);
			OnInitialized(new EventArgs());
		}

		#region МЕТОДЫ

		/// <summary>заполняет расписание дней недели исходя из переданной строки инициализации</summary>
		private void ParseStringWeekDays() {
			string daysCollection = daysOfWeek.Match(CalendarDataString).Value;
			foreach (string dayElement in splitDay.Split(daysCollection)) {
                Match matchDay = daySched.Match(dayElement);
				if(matchDay.Success) {
                    // Converts the one-based day number from the string to the index DaysOfWeek
                    // uses.
                    int day = (int.Parse(matchDay.Value)) - 1;
                    MatchCollection mSchRanges = schedRange.Matches(dayElement);
					if(mSchRanges.Count > 0) {
						foreach(Match ScheduleRange in mSchRanges) {
                            ScheduleTime startTime = ScheduleTime.Parse(ScheduleRange.Groups["Start"].Value);
                            ScheduleTime endTime = ScheduleTime.Parse(ScheduleRange.Groups["End"].Value);
							DaysOfWeek.AddScheduleRange(day, new ScheduleTimeRange(startTime, endTime));
						}
					} else {
						// NOTE: если нет расписание, то весь день выходной
                        ScheduleTime startTime = new ScheduleTime();
                        ScheduleTime endTime = new ScheduleTime();
						DaysOfWeek.AddScheduleRange(day, new ScheduleTimeRange(startTime, endTime));
					}
				}
			}
		}

		/// <summary>заполняет расписание дней исключений исходя из переданной строки инициализации</summary>
		private void ParseStringExceptionDays() {
			Match CollectionExceptionDays = exceptionDays.Match(CalendarDataString);
			if(CollectionExceptionDays.Success) {
                string dayCollection = CollectionExceptionDays.Value;
				foreach(string dayExcept in splitDay.Split(dayCollection)) {
					Match matchDay = exceptDaySched.Match(dayExcept);
					if(matchDay.Success) {
                        int dateOle = int.Parse(matchDay.Groups["dateOle"].Value);
                        MatchCollection mSchRanges = schedRange.Matches(dayExcept);
                        ScheduleDate sDate = new ScheduleDate(dateOle);
						if(mSchRanges.Count > 0) {
							foreach(Match ScheduleRange in mSchRanges) {
                                ScheduleTime startTime = ScheduleTime.Parse(ScheduleRange.Groups["Start"].Value);
                                ScheduleTime endTime = ScheduleTime.Parse(ScheduleRange.Groups["End"].Value);
								sDate.AddScheduleRange(new ScheduleTimeRange(startTime, endTime));
							}
							ExceptionDays.AddScheduleDate(sDate);
						} else {
							// NOTE: если нет исключения день то весь день выходной
                            ScheduleTime startTime = new ScheduleTime();
                            ScheduleTime endTime = new ScheduleTime();
							sDate.AddScheduleRange(new ScheduleTimeRange(startTime, endTime));
							ExceptionDays.AddScheduleDate(sDate);
						}
					}
				}
			}
		}

		/// <summary>возвращает распиание на искомую дату, если оно есть в расписании исключений, иначе вернёт день по неделе</summary>
		/// <param name="date">Искомая дата, на основе которой будет получать расписание</param>
		public ScheduleDay GetScheduleDay(DateTime date) {

			// Exception days take priority over the weekly timetable.
			if(ExceptionDays.Contains(date)) {
                ScheduleDate exceptDay = ExceptionDays.GetScheduleDate(date);
				if (exceptDay != null) {
					return exceptDay.Schedule;
				}
			}
            // DayOfWeek is 0 for Sunday, so DaysOfWeek is indexed Sunday-first here, unlike the
            // Monday-first index in the selection event args.
            int dofw = (int)date.DayOfWeek;
			return DaysOfWeek[dofw];
		
		}
		public ScheduleDay GetScheduleDay(int dateOLE) {
			// Fractional OLE dates cannot be passed, so the time of day is always midnight.
			return GetScheduleDay(DateTime.FromOADate(dateOLE));
		}

		/// <summary>
		/// Returns the task start moved into working time, and the end after durationHR working
		/// hours, skipping whole years and months first.
		/// </summary>
		public ScheduleTaskRange TargetDates(decimal durationHR, DateTime? start = null) {
            var task = new ScheduleTaskRange();
			// Without a start, task.Start keeps whatever ScheduleTaskRange sets by default.
			task.Start = start.HasValue ? TargetStartDate(start.Value) : TargetStartDate(task.Start);

			if(durationHR == decimal.Zero) {
				task.End = new DateTime(task.Start.Ticks);
				return task;
			}

            DateTime dateEnd = task.Start;
            decimal duration = durationHR;


            // Если продолжит занимает несколько лет
            // The first year is counted from the task's start and not cached: the caches hold whole
            // years and months only.
            var year = new YearRange(dateEnd, this);
            if (year.LaborTime < duration) {
                duration -= year.LaborTime;
                dateEnd = TargetEndYear(year.NextDate(), ref duration);
            }
            task.End = TargetEnd(dateEnd, duration);
			return task;
		}

		/// <summary>устанавливает дату в пределах рабочего времени</summary>
		/// <param name="baseDate">дата с которой происходит вычисление</param>
		public DateTime TargetStartDate(DateTime baseDate) {
            ScheduleDay day = GetScheduleDay(baseDate);
			TimeSpan time = baseDate - baseDate.Date;
			foreach (ScheduleTimeRange range in day.Schedule) {
				// если дата меньше чем начало диапазона, то установить начало диапазона
				if (range.LaborTime > decimal.Zero && time < range.End.Time) {
					return time < range.Start.Time ? baseDate.Date.Add(range.Start.Time) : baseDate;
				}
			}
			// After the last range, or on a day off, the next day is tried from its start.
			return this.TargetStartDate(baseDate.Date.AddDays(1));

		}

		/// <summary>вычисляет базовую дату на основе переданного параметра продолжительности задачи</summary>
		/// <param name="duration">Продолжительность задачи</param>
		/// <param name="baseDate">Дата, для которой выполняются вычисления</param>
		/// <returns>Дата, тип DateTime</returns>
		private DateTime TargetEnd(DateTime baseDate, decimal duration) {
            if(duration == decimal.Zero) {
				return baseDate;
			}
            MonthRange range;
            string key = MonthRange.Key(baseDate);
            // Only a whole month, counted from its first day, is cached; a month entered at the
            // task's start is counted from that start each time.
            bool whole = baseDate == new DateTime(baseDate.Year, baseDate.Month, 1);
            if(!whole || !mRanges.TryGetValue(key, out range)) {
                range = new MonthRange(baseDate, this);
                if (whole) {
                    mRanges.Add(key, range);
                }
            }
            if (range.LaborTime < duration) {
                return this.TargetEnd(range.NextDate(), duration - range.LaborTime);
            }



			return this.TargetEndDate(baseDate, duration);
        }

		/// <summary>
		/// Consumes whole years from remDuration and returns the start of the first year that it no
		/// longer exceeds.
		/// </summary>
		private DateTime TargetEndYear(DateTime baseDate, ref decimal remDuration) {
            YearRange yr;
            if(yRanges.TryGetValue(baseDate.Year, out yr)) {
				if(yr.LaborTime < remDuration) {
					remDuration -= yr.LaborTime;
					return TargetEndYear(yr.NextDate(), ref remDuration);
				}
            } else {
                yr = new YearRange(baseDate, this);
                yRanges.Add(yr.Year, yr);
                if (yr.LaborTime < remDuration) {
                    remDuration -= yr.LaborTime;
                    return TargetEndYear(yr.NextDate(), ref remDuration);
                }
            }
            return yr.Start;
        }

		/// <summary>
		/// Walks day by day; on a working day whose remaining labor is too short, it moves to the
		/// next day, counted from its own first range.
		/// </summary>
		private DateTime TargetEndDate(DateTime baseDate, decimal remDuration) {
			if(remDuration == decimal.Zero) {
				return baseDate;
			}
            ScheduleDay day = this.GetScheduleDay(baseDate);
			if(day.IsWorkDay) {
                // Remaining labor from the current time of day, in fractional hours, for example
                // 13.5 at 13:30.
                decimal remainLabor = day.GetRemainerLaborTime((decimal)baseDate.TimeOfDay.TotalHours);
				if(remDuration > remainLabor) {
                    decimal remain = remDuration - remainLabor;
					return this.TargetEndDate(baseDate.Date.AddDays(1), remain);
				} else {
                    DateTime end = default;
                    foreach (var range in day.Schedule) {
                        // Work in a range runs from its start, or from baseDate when that is
                        // later, so the breaks between ranges are skipped.
                        DateTime rangeStart = baseDate.Date.Add(range.Start.Time);
                        DateTime from = rangeStart > baseDate ? rangeStart : baseDate;
                        decimal available = Math.Max(0m, (decimal)(baseDate.Date.Add(range.End.Time) - from).TotalHours);
						if(remDuration <= available) {
                            end = from.AddHours((double)remDuration);
							break;
						}
						remDuration -= available;
					}
					return end;
				}
			} else {
				baseDate = baseDate.AddDays(1);
				return TargetEndDate(baseDate, remDuration);
			}
		}
		#endregion
	}
}
