namespace MiriDor.Calendar {
    using System;
    using MiriDor.Calendar.Types;

    /// <summary>Аргументы события <see cref="Calendar.WorkPeriodSelectionChanged"/></summary>
    public class WorkPeriodEventArgs : EventArgs {

		/// <summary>Создает экземпляр класса <see cref="WorkPeriodEventArgs"/></summary>
		/// <param name="workPeriod">Рабочий период до или после изменения, зависит от места вызова</param>
		public WorkPeriodEventArgs(WorkPeriod workPeriod) {

			// The same object is passed in before or after the change, depending on the raiser.
			Period = workPeriod;
		}

		/// <summary>возвращает объект <see cref="WorkPeriod"/> до или после изменения, зависит от места вызова.</summary>
		public WorkPeriod Period { get; private set; }
	}

    /// <summary>Для события <see cref="Calendar.WorkPeriodSelecting"/></summary>
    public class WorkPeriodCancelEventArgs : System.ComponentModel.CancelEventArgs {

		/// <summary>Создает экземпляр класса <see cref="WorkPeriodCancelEventArgs"/></summary>
		/// <inheritdoc cref="WorkPeriodEventArgs.WorkPeriodEventArgs(WorkPeriod)"/>
		public WorkPeriodCancelEventArgs(WorkPeriod workPeriod) {

			// Setting Cancel lets a handler reject the selection of this period.
			Period = workPeriod;
		}

        /// <inheritdoc cref="WorkPeriodEventArgs.Period"/>
        public WorkPeriod Period { get; private set; }
	}
}
