namespace MiriDor.Calendar.Controls
{
    /// <summary>
    /// Задели за типа на ден при работи със събитийте на деня, маркировката и др.
    /// </summary>
    public enum DayType
    {
        /// <summary>
        /// Неработен ден
        /// </summary>
        NoWorkDay           = 0,
        /// <summary>
        /// Работен ден
        /// </summary>
        WorkDay             = 1,
        /// <summary>
        /// Рабоеен ден в командировка
        /// </summary>
        MissionDay          = 2,
        /// <summary>
        /// Официален празник
        /// </summary>
        Holiday             = 3
    }
} // namespace MiriDor.Calendar.Controls
