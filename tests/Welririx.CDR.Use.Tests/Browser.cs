using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Web;

namespace Welririx.CDR.Use.Tests
{
    /// <summary>Opens pages and posts Web Forms back as a browser does: with the form's fields
    /// (hidden ones too), the values typed, the rows of grids checked, and the name of the button
    /// clicked.</summary>
    public class Browser
    {
        private readonly HttpClient m_client;
        private readonly Dictionary<string, int[]> m_checkedRows = new Dictionary<string, int[]>();
        private Uri m_url;

        public Browser(string baseUrl)
        {
            // One cookie container for all requests, so the session cookie the site sets is sent
            // again with every later request of this Browser.
            m_client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
            m_url = new Uri(baseUrl);
        }

        public string Html { get; private set; }

        /// <summary>The page as read: tags dropped, spaces folded.</summary>
        public string Text
        {
            // Tags become spaces before folding, so the texts of adjacent cells stay apart.
            get { return HttpUtility.HtmlDecode(Regex.Replace(Regex.Replace(Html, "<[^>]+>", " "), @"\s+", " ")); }
        }

        public Browser Open(string path)
        {
            return Read(m_client.GetAsync(new Uri(m_url, path)).Result);
        }

        /// <summary>Starts the applet (of the module, unless the name is qualified) with the arguments its caller gives.</summary>
        public Browser Start(string applet, params object[] args)
        {
            return Open("Start.axd?applet=" + (applet.Contains(".") ? applet : "Welririx.CDR.Use." + applet)
                + string.Concat(args.Select(a => "&arg=" + Uri.EscapeDataString(a.ToString()))));
        }

        /// <summary>The value a read-only edit box of the page shows.</summary>
        public string Shown(string id)
        {
            // The name may carry the naming-container prefix ending in "$". An id with no match
            // gives "".
            Match input = Regex.Match(Html, "<input[^>]*name=\"([^\"]*\\$)?" + id + "\"[^>]*>");
            return HttpUtility.HtmlDecode(Regex.Match(input.Value, "value=\"([^\"]*)\"").Groups[1].Value);
        }

        public Browser Follow(string linkText)
        {
            // The link must be written exactly as <a href="...">text</a>. With no match the path
            // is "", which reopens the current page.
            Match link = Regex.Match(Html, "<a href=\"([^\"]*)\">" + Regex.Escape(linkText) + "</a>");
            return Open(HttpUtility.HtmlDecode(link.Groups[1].Value));
        }

        /// <summary>The value of the field whose name ends with the id.</summary>
        public string Field(string id)
        {
            // Throws unless exactly one field matches.
            return Fields().Single(f => IsFieldOf(f.Key, id)).Value;
        }

        /// <summary>Checks these rows (from 0) of the grid of the id for the next post.</summary>
        public Browser Check(string gridId, params int[] rows)
        {
            // Replaces rows set earlier for the same grid. They are used only by the next Click.
            m_checkedRows[gridId] = rows;
            return this;
        }

        /// <summary>Posts the form back with the values (id, value, id, value ...; a check box takes
        /// "on" or ""), the rows checked, and the button.</summary>
        public Browser Click(string button, params string[] values)
        {
            Dictionary<string, string> fields = Fields();
            // Values come in id/value pairs, so an odd count throws.
            for (int i = 0; i < values.Length; i += 2)
                fields[Names().Single(n => IsFieldOf(n, values[i]))] = values[i + 1];
            // The server tells which button was clicked by its name being posted.
            fields[Names().Single(n => IsFieldOf(n, button))] = "x";
            // A check box set to "" is left out, as a browser posts nothing for an unchecked box.
            var posted = fields.Where(f => f.Value != "" || !IsCheckBox(f.Key)).ToList();
            foreach (KeyValuePair<string, int[]> grid in m_checkedRows)
            {
                string name = Names().First(n => IsFieldOf(n, grid.Key));
                // Each checked row is posted under the grid's one name with its index as the
                // value. An empty rows array leaves the whole grid unchecked.
                posted.RemoveAll(f => f.Key == name);
                posted.AddRange(grid.Value.Select(r => new KeyValuePair<string, string>(name, r.ToString())));
            }
            m_checkedRows.Clear();
            // A relative action resolves against the URL of the last response.
            string action = HttpUtility.HtmlDecode(Regex.Match(Html, "<form[^>]*action=\"([^\"]*)\"").Groups[1].Value);
            return Read(m_client.PostAsync(new Uri(m_url, action), new FormUrlEncodedContent(posted)).Result);
        }

        /// <summary>Whether a form field's name is that of the control of the id.</summary>
        private static bool IsFieldOf(string name, string id)
        {
            return name == id || name.EndsWith("$" + id);
        }

        private bool IsCheckBox(string name)
        {
            return Regex.IsMatch(Html, "<input[^>]*type=\"checkbox\"[^>]*name=\"" + Regex.Escape(name) + "\"");
        }

        private Browser Read(HttpResponseMessage response)
        {
            // The page is read before the status check, so the error carries its text.
            Html = response.Content.ReadAsStringAsync().Result;
            if (!response.IsSuccessStatusCode)
                throw new InvalidOperationException(response.StatusCode + ": " + Text);
            // This is the URL after any redirects, so later relative paths resolve against the
            // page actually shown.
            m_url = response.RequestMessage.RequestUri;
            return this;
        }

        private IEnumerable<string> Names()
        {
            return Regex.Matches(Html, "name=\"([^\"]*)\"").Cast<Match>().Select(m => HttpUtility.HtmlDecode(m.Groups[1].Value)).Distinct();
        }

        private Dictionary<string, string> Fields()
        {
            var fields = new Dictionary<string, string>();
            foreach (Match input in Regex.Matches(Html, "<input([^>]*)>"))
            {
                var attributes = Regex.Matches(input.Groups[1].Value, "(\\w+)=\"([^\"]*)\"").Cast<Match>()
                    .ToDictionary(a => a.Groups[1].Value, a => HttpUtility.HtmlDecode(a.Groups[2].Value));
                string type = attributes.ContainsKey("type") ? attributes["type"] : "text";
                // Only double-quoted attributes are seen. Submit buttons, disabled inputs, and
                // unchecked radios or boxes are left out, and a checked box without a value posts
                // "on".
                if (attributes.ContainsKey("name") && type != "submit" && !attributes.ContainsKey("disabled")
                    && ((type != "radio" && type != "checkbox") || attributes.ContainsKey("checked")))
                    fields[attributes["name"]] = attributes.ContainsKey("value") ? attributes["value"] : (type == "checkbox" ? "on" : "");
            }
            foreach (Match area in Regex.Matches(Html, "<textarea[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</textarea>", RegexOptions.Singleline))
                fields[HttpUtility.HtmlDecode(area.Groups[1].Value)] = HttpUtility.HtmlDecode(area.Groups[2].Value).TrimStart('\r', '\n');
            foreach (Match select in Regex.Matches(Html, "<select[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
            {
                // "selected" must come before "value" to be found. Otherwise the first option is
                // taken, and with no options the value is "".
                Match option = Regex.Match(select.Groups[2].Value, "<option[^>]*selected=\"selected\"[^>]*value=\"([^\"]*)\"");
                if (!option.Success)
                    option = Regex.Match(select.Groups[2].Value, "<option[^>]*value=\"([^\"]*)\"");
                fields[HttpUtility.HtmlDecode(select.Groups[1].Value)] = option.Success ? HttpUtility.HtmlDecode(option.Groups[1].Value) : "";
            }
            return fields;
        }
    }
}
