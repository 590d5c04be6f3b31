/*
 * Holds one event as raw strings, written through lowercase write-only setters, and exposes its
 * headline and three dates. Each date getter parses its string again on every read with
 * DateTime.TryParse. A missing or unparsable string gives null rather than an exception.
 */
using System;

namespace EldaTro.Shared;
public class ESP_Event
{
    int _event_id;
    string? _headline;
    string? _source;
    string? _date_from;
    string? _date_to;
    string? _last_mod_date;

    /// <summary>
    /// Each lowercase member only stores its value; nothing here validates or converts it until a
    /// getter reads it.
    /// </summary>
    public int event_id { set => this._event_id = value; }
    public string? headline { set => this._headline = value; }
    /// <summary>The event's headline.</summary>
    public string? Headline => this._headline;
    public string? source { set => this._source = value; }
    public string? date_from { set => this._date_from = value; }
    public string? date_to { set => this._date_to = value; }
    public string? last_mod_date { set => this._last_mod_date = value; }

    /// <summary>
    /// TryParse is called without a format provider, so it uses the current culture's rules:
    /// "03/04/2024" can become March 4 or April 3 depending on the machine's culture.
    /// </summary>
    public DateTime? DateFrom
    {
        get
        {
            if (this._date_from != null)
            {
                if (DateTime.TryParse(this._date_from, out DateTime startDate))
                {
                    return startDate;
                }
            }
            return null;
        }
    }

    public DateTime? DateTo
    {
        get
        {
            if (this._date_to != null)
            {
                if (DateTime.TryParse(this._date_to, out DateTime endDate))
                {
                    return endDate;
                }
            }
            return null;
        }
    }

    public DateTime? LastModDate
    {
        get
        {
            if (this._last_mod_date != null)
            {
                if (DateTime.TryParse(this._last_mod_date, out DateTime lastModDate))
                {
                    return lastModDate;
                }
            }
            return null;
        }
    }
}
