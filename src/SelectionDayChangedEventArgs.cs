namespace MiriDor.Calendar {
    using System;
    using System.Collections.Generic;

    /// <summary>аргументы события <seealso cref="Calendar.SelectionChanged"/>
    /// <seealso cref="Types.CalendarFrame.SelectionChanged"/></summary>
    public class SelectionDayChangedEventArgs : EventArgs {

		/// <summary>выбраны дни или день относится к какому-либо циклическому событию</summary>
		public bool SelectionNotEmpty;

		/// <summary>первый выбранный день</summary>
		public int FirstSelectedDay;

		/// <summary>кол-во выбранных элементов</summary>
		public int Count;

		/// <summary>месяц первого выбранного дня</summary>
		public int Month;

		/// <summary>год первого выбранного дня</summary>
		public int Year;

		/// <summary>день недели первого выбранного дня с понедельника как первый день недели</summary>
		/// <remarks>0 - 6 где 0-понедельник,6-воскресенье</remarks>
		public int DayOfWeek;

		/// <summary>список с выбранными моментами времени</summary>
		public List<DateTime> Selections;

		/// <summary>имя первого выбранного дня</summary>
		public string NameDay;
	}

}
