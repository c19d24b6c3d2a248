using System;
using System.Collections.Generic;
using Welririx.Core;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// A type of Use application (e.g. "RES"), identified by its code: its milestones, the
    /// inspection types, detail types and periodic inspection setups that belong to it, its
    /// constraints and its rule of the account-responsible applicant.
    /// </summary>
    public interface IApplicationType : ICommonApplicationType
    {
        int ApplicationTypeKey { get; set; }
        string Description { get; }
        DateTime ExpireDate { get; }
        bool IsLoaded { get; }
        CDRAccountTypeConfiguration AccountTypeConfiguration { get; }
        string StandardOperatingProcedure { get; }
        bool UseEstimation { get; }
        bool HasSupervisorOverride { get; }
        IEnumerable<IInspectionType> InspectionTypes { get; }
        IEnumerable<IApplicationDetailType> ApplicationDetailTypes { get; }
        IEnumerable<IPeriodicInspectionScheduleSetup> PeriodicInspectionScheduleSetups { get; }
        /// <summary>The type's milestones in their order.</summary>
        IEnumerable<IApplicationProcessState> ProcessStates { get; }
        /// <summary>Loads the type of the code set in ApplicationType.</summary>
        Result Load();
        /// <summary>The setting of the type's constraint on the control (None when it has none).</summary>
        CDRConstraintsEnum GetConstraintSetting(CDRConstraintControlEnum control);
    }

    public class ApplicationType : CodeLookup, IApplicationType
    {
        protected override string CodeField
        {
            get { return "ApplicationType"; }
        }

        string IApplicationTypeBase.ApplicationType
        {
            get { return Code; }
            set { Code = value; }
        }

        object ICommonApplicationType.PrimaryKey
        {
            get { return PrimaryKey; }
            set { PrimaryKey = Convert.ToInt32(value); }
        }

        public int ApplicationTypeKey
        {
            get { return PrimaryKey; }
            set { PrimaryKey = value; }
        }

        public DateTime ExpireDate
        {
            get { return GetValue<DateTime>("ExpireDate"); }
        }

        public CDRRespAccountHolder RespAccountHolder
        {
            get { return GetValue<CDRRespAccountHolder>("RespAccountHolder"); }
            set { SetValue("RespAccountHolder", value); }
        }

        public short AccountType
        {
            get { return (short)RespAccountHolder; }
        }

        public CDRAccountTypeConfiguration AccountTypeConfiguration
        {
            get { return GetValue<CDRAccountTypeConfiguration>("AccountTypeConfiguration"); }
        }

        /// <summary>What staff do with the type's applications, shown to them.</summary>
        public string StandardOperatingProcedure
        {
            get { return GetValue<string>("StandardOperatingProcedure"); }
        }

        /// <summary>Whether the type's applications may take their valuations from job estimations.</summary>
        public bool UseEstimation
        {
            get { return GetValue<bool>("UseEstimation"); }
        }

        /// <summary>Whether a supervisor may move the type's applications on from a milestone they have not passed.</summary>
        public bool HasSupervisorOverride
        {
            get { return GetValue<bool>("HasSupervisorOverride"); }
        }

        public IEnumerable<IInspectionType> InspectionTypes
        {
            get { return Related<ComponentCollection<InspectionType>>("ApplicationType"); }
        }

        public IEnumerable<IApplicationDetailType> ApplicationDetailTypes
        {
            get { return Related<ComponentCollection<ApplicationDetailType>>("ApplicationType"); }
        }

        public IEnumerable<IPeriodicInspectionScheduleSetup> PeriodicInspectionScheduleSetups
        {
            get { return Related<ComponentCollection<PeriodicInspectionScheduleSetup>>("ApplicationType"); }
        }

        public IEnumerable<IApplicationProcessState> ProcessStates
        {
            get { return CDRUtils.Sorted(Related<ComponentCollection<ApplicationProcessState>>("ApplicationType"), ApplicationProcessState.BySequence); }
        }

        /// <summary>Loads the type of the code set in ApplicationType.</summary>
        public Result LoadByID()
        {
            return Load();
        }

        public CDRConstraintsEnum GetConstraintSetting(CDRConstraintControlEnum control)
        {
            foreach (Constraint constraint in Component.Select<Constraint>(null))
                if (constraint.ConstraintControlType == control && constraint.ApplicationTypeKey.ApplicationTypeKey == PrimaryKey)
                    return constraint.Setting;
            return CDRConstraintsEnum.None;
        }
    }
}
