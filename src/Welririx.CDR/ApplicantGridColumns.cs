using System;
using Welririx.Core;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR
{
    /// <summary>
    /// Which column of an applicants grid, and which check box of an applicant, marks the
    /// applicant that matters for billing: the responsible account holder where the application
    /// type has an applicant hold the account, else the primary applicant.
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

        internal static Result ShowCheckBox(ICommonApplicationType type, ICommonApplicant applicant, string checkBoxId, bool billing, Func<Command, Result> addCommand)
        {
            Result result = addCommand(new CmdSetControlAttribute(checkBoxId, "Visible", billing && type.RespAccountHolder == CDRRespAccountHolder.Applicant));
            return applicant == null ? result : result + addCommand(new CmdSetControlValue(checkBoxId, applicant.IsRespAccountHolder));
        }
    }
}
