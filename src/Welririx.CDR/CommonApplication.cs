using System.Collections;
using Welririx.Core;

namespace Welririx.CDR
{
    /// <summary>
    /// What every application of a CDR product has: its common application record, its type and
    /// its applicants (contact links).
    /// </summary>
    public interface ICommonApplication
    {
        /// <summary>The application's key (set from a key of any numeric kind).</summary>
        object PrimaryKey { get; set; }
        IApplication Application { get; set; }
        ICommonApplicationType CommonApplicationType { get; }
        ICommonApplicantCollection ContactLinks { get; }
        Result LoadByKey();
        Result GetPrimaryApplicant(ref ICommonApplicant primaryApplicant);
        /// <summary>The setting of the constraint of the application's milestone on the control (None when it has none).</summary>
        CDRConstraintsEnum GetConstraintSetting(CDRConstraintControlEnum control);
    }

    /// <summary>
    /// An applicant of a CDR application: a contact with its part in the application.
    /// </summary>
    public interface ICommonApplicant
    {
        int PrimaryKey { get; set; }
        ICommonApplication CommonApplication { get; set; }
        Welririx.Resources.IContact Contact { get; set; }
        bool IsPrimary { get; set; }
        bool IsRespAccountHolder { get; set; }
        Result Clear();
        /// <summary>Whether the other applicant is the same contact.</summary>
        bool CompareApplicant(ICommonApplicant other);
    }

    /// <summary>
    /// The applicants of a CDR application.
    /// </summary>
    public interface ICommonApplicantCollection : Welririx.Core.Business.IComponentCollection
    {
        Result Clear();
    }

    /// <summary>
    /// The type of an application, identified by its code.
    /// </summary>
    public interface IApplicationTypeBase
    {
        string ApplicationType { get; set; }
    }

    /// <summary>
    /// The type of a CDR application with its rule of the account-responsible applicant.
    /// </summary>
    public interface ICommonApplicationType : IApplicationTypeBase
    {
        /// <summary>The type's key (set from a key of any numeric kind).</summary>
        object PrimaryKey { get; set; }
        CDRRespAccountHolder RespAccountHolder { get; set; }
        /// <summary>The rule of the account-responsible applicant as a number.</summary>
        short AccountType { get; }
        /// <summary>Loads the type of the code set.</summary>
        Result Load();
        Result LoadByID();
        Result LoadByKey();
    }
}
