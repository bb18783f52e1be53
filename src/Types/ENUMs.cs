namespace MiriDor.Calendar.Types
{
    /// <summary>
    /// Задели за първия ден на седмицата; DefaultFirstDay е първият ден по културата
    /// </summary>
    public enum FirstDayOfWeek
    {
        DefaultFirstDay = 0,
        Sunday = 1,
        Monday = 2,
        Tuesday = 3,
        Wednesday = 4,
        Thursday = 5,
        Friday = 6,
        Saturday = 7,
        System = 8
    }

    /// <summary>
    /// Месеците на годината
    /// </summary>
    public enum Months
    {
        January = 1,
        February = 2,
        March = 3,
        April = 4,
        May = 5,
        June = 6,
        July = 7,
        August = 8,
        September = 9,
        October = 10,
        November = 11,
        December = 12
    }
} // namespace MiriDor.Calendar.Types
