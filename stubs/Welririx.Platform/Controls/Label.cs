// Stand-in for the platform's Label: a label whose text an applet reads and sets (bound to a
// component path or not; a text set is kept as its value); with InfoViewer it is a link that calls
// that applet method (a zoom), unless InfoViewerEnabled is false.
using System;
using System.Web;
using System.Web.UI;

namespace Welririx.UI.Web.Controls
{
    public class Label : System.Web.UI.WebControls.Label, IValueControl, IBound, IPostBackDataHandler, IPostBackEventHandler
    {
        public Label()
        {
            InfoViewerEnabled = true;
        }

        public string Bind { get; set; }
        public string InfoViewer { get; set; }

        /// <summary>A text the applet sets is kept as the label's value (it holds when the view is shown again).</summary>
        public override string Text
        {
            get { return base.Text; }
            set
            {
                base.Text = value;
                VisualApplet owner = Parent == null || ID == null ? null : AppletHost.OwnerOf(this);
                if (owner != null)
                    owner.KeepValue(ID, value);
            }
        }
        public bool InfoViewerEnabled { get; set; }
        public int ZoomAccessId { get; set; }

        public object Value
        {
            get { return Text; }
            set
            {
                if (value is DateTime) // as an edit box shows a date: no time at midnight, nothing for none
                    Text = (DateTime)value == DateTime.MinValue ? "" : ((DateTime)value).ToString(((DateTime)value).TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture);
                else
                    Text = value == null ? "" : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        private bool IsLink { get { return !string.IsNullOrEmpty(InfoViewer) && InfoViewerEnabled && Enabled; } }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (IsLink)
                Page.RegisterRequiresPostBack(this);
        }

        public bool LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection)
        {
            if (postCollection[UniqueID] != null)
                Page.RegisterRequiresRaiseEvent(this);
            return false;
        }

        public void RaisePostDataChangedEvent()
        {
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            AppletHost.Raise(this, InfoViewer, Text);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            if (!IsLink)
            {
                base.Render(writer);
                return;
            }
            writer.Write("<input type=\"submit\" class=\"wx-link\" name=\"" + UniqueID + "\" id=\"" + ClientID + "\" value=\"" + HttpUtility.HtmlAttributeEncode(Text) + "\" />");
        }
    }
}
