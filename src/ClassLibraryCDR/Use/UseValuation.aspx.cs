using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.DataStorage;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

using Welririx.Common.UI;
using Welririx.UI.Web.Controls;
using Welririx.CDR;

namespace Welririx.CDR.Use
{
	/// <summary>
	/// Summary description for UseValuation.
	/// </summary>
	public class UseValuation : Page
	{
        /// <summary>
        /// The applet reads EBUseGroup, EBConstructionType and EBModifier by these IDs through
        /// GetDecoratedName, so renaming a field here breaks that lookup.
        /// </summary>
        protected UI.Web.Controls.NavigationBar NBUseValuation;
        protected UI.Web.Controls.EditBox EBUseGroup;
        protected UI.Web.Controls.EditBox EBConstructionType;
        protected UI.Web.Controls.EditBox EBMultiplier;
        protected UI.Web.Controls.EditBox EBCalculatedValuation;
        protected UI.Web.Controls.EditBox ebDescription;
        protected UI.Web.Controls.HTMLComments HTMLComments1;
        protected UI.Web.Controls.GroupBox GroupBox5;
        protected UI.Web.Controls.EditBox ebActualValuation;
        protected UI.Web.Controls.GroupBox GroupBox1;
        protected UI.Web.Controls.EditBox EBModifier;
        protected UI.Web.Controls.EditBox EBUseArea;

		private void Page_Load(object sender, System.EventArgs e)
		{
            // The header uses the use application applet's name, not this page's own;
            // InitializeComponent sets the same value earlier in the page cycle.
            HeaderTitle = "UseApplicationApplet";
		}

		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs first so the Page_Load handler is attached before
			// base.OnInit raises Init.
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            HeaderTitle = "UseApplicationApplet";
			this.Load += new System.EventHandler(this.Page_Load);
		}

	}
}
