// Stand-in for the platform's EditBox: a text box bound to a component path or not, with a data
// type ("Integer", "Decimal", "DateTime" or text), a required flag, a validation message, an
// optional lookup button that calls the applet method PopupMethod names, and ChangeMethod called
// when the text was changed on a post-back. (Rendered without indentation: a text area's text comes
// back as it was.)
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Web;
using System.Web.UI;

namespace Welririx.UI.Web.Controls
{
    public class EditBox : System.Web.UI.WebControls.TextBox, IValueControl, IBound, IValidated, IPostBackEventHandler
    {
        public string Bind { get; set; }
        public string DataType { get; set; }
        public bool Required { get; set; }
        public string PopupMethod { get; set; }
        public string ChangeMethod { get; set; }
        public string ValidationMessage { get; set; }

        /// <summary>The text, or the number or date for a box of that type (0 for an empty number box, null for an
        /// empty box of another type, the text when it is none).</summary>
        public virtual object Value
        {
            get
            {
                string text = Text.Trim();
                int number;
                decimal amount;
                DateTime date;
                if (DataType == null || DataType == "String")
                    return Text;
                if (text.Length == 0)
                    return DataType == "Integer" ? (object)0 : null;
                if (DataType == "Integer")
                    return int.TryParse(text, out number) ? (object)number : Text;
                if (DataType == "Decimal")
                    return decimal.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out amount) ? (object)amount : Text;
                if (DataType == "DateTime")
                    return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? (object)date : Text;
                return Text;
            }
            set
            {
                if (value is DateTime)
                    Text = (DateTime)value == DateTime.MinValue ? "" : ((DateTime)value).ToString(((DateTime)value).TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
                else
                    Text = value == null ? "" : Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        public string Validate()
        {
            if (Required && Text.Trim().Length == 0)
                return "Required Field";
            if (DataType != null && DataType != "String" && Value is string)
                return DataType == "Integer" ? "Enter a whole number" : DataType == "DateTime" ? "Enter a date (yyyy-mm-dd)" : "Enter a number";
            return null;
        }

        protected override bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            if (PopupMethod != null && postCollection[UniqueID + "$popup"] != null)
                Page.RegisterRequiresRaiseEvent(this);
            return base.LoadPostData(postDataKey, postCollection);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (ChangeMethod != null)
                AppletHost.Raise(this, ChangeMethod, Value);
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            if (PopupMethod != null)
                AppletHost.Raise(this, PopupMethod, Value);
        }

        /// <summary>A multi-line box's text is written without the writer's indentation (Mono's writer
        /// would put tabs into the text the browser posts back).</summary>
        protected override void Render(HtmlTextWriter writer)
        {
            int indent = writer.Indent;
            writer.Indent = 0; // no indentation inside a text area: it would become part of the text
            base.Render(writer);
            writer.Indent = indent;
            if (PopupMethod != null && Enabled)
                writer.Write("<input type=\"submit\" name=\"" + UniqueID + "$popup\" value=\"...\" />");
            if (Required)
                writer.Write("<span class=\"wx-required\">*</span>");
            if (ValidationMessage != null)
                writer.Write(" <span class=\"wx-validation\">" + HttpUtility.HtmlEncode(ValidationMessage) + "</span>");
        }
    }

    /// <summary>Stand-in for the platform's HTMLComments: a multi-line edit box.</summary>
    public class HTMLComments : EditBox
    {
        public HTMLComments()
        {
            TextMode = System.Web.UI.WebControls.TextBoxMode.MultiLine;
            Rows = 4;
            Columns = 60;
        }

        /// <summary>The text as it is: Mono's text box puts an indent before it, which the browser would post back as text.</summary>
        protected override void Render(HtmlTextWriter writer)
        {
            System.IO.StringWriter html = new System.IO.StringWriter();
            base.Render(new HtmlTextWriter(html));
            writer.Write(System.Text.RegularExpressions.Regex.Replace(html.ToString(), "(<textarea[^>]*>)\r?\n\t*", "$1\n"));
        }
    }

    /// <summary>Stand-in for the platform's TextBox: a System.Web text box.</summary>
    public class TextBox : System.Web.UI.WebControls.TextBox
    {
    }
}
