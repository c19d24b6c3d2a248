// Stand-in for the platform's Resources product: a time schedule (when a recurring job starts, how
// many days apart it recurs, and when it is next due).
using System;
using Welririx.Core;

namespace Welririx.Resources
{
    /// <summary>
    /// A time schedule: the date it starts and the date it is next due.
    /// </summary>
    public interface ITimeSchedule
    {
        int TimeScheduleKey { get; set; }
        DateTime StartingDate { get; set; }
        DateTime NextScheduleDate { get; set; }
        Result LoadByKey();
        Result Update();
    }

    public class TimeSchedule : Component, ITimeSchedule
    {
        public int TimeScheduleKey
        {
            get { return PrimaryKey; }
            set { PrimaryKey = value; }
        }

        public DateTime StartingDate
        {
            get { return GetValue<DateTime>("StartingDate"); }
            set { SetValue("StartingDate", value); }
        }

        public DateTime NextScheduleDate
        {
            get { return GetValue<DateTime>("NextScheduleDate"); }
            set { SetValue("NextScheduleDate", value); }
        }

        public int RecurrenceDays
        {
            get { return GetValue<int>("RecurrenceDays"); }
            set { SetValue("RecurrenceDays", value); }
        }
    }
}
