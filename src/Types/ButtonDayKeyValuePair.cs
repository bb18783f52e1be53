namespace MiriDor.Calendar.Types {
    using System;
    using MiriDor.Calendar.Controls;

    /// <summary>
    /// хранит все выбранные дни
    /// </summary>
    public class ButtonDayKeyValuePair {

		/// <summary>
		/// ID события
		/// </summary>
		public int ID;

		/// <summary>
		/// Элемент выбранного дня
		/// </summary>
		public ButtonDay Value;
		/// <summary>
		/// Date of the event the button belongs to; ID and Date together locate the selected day.
		/// </summary>
		public DateTime Date;

		/// <summary>
		/// Создание экземпляра выбранного элемента
		/// </summary>
		/// <param name="id">ID события</param>
		/// <param name="date">дата события</param>
		/// <param name="value">Элемент события</param>
		public ButtonDayKeyValuePair(int id, DateTime date, ButtonDay value) {
			ID = id;
			Value = value;
			Date = date;
		}
	}
}
