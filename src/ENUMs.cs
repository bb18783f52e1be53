using MiriDor.Calendar.Controls;

namespace MiriDor.Calendar
{
    /// <summary>
    /// Задавелите оставени на аргумента от 
    /// вида <see cref="DayCancelEventArgs"/>, <see cref="SelectionDayChangedEventArgs"/> 
    /// и <see cref="SelectionDayChangedEventArgs"/>
    /// </summary>
    public delegate void DayCancelEventHandler(object sender, DayCancelEventArgs e);

    /// <summary>
    /// Задавелите оставени на аргумента от 
    /// вида <see cref="DayCancelEventArgs"/>, <see cref="SelectionDayChangedEventArgs"/> 
    /// и <see cref="SelectionDayChangedEventArgs"/>
    /// </summary>
    public delegate void SelectionDayChangedEventHandler(object sender, SelectionDayChangedEventArgs e);

    /// <summary>
    /// Задели за позициите на бутоните свързани с функцийте за изборът на календарен месец
    /// </summary>
    public enum MonthSelectorPosition
    {
        /// <summary>
        /// Горе в ляво
        /// </summary>
        UpLeft = 0,
        /// <summary>
        /// Горе от дясно
        /// </summary>
        UpRight = 1,
        /// <summary>
        /// Долу в ляво
        /// </summary>
        DownLeft = 2,
        /// <summary>
        /// Долу отдясно
        /// </summary>
        DownRight = 3
    }

    /// <summary>
    /// Задели за първия ден на седмицата; System е първият ден по културата
    /// </summary>
    public enum FirstDayOfWeek
    {
        System = 0,
        Sunday = 1,
        Monday = 2,
        Tuesday = 3,
        Wednesday = 4,
        Thursday = 5,
        Friday = 6,
        Saturday = 7
    }
} // namespace MiriDor.Calendar
