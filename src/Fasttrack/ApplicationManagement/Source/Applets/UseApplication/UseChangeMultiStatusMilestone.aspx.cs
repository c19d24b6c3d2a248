namespace Welririx.CDR.Use
{
	using Welririx.UI.Web;
	/// <summary>
	/// Change Application Status/ Milestone page.
	/// </summary>
	public class UseChangeStatusState : Welririx.UI.Web.Controls.Page
	{
		#region Web Controls
		/// <summary>
		/// The applet fills ebProcessStatus and ebApplicationState by these control IDs, so
		/// renaming either field breaks its reads and writes.
		/// </summary>
		protected Welririx.UI.Web.Controls.NavigationBar nbChangeStateStatus;
		protected Welririx.UI.Web.Controls.EditBox ebApNumber;
		protected Welririx.UI.Web.Controls.EditBox ebProcessStatus;
		protected Welririx.UI.Web.Controls.HTMLComments HTMLStatusLogComments;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox3;
		protected Welririx.UI.Web.Controls.DropDownItem ddiStateOpen;
		protected Welririx.UI.Web.Controls.DropDownItem ddiStateClosed;
		protected Welririx.UI.Web.Controls.DropDownItem ddiStateVoid;
		protected Welririx.UI.Web.Controls.DropDownItem ddiStateDeleted;
		protected Welririx.UI.Web.Controls.DropDownItem ddiStateStopWork;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        protected Welririx.UI.Web.Controls.EditBox ebApplicationState;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox2;
		#endregion

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Initializes the Web page.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnInit(System.EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs first so HeaderTitle, ID and the Load handler are already
			// set when the base page initialises.
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.HeaderTitle = "Change Application Status/ Milestone";

            this.ID = "ChangeStateStatus";
            this.Load += new System.EventHandler(this.Page_Load);
			
		}

	}
}
