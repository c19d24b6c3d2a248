using Welririx.Core;
using Welririx.Core.Data;
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.CDR;
using Welririx.CDR.Client;
using Welririx.Core.Business;
using Welririx.Core.Client;



namespace Welririx.CDR.Use
{
    /// <summary>
    ///		Summary description for UseApplicationViewerAddressBrowser.
    /// </summary>
    public class UseApplicationViewerAddressBrowser : System.Web.UI.UserControl
    {
        /// <summary>
        /// This control declares no control fields. Its only wiring is this empty Load handler,
        /// attached in InitializeComponent before base.OnInit raises Init.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e){    }


        #region Web Form Designer generated code
        /// <summary>
        /// Raises the <see cref="E:System.Web.UI.Control.Init"></see> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"></see>  object that contains the event data.</param>
        protected override void OnInit(System.EventArgs e){InitializeComponent();        base.OnInit(e);}
        
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent(){    this.Load += new System.EventHandler(this.Page_Load);  }
        #endregion
    }
}
