/*
 * Event data naming one day and month, with Cancel cleared at the start, so that a handler can set
 * Cancel for the code raising the event to read.
 */
using MiriDor.Calendar.Types;
using System.ComponentModel;

namespace MiriDor.Calendar
{
    public class DayCancelEventArgs : CancelEventArgs
    {
        public DateDay Day { get; }
        public DayCancelEventArgs(int day, int month)
        {
            Cancel = false;
            Day = new DateDay(day, month);
        }
        public DayCancelEventArgs(DateDay day)
        {
            Cancel = false;
            Day = day;
        }
    }

}
