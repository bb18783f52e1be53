/*
 * Holds a weekly work schedule as seven ScheduleDayOptions in an array with Sunday at index 0 and
 * Saturday at 6, the order used by the constructors, ToString, Parse and enumeration. Each day
 * property reads and writes a single slot, and each day setter stores fresh copies of the three
 * times, so the held day shares no ScheduleTime with the value passed in. The text form is seven
 * comma-separated day strings, Sunday first, each parsed by ScheduleDayOptions, and binary
 * serialization stores the days by name through the same setters. The int indexer and LabourTime
 * number days from 1 for Monday to 7 for Sunday instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using MiriDor.Info;


namespace MiriDor.Calendar.Types
{
	[Serializable]
	[TypeConverter(typeof(ScheduleWeeksConverter))]
	[Category("Data")]
	[RefreshProperties(RefreshProperties.All)]
	/// <summary>
	/// Структура времени, в оболочке которой хранится расписание заданной недели на каждый день с циклическим
	/// типом доступа - Первый день недели - понедельник (локальный формат).
	/// </summary>
	public class ScheduleWeeks : IEnumerable, IEnumerable<ScheduleDayOptions>, ISerializable
	{
		/// <summary>
		/// Sunday-first storage for the seven days; because it is internal, code in the same
		/// assembly can replace slots without the copying the setters do.
		/// </summary>
		internal ScheduleDayOptions[] weeks;

		/// <summary>
		/// Инициализирует новый экземпляр ScheduleWeeks с указанным расписанием недели weeks
		/// </summary>
		/// <param name="weeks">Расписание на 7 дней недели, начиная с воскресенья</param>
		public ScheduleWeeks(ScheduleDayOptions[] weeks)
		{
			// Exactly seven days are required; any other length throws ArgumentException.
			if (weeks.Length == 7)
			{
				// A new array receives the caller's day objects, so later replacing a slot in the
				// caller's array leaves this one alone, while edits to a shared day object show in
				// both.
				this.weeks = (ScheduleDayOptions[])Array.CreateInstance(typeof(ScheduleDayOptions), 7);
				for (int i = 0; i <= 6; i++)
				{
					this.weeks[i] = weeks[i];
				}
			}
			else
			{
				throw new ArgumentException("В недели должно быть 7 дней");
			}
		}

		/// <summary>
		/// Инициализирует новый экземпляр ScheduleWeeks из недели по умолчанию
		/// </summary>
		public ScheduleWeeks()
		{
			// Saturday and Sunday get default-constructed days; the weekday values match the
			// DefaultValue strings on the day properties, with Friday ending at 16.75 rather than
			// 18.
			weeks = new ScheduleDayOptions[7];
			weeks[0] = new ScheduleDayOptions();
			weeks[1] = new ScheduleDayOptions(9, 18, .75);
			weeks[2] = new ScheduleDayOptions(9, 18, .75);
			weeks[3] = new ScheduleDayOptions(9, 18, .75);
			weeks[4] = new ScheduleDayOptions(9, 18, .75);
			weeks[5] = new ScheduleDayOptions(9, 16.75, .75);
			weeks[6] = new ScheduleDayOptions();
		}

		/// <summary>
		/// Восстанавливает ScheduleWeeks из сериализованных дней недели
		/// </summary>
		protected ScheduleWeeks(SerializationInfo info, StreamingContext context)
		{
			// The array must exist before the setters below run, since each one writes into it and
			// also copies the stored times through OwnTimes.
			weeks = new ScheduleDayOptions[7];
			// These names must match the ones GetObjectData writes, including Satuday, or reading
			// stored data fails.
			Monday = (ScheduleDayOptions)info.GetValue("Monday", typeof(ScheduleDayOptions));
			Tuesday = (ScheduleDayOptions)info.GetValue("Tuesday", typeof(ScheduleDayOptions));
			Wednesday = (ScheduleDayOptions)info.GetValue("Wednesday", typeof(ScheduleDayOptions));
			Thursday = (ScheduleDayOptions)info.GetValue("Thursday", typeof(ScheduleDayOptions));
			Friday = (ScheduleDayOptions)info.GetValue("Friday", typeof(ScheduleDayOptions));
			Sunday = (ScheduleDayOptions)info.GetValue("Sunday", typeof(ScheduleDayOptions));
			Satuday = (ScheduleDayOptions)info.GetValue("Satuday", typeof(ScheduleDayOptions));
		}

		/// <summary>
		/// Заполняет SerializationInfo расписанием каждого дня недели
		/// </summary>
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Entries are keyed by name, so their order here does not matter to the deserializing
			// constructor.
			info.AddValue("Monday", Monday, typeof(ScheduleDayOptions));
			info.AddValue("Tuesday", Tuesday, typeof(ScheduleDayOptions));
			info.AddValue("Wednesday", Wednesday, typeof(ScheduleDayOptions));
			info.AddValue("Thursday", Thursday, typeof(ScheduleDayOptions));
			info.AddValue("Friday", Friday, typeof(ScheduleDayOptions));
			info.AddValue("Sunday", Sunday, typeof(ScheduleDayOptions));
			info.AddValue("Satuday", Satuday, typeof(ScheduleDayOptions));
		}

		/// <summary>
		/// Хранит расписание в понедедельник
		/// </summary>
		[Description("Расписание работы в понедельник ч., ScheduleDay")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(typeof(ScheduleDayOptions), "9.00:18.00:0.75")]
		[PropertyOrder(10)]
		public ScheduleDayOptions Monday
		{
			// Returns the stored object itself, so changes made through it change this week.
			get
			{
				return weeks[1];
			}

			set
			{
				// OwnTimes reads the value's times, so a null value throws here instead of being
				// stored.
				weeks[1] = OwnTimes(value);
			}
		}

		/// <summary>
		/// Хранит расписание во вторник
		/// </summary>
		[Description("Расписание работы в вторник ч., ScheduleDay")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(typeof(ScheduleDayOptions), "9.00:18.00:0.75")]
		[PropertyOrder(20)]
		public ScheduleDayOptions Tuesday
		{
			get
			{
				return weeks[2];
			}

			set
			{
				weeks[2] = OwnTimes(value);
			}
		}

		/// <summary>
		/// Хранит расписание в среду
		/// </summary>
		[Description("Расписание работы в среду ч., ScheduleDay")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(typeof(ScheduleDayOptions), "9.00:18.00:0.75")]
		[PropertyOrder(30)]
		public ScheduleDayOptions Wednesday
		{
			get
			{
				return weeks[3];
			}

			set
			{
				weeks[3] = OwnTimes(value);
			}
		}

		/// <summary>
		/// Хранит расписание в четверг
		/// </summary>
		[Description("Расписание работы в четверг ч., ScheduleDay")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(typeof(ScheduleDayOptions), "9.00:18.00:0.75")]
		[PropertyOrder(40)]
		public ScheduleDayOptions Thursday
		{
			get
			{
				return weeks[4];
			}

			set
			{
				weeks[4] = OwnTimes(value);
			}
		}

		/// <summary>
		/// Хранит расписание в пятницу
		/// </summary>
		[Description("Расписание работы в пятницу ч., ScheduleDay")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(typeof(ScheduleDayOptions), "9.00:16.75:0.75")]
		[PropertyOrder(50)]
		public ScheduleDayOptions Friday
		{
			get
			{
				return weeks[5];
			}

			set
			{
				weeks[5] = OwnTimes(value);
			}
		}

		/// <summary>
		/// Хранит расписание в субботу
		/// </summary>
		[Description("Расписание работы в субботу ч., ScheduleDay")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(typeof(ScheduleDayOptions), "0.00:0.00:0.00")]
		[PropertyOrder(60)]
		public ScheduleDayOptions Satuday
		{
			get
			{
				return weeks[6];
			}

			set
			{
				weeks[6] = OwnTimes(value);
			}
		}

		/// <summary>
		/// Хранит расписание в воскресенье
		/// </summary>
		[Description("Расписание работы в воскресенье ч., ScheduleDay")]
		[RefreshProperties(RefreshProperties.All)]
		[PropertyOrder(70)]
		[DefaultValue(typeof(ScheduleDayOptions), "0.00:0.00:0.00")]
		public ScheduleDayOptions Sunday
		{
			get
			{
				return weeks[0];
			}

			set
			{
				weeks[0] = OwnTimes(value);
			}
		}

		/// <summary>
		/// A day set here gets its own times, so a sub-row edit in place never changes the day it
		/// came from, such as the DefaultValue that Reset hands in.
		/// </summary>
		private static ScheduleDayOptions OwnTimes(ScheduleDayOptions day) =>
			new(new ScheduleTime(day.StartWork), new ScheduleTime(day.EndWork), new ScheduleTime(day.StopOver));

		/// <summary>
		/// Конвератирует ScheduleWeeks в массив ScheduleDayOptions
		/// </summary>
		public ScheduleDayOptions[] ToArray()
		{
			// Clone gives a new array holding the same day objects, so reordering the result is
			// harmless, but editing a day in it changes this week.
			return (ScheduleDayOptions[])weeks.Clone();
		}

		/// <summary>
		/// Конвератирует ScheduleWeeks в IList
		/// </summary>
		public List<ScheduleDayOptions> ToList()
		{
			// Like ToArray, this builds a new list over the same day objects, Sunday first.
			return weeks.ToList();
		}

		/// <summary>
		/// Индексатор по номеру дня недели (1 - понедельник ... 7 - воскресенье), возвращает расписание за этот день.
		/// </summary>
		public ScheduleDayOptions this[int weekday]
		{
			get
			{
				// Days are numbered 1 for Monday to 7 for Sunday here, unlike the Sunday-first
				// array; anything outside 1 to 7 throws ArgumentException.
				if (weekday < 1 || weekday > 7)
				{
					throw new ArgumentException("Argument Invalid Value Weekday");
				}
				// The +2 and −2 cancel, leaving weekday % 7: 1 gives slot 1 (Monday), 6 gives slot
				// 6 (Saturday), and 7 gives slot 0 (Sunday).
				int day = (((weekday + 2 - 2) % 7));
				return weeks[day];
			}
		}

		public ScheduleTime LabourTime(int dayOfWeek)
		{
			// Uses the same 1-to-7 Monday-first numbering as the indexer, but an out-of-range day
			// returns a new 00:00:00 time instead of throwing.
			switch (dayOfWeek)
			{
				case 1:
					return Monday.WorkTime;
				case 2:
					return Tuesday.WorkTime;
				case 3:
					return Wednesday.WorkTime;
				case 4:
					return Thursday.WorkTime;
				case 5:
					return Friday.WorkTime;
				case 6:
					return Satuday.WorkTime;
				case 7:
					return Sunday.WorkTime;
				default:
					return new ScheduleTime();
			}
		}

		/// <summary>
		/// The week is assigned only when all seven parts parse, so when this returns false the
		/// caller's ref variable keeps its old value.
		/// </summary>
		public static bool TryParse(string str, ref ScheduleWeeks scheduleWeek)
		{
			if (string.IsNullOrEmpty(str))
				return false;

			// Only the ends of the whole string are trimmed before it is split on commas; one
			// comma too few or too many changes the part count and the parse fails.
			str = str.Trim();
			string[] days = str.Split(",".ToCharArray());

			if (days.Length != 7)		
				return false;
			
			// Parts are read Sunday first, the order ToString writes, and the first part that
			// ScheduleDayOptions.TryParse rejects ends the method with false.
			if (!ScheduleDayOptions.TryParse(days[0], out ScheduleDayOptions sunday))
				return false;

			if (!ScheduleDayOptions.TryParse(days[1], out ScheduleDayOptions monday))
				return false;

			if (!ScheduleDayOptions.TryParse(days[2], out ScheduleDayOptions tuesday))
				return false;

			if (!ScheduleDayOptions.TryParse(days[3], out ScheduleDayOptions wednesday))
				return false;

			if (!ScheduleDayOptions.TryParse(days[4], out ScheduleDayOptions thursday))
				return false;

			if (!ScheduleDayOptions.TryParse(days[5], out ScheduleDayOptions friday))
				return false;

			if (!ScheduleDayOptions.TryParse(days[6], out ScheduleDayOptions satuday))
				return false;
			// The constructor keeps the parsed objects directly rather than copying them through
			// the setters.
			scheduleWeek = new ScheduleWeeks(new ScheduleDayOptions[]
			{ sunday, monday, tuesday, wednesday, thursday, friday, satuday });
			return true;
		}

		/// <summary>
		/// Parses the same way as TryParse, but each failure throws ArgumentException: null or
		/// empty text, a part count other than seven such as "a,b,c", or any day part that does not
		/// parse.
		/// </summary>
		public static ScheduleWeeks Parse(string str)
		{
			if (string.IsNullOrEmpty(str))
				throw new ArgumentException("string is empty");

			str = str.Trim();
			string[] days = str.Split(",".ToCharArray());

			if (days.Length != 7)
				throw new ArgumentException("UnCorrect format");

			if (!ScheduleDayOptions.TryParse(days[0], out ScheduleDayOptions sunday))
				throw new ArgumentException("Рабочее время должно быть в числовом формате");

			if (!ScheduleDayOptions.TryParse(days[1], out ScheduleDayOptions monday))
				throw new ArgumentException("Рабочее время должно быть в числовом формате");
	
			if (!ScheduleDayOptions.TryParse(days[2], out ScheduleDayOptions tuesday))
				throw new ArgumentException("Рабочее время должно быть в числовом формате");
	
			if (!ScheduleDayOptions.TryParse(days[3], out ScheduleDayOptions wednesday))
				throw new ArgumentException("Рабочее время должно быть в числовом формате");
	
			if (!ScheduleDayOptions.TryParse(days[4], out ScheduleDayOptions thursday))
				throw new ArgumentException("Рабочее время должно быть в числовом формате");
	
			if (!ScheduleDayOptions.TryParse(days[5], out ScheduleDayOptions friday))
				throw new ArgumentException("Рабочее время должно быть в числовом формате");
	
			if (!ScheduleDayOptions.TryParse(days[6], out ScheduleDayOptions satuday))
				throw new ArgumentException("Рабочее время должно быть в числовом формате");
		
			return new ScheduleWeeks(new ScheduleDayOptions[]
			{ sunday, monday, tuesday, wednesday, thursday, friday, satuday });
		}
		
		/// <summary>
		/// Each day's own ToString supplies its part, so the result parses back only if none of
		/// those parts contains a comma.
		/// </summary>
		public override string ToString()
		{
			// Comma-separated days starting with Sunday, as Parse reads them.
			return string.Join(",", weeks);
		}

		#region IEnumerable Members

		/// <summary>
		/// Метод возвращает перечисление
		/// </summary>
		/// <returns>An System.Collections.IEnumerator object that can be used to iterate through the collection.</returns>
		public IEnumerator GetEnumerator()
		{
			// Both enumerators walk the array in storage order, Sunday first, and yield the stored
			// day objects.
			return weeks.GetEnumerator();
		}

		#endregion

		#region Члены IEnumerable<ScheduleDayOptions>

		IEnumerator<ScheduleDayOptions> IEnumerable<ScheduleDayOptions>.GetEnumerator()
		{
			// This typed enumerator is reached through IEnumerable<ScheduleDayOptions>, as LINQ
			// uses it, while foreach on a ScheduleWeeks variable binds to the non-generic public
			// GetEnumerator.
			return ((IEnumerable<ScheduleDayOptions>)weeks).GetEnumerator();
		}

		#endregion
	}
}
