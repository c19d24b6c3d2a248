// Stand-in for the platform's EditBox: a text box with a data type ("Integer" or text), a
// required flag, a validation message, and an optional lookup button that calls the applet
// method PopupMethod names (with the box as the event's source).
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;

namespace Welririx.UI.Web.Controls
{
    public class EditBox : System.Web.UI.WebControls.TextBox, IValueControl, IPostBackEventHandler
    {
        public string DataType { get; set; }
        public bool Required { get; set; }
        public string PopupMethod { get; set; }
        public string ValidationMessage { get; set; }

        /// <summary>The text, or the number for an Integer box (null when empty, the text when it is no number).</summary>
        public object Value
        {
            get
            {
                int number;
                if (DataType != "Integer")
                    return Text;
                if (Text.Trim().Length == 0)
                    return null;
                return int.TryParse(Text, out number) ? (object)number : Text;
            }
            set { Text = value == null ? "" : value.ToString(); }
        }

        /// <summary>The message for a missing or mistyped value, or null.</summary>
        internal string Validate()
        {
            if (Required && Text.Trim().Length == 0)
                return "Required Field";
            if (DataType == "Integer" && Value is string)
                return "Enter a whole number";
            return null;
        }

        protected override bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            if (PopupMethod != null && postCollection[UniqueID + "$popup"] != null)
                Page.RegisterRequiresRaiseEvent(this);
            return base.LoadPostData(postDataKey, postCollection);
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            VisualApplet owner = AppletHost.OwnerOf(this);
            AppletHost.Raise(this, PopupMethod, owner == null ? ID : owner.DecoratedName(ID));
        }

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            if (PopupMethod != null)
                writer.Write("<input type=\"submit\" name=\"" + UniqueID + "$popup\" value=\"...\" />");
            if (ValidationMessage != null)
                writer.Write(" <span class=\"wx-validation\">" + HttpUtility.HtmlEncode(ValidationMessage) + "</span>");
        }
    }
}
