/*
 * Holds one language's title, summary, links and bulleted lists, and renders them as one
 * paragraph. That paragraph holds the encoded summary, a break when links or lists are present,
 * then the links' HTML and the lists' HTML. FIR_Brief picks one of these per language and wraps
 * its Summary into a page.
 */
using System.Net;

namespace EldaTro.Shared;
public class FIR_LocalizedInfo
{
    string? _title;
    string? _summary;
    FIR_Hyperlinks? _hyperlinks;
    FIR_BulletedLists? _bulletedLists;

    public string? title { set => this._title = value; }
    public string? summary { set => this._summary = value; }
    public FIR_Hyperlinks? hyperlinks { set => this._hyperlinks = value; }
    public FIR_BulletedLists? bulletedLists { set => this._bulletedLists = value; }

    public string? Summary
    {
        get
        {
            string sb = "<p class=\"mediumtext fr_justify\">";
            if (this._summary != null)
            {
                sb += WebUtility.HtmlEncode(this._summary);
            }
            // Both collections' asHTML always return a string, so the break is added whenever
            // either collection is set, even an empty one.
            if (((this._hyperlinks != null) &&
                (this._hyperlinks.asHTML != null)) ||
                ((this._bulletedLists != null) &&
                (this._bulletedLists.asHTML != null)))
            {
                sb += "</br>";
            }
            if ((this._hyperlinks != null) &&
                (this._hyperlinks.asHTML != null))
            {
                sb += this._hyperlinks.asHTML;
            }
            if ((this._bulletedLists != null) &&
                (this._bulletedLists.asHTML != null))
            {
                sb += this._bulletedLists.asHTML;
            }
            sb += "</p>";
            return sb;
        }
    }

    public string? asHTML => this.Summary;
}
