/*
 * Code-behind for a user control that declares its server controls as protected fields: a group
 * box with six edit boxes, twelve text-template and label pairs, a group area, a user-control
 * container and three grids with their columns. It has no logic of its own. OnInit runs
 * InitializeComponent, which attaches the empty Page_Load to the Load event, and then calls the
 * base OnInit. Each field is expected to match a control ID in the markup, and ASP.NET assigns the
 * field from that control.
 */
using System;
using System.Web;
using System.Web.UI;
using System.ComponentModel;
using Welririx.Common;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.CDR.Common;


namespace Welririx.CDR.Use
{
	/// <summary>
	///		Summary description for UseApplViewerTabFeeTransactionsBilling.
	/// </summary>
	public class UseApplViewerTabFeeTransactionsBilling : System.Web.UI.UserControl
	{
		/// <summary>
		/// Groups the six edit boxes declared after it. None of them is read or written in this
		/// class.
		/// </summary>
		protected Welririx.UI.Web.Controls.GroupBox gbFeeBalances;
		protected Welririx.UI.Web.Controls.EditBox ebUnpaidFees;
		protected Welririx.UI.Web.Controls.EditBox ebPaidFees;
		protected Welririx.UI.Web.Controls.EditBox ebOverPayments;
		protected Welririx.UI.Web.Controls.EditBox ebPaidDeposits;
		protected Welririx.UI.Web.Controls.EditBox ebDepositBalance;
		protected Welririx.UI.Web.Controls.EditBox ebTotalPaidAtCost;
		/// <summary>
		/// From here each TextTemplate field is followed by the Label it pairs with. The names do
		/// not always match: ttReviewAllDeposits is followed by labelActFeesViewAllDepositsLink.
		/// </summary>
		protected Welririx.UI.Web.Controls.TextTemplate ttActFeesPayFeesLink;
		protected Welririx.UI.Web.Controls.Label labelActFeesPayFeesLink;
		protected Welririx.UI.Web.Controls.TextTemplate ttActFeesCreateFeeLink;
		protected Welririx.UI.Web.Controls.Label labelActFeesCreateFeeLink;
		protected Welririx.UI.Web.Controls.TextTemplate ttActFeesRefundFeeLink;
		protected Welririx.UI.Web.Controls.Label labelActFeesRefundFeeLink;
		protected Welririx.UI.Web.Controls.TextTemplate ttActFeesRefundOverpaymentLink;
		protected Welririx.UI.Web.Controls.Label labelActFeesRefundOverpaymentLink;
		protected Welririx.UI.Web.Controls.TextTemplate ttActFeesTransferOverpaymentLink;
		protected Welririx.UI.Web.Controls.Label labelActFeesTransferOverpaymentLink;
		protected Welririx.UI.Web.Controls.TextTemplate ttActFeesRefundDepositsLink;
		protected Welririx.UI.Web.Controls.Label labelActFeesRefundDepositsLink;
		protected Welririx.UI.Web.Controls.TextTemplate ttReviewAllDeposits;
		protected Welririx.UI.Web.Controls.Label labelActFeesViewAllDepositsLink;
		protected Welririx.UI.Web.Controls.TextTemplate ttClearDeposits;
		protected Welririx.UI.Web.Controls.Label labelActFeesClearDepositsLink;
		/// <summary>
		/// Unlike gbFeeBalances this is a GroupArea, not a GroupBox. The four template and label
		/// pairs after it follow the same pairing.
		/// </summary>
		protected Welririx.UI.Web.Controls.GroupArea GBFeePayments;
		protected Welririx.UI.Web.Controls.TextTemplate ttLastPaymentTxt;
		protected Welririx.UI.Web.Controls.Label labelLastPaymentTxt;
		protected Welririx.UI.Web.Controls.TextTemplate ttReverseLastPaymentLink;
		protected Welririx.UI.Web.Controls.Label labelReverseLastPaymentLink;
		protected Welririx.UI.Web.Controls.TextTemplate ttVoidLastPaymentLink;
		protected Welririx.UI.Web.Controls.Label labelVoidLastPaymentLink;
		protected Welririx.UI.Web.Controls.TextTemplate ttLastPaymentStatus;
		protected Welririx.UI.Web.Controls.Label labelLastPaymentStatusTxt;
		/// <summary>
		/// Container for another user control. Nothing in this class says which control it hosts.
		/// </summary>
		protected Welririx.UI.Web.Controls.UserControlContainer uccActFeePaymentSwap;
		/// <summary>
		/// Grid whose nine columns, gcFeeStatus through gcFeeKey, are declared as fields so
		/// code-behind can refer to them by name.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gFees;
		protected Welririx.UI.Web.Controls.GridColumn gcFeeStatus;
		protected Welririx.UI.Web.Controls.GridColumn gcFeeDesc;
		protected Welririx.UI.Web.Controls.GridColumn gcValue;
		protected Welririx.UI.Web.Controls.GridColumn gcQty;
		protected Welririx.UI.Web.Controls.GridColumn gcAmount;
		protected Welririx.UI.Web.Controls.GridColumn gcFeeAppliedBy;
		protected Welririx.UI.Web.Controls.GridColumn gcAppliedDate;
		protected Welririx.UI.Web.Controls.GridColumn gcBudgetNumber;
		protected Welririx.UI.Web.Controls.GridColumn gcFeeKey;
		/// <summary>
		/// Second grid, with eleven columns from gcTranNo to gcAuth. Like the other grids, it is
		/// not filled in this class.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gFeeTransactions;
		protected Welririx.UI.Web.Controls.GridColumn gcTranNo;
		protected Welririx.UI.Web.Controls.GridColumn gcTranDateTime;
		protected Welririx.UI.Web.Controls.GridColumn gcFeeDescription;
		protected Welririx.UI.Web.Controls.GridColumn gcTranType;
		protected Welririx.UI.Web.Controls.GridColumn gcTranAmt;
		protected Welririx.UI.Web.Controls.GridColumn gcPaymentKey;
		protected Welririx.UI.Web.Controls.GridColumn gcRefundTran;
		protected Welririx.UI.Web.Controls.GridColumn gcBudgetNo;
		protected Welririx.UI.Web.Controls.GridColumn gcReason;
		protected Welririx.UI.Web.Controls.GridColumn gcEmpID;
		protected Welririx.UI.Web.Controls.GridColumn gcAuth;
		/// <summary>
		/// Third grid, with six columns from gcFeePaymentKey to gcPaymentComments.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gFeePayments;
		protected Welririx.UI.Web.Controls.GridColumn gcFeePaymentKey;
		protected Welririx.UI.Web.Controls.GridColumn gcPaymentMethod;
		protected Welririx.UI.Web.Controls.GridColumn gcPaymentStatus;
		protected Welririx.UI.Web.Controls.GridColumn gcPaymentAmount;
		protected Welririx.UI.Web.Controls.GridColumn gcPaymentAmountConfirmed;
		protected Welririx.UI.Web.Controls.GridColumn gcPaymentComments;

		/// <summary>
		/// Empty, so loading adds nothing beyond the base control. It runs only because
		/// InitializeComponent attaches it.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
		}

		/// <summary>
		/// InitializeComponent runs before base.OnInit, so the Load handler is attached during
		/// initialisation, before the Load event can fire.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
            this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
