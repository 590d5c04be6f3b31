/*
 * Renders one bullet as HTML according to its bulletType. "TEXT" gives the encoded body text, and
 * "LINK" gives an anchor to the encoded destination wrapping the encoded text. Any other type,
 * including null, gives an empty string.
 */
using System.Net;

namespace EldaTro.Shared;
public class FIR_Bullet
{
    string? _bulletType;
    string? _bodyText;
    string? _linkDestination;
    public string? bulletType { set => this._bulletType = value; }
    public string? bodyText { set => this._bodyText = value; }
    public string? linkDestination { set => this._linkDestination = value; }
    public string? asHTML
    {
        get
        {
            string sb = "";
            if (this._bulletType == "TEXT")
            {
                sb += WebUtility.HtmlEncode(this._bodyText);
            }
            else if (this._bulletType == "LINK")
            {
                sb += "<a href=\"" + WebUtility.HtmlEncode(this._linkDestination) + "\">";
                sb += WebUtility.HtmlEncode(this._bodyText);
                sb += "</a>";
            }
            return sb;
        }
    }
}
