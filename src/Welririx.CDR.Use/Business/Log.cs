/*
 * Reads and writes one event-log entry of a Use application through the component's named fields,
 * with LogKey standing for the primary key. Load, AddLog and UpdateLog hand straight on to
 * LoadByKey, Add and Update. So LogKey has to be set before Load, and the values set before AddLog
 * or UpdateLog are the ones stored.
 */
using System;
using Welririx.Core;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// An entry of a Use application's event log: a kind of event, from when to when, who
    /// started and stopped it, the time spent and comments.
    /// </summary>
    public interface ILog
    {
        /// <summary>
        /// The same value as the component's primary key; it picks the row that Load reads and that
        /// UpdateLog writes.
        /// </summary>
        int LogKey { get; set; }
        /// <summary>
        /// Read-only here, so an entry's application cannot be changed through this interface.
        /// </summary>
        IUseApplication UseApplication { get; }
        Result Clear();
        /// <summary>Loads the entry of the key set.</summary>
        Result Load();
        Result AddLog();
        Result UpdateLog();
    }

    public class Log : CDRComponent, ILog
    {
        public int LogKey
        {
            get { return PrimaryKey; }
            set { PrimaryKey = value; }
        }

        public IUseApplication UseApplication
        {
            // Only a getter, so the entry's application is set through the field itself, not
            // through this property.
            get { return Ref<UseApplication>("UseApplication"); }
        }

        public string LogType
        {
            get { return GetValue<string>("LogType"); }
            set { SetValue("LogType", value); }
        }

        public DateTime LogFromDate
        {
            get { return GetValue<DateTime>("LogFromDate"); }
            set { SetValue("LogFromDate", value); }
        }

        public DateTime LogToDate
        {
            get { return GetValue<DateTime>("LogToDate"); }
            set { SetValue("LogToDate", value); }
        }

        public string StartedBy
        {
            get { return GetValue<string>("StartedBy"); }
            set { SetValue("StartedBy", value); }
        }

        public string StoppedBy
        {
            get { return GetValue<string>("StoppedBy"); }
            set { SetValue("StoppedBy", value); }
        }

        /// <summary>
        /// A stored field of its own; nothing here works it out from LogFromDate and LogToDate, so
        /// it can disagree with them.
        /// </summary>
        public double TotalTime
        {
            get { return GetValue<double>("TotalTime"); }
            set { SetValue("TotalTime", value); }
        }

        public string Comments
        {
            get { return GetValue<string>("Comments"); }
            set { SetValue("Comments", value); }
        }

        /// <summary>
        /// Keyed load only, so LogKey must already hold a stored key.
        /// </summary>
        public Result Load()
        {
            return LoadByKey();
        }

        public Result AddLog()
        {
            return Add();
        }

        public Result UpdateLog()
        {
            return Update();
        }
    }
}
