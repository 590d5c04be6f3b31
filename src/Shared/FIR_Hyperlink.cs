/*
 * Renders one link as a paragraph preceded by a break. The URL and label are HTML-encoded, and
 * target _blank opens the link in a new window or tab.
 */
using System.Net;

namespace EldaTro.Shared;
public class FIR_Hyperlink
{
    string? _url;
    string? _label;

    public string? url { set => this._url = value; }
    public string? label { set => this._label = value; }

    public string? asHTML
    {
        get
        {
            string sb = "</br>";
            sb += "<p class=\"mediumtext fr_justify\">";
            sb += "<a href=\"" +
                WebUtility.HtmlEncode(this._url) + "\" target=\"_blank\">";
            sb += WebUtility.HtmlEncode(this._label);
            sb += "</a>";
            sb += "</p>";
            return sb;
        }
    }
}
