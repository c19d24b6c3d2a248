using System;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.Core;
using Welririx.Core.Exceptions;
using Welririx.UI.Web.UIBinding;
using Welririx.UI.Web.Controls;



namespace Welririx.CDR.Use
{
	/// <summary>
	/// Use Change Site/Property Page Class
	/// </summary>
	public class UseChangeSiteProperty : Page
	{
        /// <summary>
        /// ASP.NET fills these protected fields from controls in the .aspx markup whose IDs match
        /// the field names, so renaming either side leaves the field null.
        /// </summary>
        protected UserControlContainer UserControlContainer1;
        protected GroupBox GroupBox1;
        protected Button button1;
        protected EditBox APTypeEditBox;
        protected Welririx.Property.AddressControl uccUseApplicationAddress;
        protected UCCBindOverride uccBindOverride1;
        protected DropDownBox ddbSiteType;
        protected UserControlContainer ctlInfo;
        protected Grid grAssocProp;
        protected Button btFill;
        protected NavigationBar NavigationBar1;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// Raises the <see cref="E:System.Web.UI.Control.Init" /> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs" /> that contains the event data.</param>
		protected override void OnInit(EventArgs e)
		{
			// Called before base.OnInit so that Page_Load is subscribed and HeaderTitle is set
			// before Init is raised and Load follows.
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			HeaderTitle = "Change Site/Property";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

	}
}
