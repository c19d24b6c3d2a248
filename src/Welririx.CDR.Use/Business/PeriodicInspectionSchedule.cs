/*
 * Holds a Use application's schedule of periodic inspections and the setup that allows them, each
 * as a component whose properties read and write named fields or follow references to other
 * components. The interface offers only the key, the application, the inspection type, the setup,
 * the time schedule, NextScheduled and the recursion flag. EffectiveDate, ExpireDate, AssignTo,
 * AutoAssign, Hold and Comments are reached only through the class. Add and Update are not
 * declared in the class, so they come from CDRComponent.
 */
using System;
using Welririx.Core;
using Welririx.Resources;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// A schedule of periodic inspections of one inspection type for an application: its time
    /// schedule and when the next inspection is due.
    /// </summary>
    public interface IPeriodicInspectionSchedule
    {
        /// <summary>
        /// Stands for the component's primary key, so it picks which stored schedule is read or
        /// written.
        /// </summary>
        int PeriodicInspectionScheduleKey { get; set; }
        /// <summary>
        /// The only reference on the schedule with a setter; the inspection type, the setup and the
        /// time schedule can only be read.
        /// </summary>
        IUseApplication UseApplication { get; set; }
        IInspectionType InspectionType { get; }
        IPeriodicInspectionScheduleSetup PeriodicInspectionScheduleSetup { get; }
        ITimeSchedule TimeSchedule { get; }
        /// <summary>
        /// The date the next inspection is due. Nothing here moves it on from the time schedule, so
        /// it changes only when it is set.
        /// </summary>
        DateTime NextScheduled { get; set; }
        /// <summary>
        /// Not one of the named fields, so it is not among the values the component stores.
        /// </summary>
        bool ProcessCollectionsRecursively { get; set; }
        Result Add();
        Result Update();
    }

    /// <summary>
    /// That an application type's applications may have periodic inspections of an inspection type.
    /// </summary>
    public interface IPeriodicInspectionScheduleSetup
    {
        int PeriodicInspectionScheduleSetupKey { get; set; }
        IInspectionType InspectionType { get; }
    }

    /// <summary>
    /// Every stored value goes through GetValue, SetValue and Ref by field name, so each name has
    /// to match its stored field exactly.
    /// </summary>
    public class PeriodicInspectionSchedule : CDRComponent, IPeriodicInspectionSchedule
    {
        public int PeriodicInspectionScheduleKey
        {
            get { return PrimaryKey; }
            set { PrimaryKey = value; }
        }

        public IUseApplication UseApplication
        {
            get { return Ref<UseApplication>("UseApplication"); }
            set { SetRef("UseApplication", value); }
        }

        public IInspectionType InspectionType
        {
            get { return Ref<InspectionType>("InspectionType"); }
        }

        public IPeriodicInspectionScheduleSetup PeriodicInspectionScheduleSetup
        {
            get { return Ref<PeriodicInspectionScheduleSetup>("PeriodicInspectionScheduleSetup"); }
        }

        public ITimeSchedule TimeSchedule
        {
            get { return Ref<TimeSchedule>("TimeSchedule"); }
        }

        public DateTime NextScheduled
        {
            get { return GetValue<DateTime>("NextScheduled"); }
            set { SetValue("NextScheduled", value); }
        }

        /// <summary>
        /// A plain auto-property, unlike the field-backed properties around it. It lives only on
        /// this instance and is false until someone sets it.
        /// </summary>
        public bool ProcessCollectionsRecursively { get; set; }

        /// <summary>
        /// With ExpireDate, bounds the period of the schedule. Nothing in this class compares
        /// either date with today.
        /// </summary>
        public DateTime EffectiveDate
        {
            get { return GetValue<DateTime>("EffectiveDate"); }
            set { SetValue("EffectiveDate", value); }
        }

        public DateTime ExpireDate
        {
            get { return GetValue<DateTime>("ExpireDate"); }
            set { SetValue("ExpireDate", value); }
        }

        /// <summary>Who the inspections of the schedule are assigned to.</summary>
        public string AssignTo
        {
            get { return GetValue<string>("AssignTo"); }
            set { SetValue("AssignTo", value); }
        }

        /// <summary>
        /// A stored flag kept apart from AssignTo; nothing here fills AssignTo from it.
        /// </summary>
        public bool AutoAssign
        {
            get { return GetValue<bool>("AutoAssign"); }
            set { SetValue("AutoAssign", value); }
        }

        /// <summary>Whether no inspections are made of the schedule for now.</summary>
        public bool Hold
        {
            get { return GetValue<bool>("Hold"); }
            set { SetValue("Hold", value); }
        }

        public string Comments
        {
            get { return GetValue<string>("Comments"); }
            set { SetValue("Comments", value); }
        }
    }

    public class PeriodicInspectionScheduleSetup : CDRComponent, IPeriodicInspectionScheduleSetup
    {
        /// <summary>
        /// Stands for the setup's primary key.
        /// </summary>
        public int PeriodicInspectionScheduleSetupKey
        {
            get { return PrimaryKey; }
            set { PrimaryKey = value; }
        }

        /// <summary>
        /// Read-only reference; the setup ties its inspection type to an application type, and a
        /// schedule reaches it through its PeriodicInspectionScheduleSetup reference.
        /// </summary>
        public IInspectionType InspectionType
        {
            get { return Ref<InspectionType>("InspectionType"); }
        }
    }
}
