/*
 * Renders an image as a link whose visible text is its own encoded URL. Artist and assetId are
 * stored but not rendered, and a null URL gives null.
 */
using System.Net;

namespace EldaTro.Shared;
public class FIR_Image
{
    string? _url;
    string? _artist;
    string? _assetId;

    public string? url { set => this._url = value; }
    public string? artist { set => this._artist = value; }
    public string? assetId { set => this._assetId = value; }

    public string? asHTML
    {
        get
        {
            if (this._url == null)
            {
                return null;
            }
            string encodedUrl = WebUtility.HtmlEncode(this._url);
            return "<a href='" + encodedUrl + "'>" + encodedUrl + "</a>";
        }
    }
}
