namespace MiriDor.Calendar
{
    /// <summary>
    /// Задела за част от времето в рамките на деня
    /// </summary>
    public enum TimePart
    {
        /// <summary>
        /// От времето взимат се только часовете
        /// </summary>
        Hours = 0b_0001_0111,
        /// <summary>
        /// От времето взимат се часовете и минутите
        /// </summary>
        Minutes = 0b_0011_1011,
        /// <summary>
        /// От времето взимат се часовете, минутиете и секундите
        /// </summary>
        Seconds = -0b_0011_1011,
    }

    /// <summary>
    /// Вид на параметри, засягающи работният ден
    /// </summary>
    public enum ScheduleParam
    {
        /// <summary>
        /// Времето на започване на работа
        /// </summary>
        StartWork,
        /// <summary>
        /// Време за приключване на работа
        /// </summary>
        EndWork,
        /// <summary>
        /// Времето на обедна почивка
        /// </summary>
        StopOver
    }
} // namespace MiriDor.Calendar
