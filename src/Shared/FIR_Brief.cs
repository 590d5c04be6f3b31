/*
 * Models one brief. Raw values are written through lowercase write-only setters and read back
 * through derived getters. Tag flags are looked up in the tags dictionary, briefType decides the
 * media flags and BriefType, and contentTypes with modelRequirements decide ModelType. The shared
 * Singleton.LanguageCode picks which of twelve localized infos LocalizedInfo returns, and
 * BodyFallback wraps that info's Summary in an HTML page. Every getter computes its result on each
 * read, with no caching.
 */
using System;
using System.Collections.Generic;

namespace EldaTro.Shared;
public class FIR_Brief
{
    string? _id;
    string? _meId;
    DateTime? _startDate;
    DateTime? _endDate;
    int _rewardValue;
    /// <summary>
    /// Tag name to flag. A tag counts as set only when its key is present and its value is true, so
    /// a missing key and a false value give the same result.
    /// </summary>
    Dictionary<string, bool>? _tags;
    string? _title;
    string? _description;
    /// <summary>
    /// Compared by exact, case-sensitive string equality in the Is* properties, so "Stills" or
    /// "VIDEO" matches none of them.
    /// </summary>
    string? _briefType;
    List<string>? _contentTypes;
    string? _modelRequirements;
    string? _backgroundImageUrl;
    List<string>? _freewords;
    List<FIR_Image>? _exampleImages;
    FIR_LocalizedInfo? _en;
    FIR_LocalizedInfo? _fr;
    FIR_LocalizedInfo? _de;
    FIR_LocalizedInfo? _ru;
    FIR_LocalizedInfo? _es;
    FIR_LocalizedInfo? _ko;
    FIR_LocalizedInfo? _ja;
    FIR_LocalizedInfo? _it;
    FIR_LocalizedInfo? _pl;
    FIR_LocalizedInfo? _sv;
    FIR_LocalizedInfo? _nl;
    FIR_LocalizedInfo? _tr;

    /// <summary>
    /// These setters store values unchanged; the brief's data comes back out only through the
    /// PascalCase getters and derived properties below.
    /// </summary>
    public string? id { set => this._id = value; }
    public string? meId { set => this._meId = value; }
    public DateTime? startDate { set => this._startDate = value; }
    public DateTime? endDate { set => this._endDate = value; }
    public int rewardValue { set => this._rewardValue = value; }
    public Dictionary<string, bool>? tags { set => this._tags = value; }
    public string? title { set => this._title = value; }
    public string? description { set => this._description = value; }
    public string? briefType { set => this._briefType = value; }
    public List<string>? contentTypes { set => this._contentTypes = value; }
    public string? modelRequirements { set => this._modelRequirements = value; }
    public string? backgroundImageUrl { set => this._backgroundImageUrl = value; }
    public List<string>? freewords { set => this._freewords = value; }

    /// <summary>
    /// The values read from the service, under the names the catalogue's Brief reads them by.
    /// </summary>
    public string? ESPID => this._id;
    public string? MEID => this._meId;
    public DateTime? StartsAt => this._startDate;
    public DateTime? ExpiresAt => this._endDate;
    public int RewardPoints => this._rewardValue;
    public string? Title => this._title;
    public string? ThumbUrl => this._backgroundImageUrl;
    /// <summary>
    /// A new Keywords is built on each read by adding freewords in list order. A null freewords
    /// list gives an empty Keywords rather than an exception, thanks to the ?? fallback.
    /// </summary>
    public Keywords Keywords
    {
        get
        {
            var keywords = new Keywords();
            foreach (string word in this._freewords ?? new List<string>())
                keywords.Add(word);
            return keywords;
        }
    }
    public List<FIR_Image>? exampleImages { set => this._exampleImages = value; }
    public FIR_LocalizedInfo? en { set => this._en = value; }
    public FIR_LocalizedInfo? fr { set => this._fr = value; }
    public FIR_LocalizedInfo? de { set => this._de = value; }
    public FIR_LocalizedInfo? ru { set => this._ru = value; }
    public FIR_LocalizedInfo? es { set => this._es = value; }
    public FIR_LocalizedInfo? ko { set => this._ko = value; }
    public FIR_LocalizedInfo? ja { set => this._ja = value; }
    public FIR_LocalizedInfo? it { set => this._it = value; }
    public FIR_LocalizedInfo? pl { set => this._pl = value; }
    public FIR_LocalizedInfo? sv { set => this._sv = value; }
    public FIR_LocalizedInfo? nl { set => this._nl = value; }
    public FIR_LocalizedInfo? tr { set => this._tr = value; }

    /// <summary>
    /// A null briefType makes all four of these false.
    /// </summary>
    public bool IsStills => this._briefType == "stills";
    public bool IsVideo => this._briefType == "video";
    public bool IsIllustration => this._briefType == "illustration";
    public bool IsUnsplash => this._briefType == "unsplash";
    /// <summary>
    /// Each flag needs a non-null dictionary, the key present and the value true; for example, tags
    /// {"gettyonly": false} gives GettyOnly false, the same as having no such key.
    /// </summary>
    public bool IStockOnly =>
        ((this._tags != null) &&
            (this._tags.ContainsKey("istockonly") == true) &&
            (this._tags["istockonly"] == true));
    public bool GettyOnly =>
        ((this._tags != null) &&
            (this._tags.ContainsKey("gettyonly") == true) &&
            (this._tags["gettyonly"] == true));
    public bool ShowOnDesktop =>
        ((this._tags != null) &&
            (this._tags.ContainsKey("showondesktop") == true) &&
            (this._tags["showondesktop"] == true));
    /// <summary>
    /// The key read here is "showon_mobileapp", which is not spelled like the property name.
    /// </summary>
    public bool ShowOnMobile =>
        ((this._tags != null) &&
            (this._tags.ContainsKey("showon_mobileapp") == true) &&
            (this._tags["showon_mobileapp"] == true));
    public bool ExclusiveGetty =>
        ((this._tags != null) &&
            (this._tags.ContainsKey("exclusive-getty-images") == true) &&
            (this._tags["exclusive-getty-images"] == true));
    public bool ExclusiveIStock =>
        ((this._tags != null) &&
            (this._tags.ContainsKey("exclusive-istock") == true) &&
            (this._tags["exclusive-istock"] == true));
    public bool NonExclusiveIStock =>
        ((this._tags != null) &&
            (this._tags.ContainsKey("non-exclusive-istock") == true) &&
            (this._tags["non-exclusive-istock"] == true));
    public bool ExclusivesOnly =>
        ((this._tags != null) &&
            (this._tags.ContainsKey("exclusives-only") == true) &&
            (this._tags["exclusives-only"] == true));
    /// <summary>
    /// True when any of these six holds. IsUnsplash comes from briefType rather than from tags, so
    /// an unsplash brief passes even with no tags at all.
    /// </summary>
    public bool UserCanUploadOneOfTheTypes =>
        this.IStockOnly || this.GettyOnly || this.IsUnsplash ||
            this.ShowOnDesktop || this.ShowOnMobile || this.ExclusiveGetty;
    /// <summary>
    /// Depends only on the two istock exclusivity tags; either one set to true is enough.
    /// </summary>
    public bool UserIsIstockExclusiveForOneOfTheTypes =>
        this.ExclusiveIStock || this.NonExclusiveIStock;

    /// <summary>
    /// Reads Singleton.LanguageCode on every access and returns the info for that code. Any code
    /// not listed, including null, falls back to the English info. A listed code whose info was
    /// never set returns null and does not fall back; for example, code "de" with no de info gives
    /// null even when en is set.
    /// </summary>
    public FIR_LocalizedInfo LocalizedInfo
    {
        get
        {
            string? myLang = Singleton.LanguageCode;
            if (myLang == "en")
            {
                return this._en;
            }
            if (myLang == "de")
            {
                return this._de;
            }
            if (myLang == "fr")
            {
                return this._fr;
            }
            if (myLang == "ru")
            {
                return this._ru;
            }
            if (myLang == "es")
            {
                return this._es;
            }
            if (myLang == "ko")
            {
                return this._ko;
            }
            if (myLang == "ja")
            {
                return this._ja;
            }
            if (myLang == "it")
            {
                return this._it;
            }
            if (myLang == "pl")
            {
                return this._pl;
            }
            if (myLang == "sv")
            {
                return this._sv;
            }
            if (myLang == "nl")
            {
                return this._nl;
            }
            if (myLang == "tr")
            {
                return this._tr;
            }

            // fall back to English
            return this._en;
        }
    }

    /// <summary>
    /// Order matters here. "Person" without "Still_Life" gives Required. Any "Still_Life" gives
    /// NotRequired, even alongside "Person". Only after that is modelRequirements checked, and it
    /// must be exactly "true" (Required) or "false" (NotRequired); anything else gives Optional.
    /// </summary>
    public ModelType ModelType
    {
        get
        {
            // Worked cases: ["Person"] gives Required. ["Person", "Still_Life"] gives NotRequired.
            // ["Landscape"] with modelRequirements "true" gives Required. A null contentTypes
            // always gives Optional, because the third branch also needs a non-null list.
            if (((this._contentTypes != null) &&
                    this._contentTypes.Contains("Person") == true) &&
                ((this._contentTypes != null) &&
                    this._contentTypes.Contains("Still_Life") == false))
            {
                return ModelType.Required;
            }
            else if ((this._contentTypes != null) &&
                (this._contentTypes.Contains("Still_Life") == true))
            {
                return ModelType.NotRequired;
            }
            else if (((this._contentTypes != null) &&
                    this._contentTypes.Contains("Person") == false) &&
                ((this._modelRequirements == "true") ||
                    (this._modelRequirements == "false")))
            {
                return (this._modelRequirements == "true") ?
                    ModelType.Required :
                    ModelType.NotRequired;
            }
            else
            {
                return ModelType.Optional;
            }
        }
    }

    /// <summary>
    /// Checked in this order; each of the four known media strings is a Creative brief. A briefType
    /// outside them, or a null one, gives Undefined.
    /// </summary>
    public BriefType BriefType
    {
        get
        {
            // The four strings exclude one another, so the order of these checks never changes the
            // result.
            if (this.IsVideo == true)
            {
                return BriefType.Creative;
            }
            if (this.IsStills == true)
            {
                return BriefType.Creative;
            }
            if (this.IsIllustration == true)
            {
                return BriefType.Creative;
            }
            if (this.IsUnsplash == true)
            {
                return BriefType.Creative;
            }
            return BriefType.Undefined;
        }
    }

    /// <summary>
    /// Returns null when the current language's info is missing; LocalizedInfo is resolved again at
    /// each use below. Otherwise the Summary markup, whose text is already HTML-encoded, is
    /// appended as is inside a fixed page skeleton, and the ReadContainer div is left empty.
    /// </summary>
    public string? BodyFallback
    {
        get
        {
            if (this.LocalizedInfo == null)
            {
                return null;
            }
            if (this.LocalizedInfo.Summary == null)
            {
                return null;
            }
            string sb = "<html>";
            sb += "<head>";
            sb += "</head>";
            sb += "<body class=\"fr_type_otherhazards\">";
            sb += "<div id=\"ReadContainer\" class=\"producttype-image\"></div>";
            sb += "<div id=\"PrintContainer\" class=\"producttype-image\">";
            sb += "<div class=\"fr_cover\">";
            sb += this.LocalizedInfo.Summary;
            sb += "</div>";
            sb += "</div>";
            sb += "</body>";
            sb += "</html>";
            return sb;
        }

    }

    /// <summary>
    /// Null when the image list is null or empty. Two images A and B give "&lt;p&gt;Example Image
    /// links:&lt;br /&gt;A&lt;br /&gt;B&lt;br /&gt;&lt;/p&gt;". An image with no url has a null
    /// asHTML, which concatenates as empty text and leaves only its &lt;br /&gt;.
    /// </summary>
    public string? ExampleImages
    {
        get
        {
            if ((this._exampleImages == null) ||
                (this._exampleImages.Count == 0))
            {
                return null;
            }
            string sb = "<p>Example Image links:<br />";
            foreach (FIR_Image exampleImage in this._exampleImages)
            {
                sb += exampleImage.asHTML + "<br />";
            }
            sb += "</p>";
            return sb;
        }
    }
}
