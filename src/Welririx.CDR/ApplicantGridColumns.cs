using System;
using Welririx.Core;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR
{
    /// <summary>
    /// Which column of an applicants grid marks the applicant that matters for billing: the
    /// responsible account holder where the application type has an applicant hold the account,
    /// else the primary applicant.
    /// </summary>
    internal static class ApplicantGridColumns
    {
        internal static Result Show(object grid, ICommonApplicationType type, string primaryColumnId, string respAccountHolderColumnId, Func<Command, Result> addCommand)
        {
            string gridId = grid as string ?? ((GridState)grid).ID;
            bool byApplicant = type.RespAccountHolder == CDRRespAccountHolder.Applicant;
            return addCommand(new CmdSetControlAttribute(gridId, "HideColumn:" + respAccountHolderColumnId, !byApplicant))
                + addCommand(new CmdSetControlAttribute(gridId, "HideColumn:" + primaryColumnId, byApplicant));
        }
    }
}
