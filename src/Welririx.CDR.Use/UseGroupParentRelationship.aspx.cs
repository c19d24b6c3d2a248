/*
 * A page class whose markup binds two group boxes, a navigation bar, three buttons, the edit box
 * ebAppNo and a comments control. Its only code wires an empty Page_Load to the Load event in
 * OnInit.
 */
namespace Welririx.CDR.Use
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Welririx.UI.Web.Controls;

	/// <summary>
	/// Summary description for UseGroupParentRelationship.
	/// </summary>
	public class UseGroupParentRelationship : Welririx.UI.Web.Controls.Page
	{
		#region Controls
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.Button button3;
		protected Welririx.UI.Web.Controls.EditBox ebAppNo;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox2;
		protected Welririx.UI.Web.Controls.HTMLComments HTMLComments1;

		#endregion

		#region UI Event Handlers
		private void Page_Load(object sender, System.EventArgs e)
		{
		}
		#endregion

		#region Override Overload Methods
		/// <summary>
		/// The handler is attached before base.OnInit runs; because Page_Load is empty, loading the
		/// page runs no code of its own.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		#endregion Override Overload Methods

		#region Other Codes

		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}

		#endregion Other Codes
	}
}
