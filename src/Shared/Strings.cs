/*
 * Text lookups that return no translated text. Resource, phrase, vocabulary, country and label
 * members all give an empty string, and the lookups that take a key and a default give back the
 * caller's default. A few helpers do real work: Strings.Fill fills {0}-style slots for
 * Loc.Localize, and Loc.GetString fills [name]-style slots by its own rules. EscapeJsString
 * prepares text for a script string literal, and Localisation.CultureInfo turns a culture name
 * into a culture, with the invariant culture as fallback. Nothing here holds state except the two
 * static events on Loc.
 */
using System;
using System.Globalization;

namespace EldaTro.Shared
{
	// Text lookups. The resource tables are not part of the program, so every lookup returns the
	// default text its caller passes, else an empty string; name-keyed lookups return "".

	/// <summary>
	/// Lookup by resource number, or by key with a default text.
	/// </summary>
	public static class Rsc
	{
		/// <summary>
		/// Any number, valid or not, gives "", so callers cannot tell a missing resource from an
		/// empty one.
		/// </summary>
		public static string GetString(int id) => "";
		/// <summary>The Japanese culture, whose month names the statistics tables use.</summary>
		public static System.Globalization.CultureInfo Japanese => System.Globalization.CultureInfo.GetCultureInfo("ja-JP");
		/// <summary>
		/// The key is ignored; a null default comes back as "", so callers never receive null.
		/// </summary>
		public static string GetString(string key, string defaultText) => defaultText ?? "";
		/// <summary>Lookup keyed by the default text itself.</summary>
		public static string _(string defaultText) => defaultText ?? "";

		/// <summary>
		/// The text as the inside of a JavaScript string literal: backslashes, quotes and line breaks
		/// escaped. inHtmlAttribute also escapes the characters HTML gives meaning to (' &lt; &gt; &amp;),
		/// for a script written inside an attribute. Null gives "".
		/// </summary>
		public static string EscapeJsString(string text, bool inHtmlAttribute)
		{
			// Null and empty both return "" at once, before a builder is made.
			if (string.IsNullOrEmpty(text))
				return "";
			// The capacity is only a starting size; the builder grows as escapes lengthen the
			// text.
			var sb = new System.Text.StringBuilder(text.Length + 8);
			foreach (char c in text)
			{
				switch (c)
				{
					// A backslash is doubled and a double quote gets a backslash in both modes, so
					// say "hi" becomes say \"hi\"; each input character is visited once, so
					// backslashes written here are never escaped again.
					case '\\': sb.Append("\\\\"); break;
					case '"': sb.Append("\\\""); break;
					// Line feed and carriage return are written as the two-character escapes \n
					// and \r, since a raw line break cannot appear inside a JavaScript string
					// literal.
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\'':
					case '<':
					case '>':
					case '&':
						if (inHtmlAttribute)
							sb.Append("\\u").Append(((int)c).ToString("x4"));
						else if (c == '\'')
							sb.Append("\\'");
						else
							sb.Append(c);
						break;
					default:
						if (c < ' ')
							sb.Append("\\u").Append(((int)c).ToString("x4"));
						else
							sb.Append(c);
						break;
				}
			}
			return sb.ToString();
		}
	}

	/// <summary>
	/// Lookup by key with a default text; extra arguments fill the default text's {0}, {1} ... slots.
	/// </summary>
	public static class Loc
	{
		/// <summary>
		/// The key is ignored and the default text is filled by Strings.Fill, which uses {0} slots,
		/// unlike GetString below with its [name] slots; calling with no args leaves the text
		/// untouched.
		/// </summary>
		public static string Localize(string key, string defaultText, params object[] args) => Strings.Fill(defaultText, args);
		/// <summary>
		/// The item count of the running job's action, when it reports one; jobs report their
		/// progress in per cent only, so none is known.
		/// </summary>
		public static bool TryGetCurrentProgressOutOf(out int current, out int max) { current = max = 0; return false; }
		/// <summary>The value's whole per cent of the range from min to max.</summary>
		public static string FormatPercentageInt(int value, int min, int max) => (max <= min ? 0 : (value - min) * 100 / (max - min)).ToString();
		/// <summary>
		/// The default text with its bracketed slots filled from the arguments in order: "[name]"
		/// takes one argument, "[a, b, c]" one for each name. Slots past the last argument stay as
		/// they are.
		/// </summary>
		public static string GetString(string defaultText, params object[] args)
		{
			// Null text gives ""; with no args the text comes back with its brackets as written.
			if (defaultText == null)
				return "";
			if (args == null || args.Length == 0)
				return defaultText;
			// next is the index of the first unused argument; it is local to this call and shared
			// with the match evaluator, which Regex.Replace runs for each match from left to
			// right.
			int next = 0;
			// The pattern matches a bracket pair with no bracket inside it, so in [[a]] only the
			// inner [a] is a slot.
			return System.Text.RegularExpressions.Regex.Replace(defaultText, @"\[([^\[\]]+)\]", slot =>
			{
				// The slot takes one argument per comma-separated part: [n] takes 1 and [a, b, c]
				// takes 3; an empty part still counts, so [a,] takes 2.
				int names = slot.Groups[1].Value.Split(',').Length;
				// When too few arguments remain, the slot is kept as written and next does not
				// move, so a later, smaller slot can still use them: with args (1, 2), "[a] [b, c]
				// [d]" gives "1 [b, c] 2".
				if (next + names > args.Length)
					return slot.Value;
				var filled = new System.Text.StringBuilder();
				for (int i = 0; i < names; i++)
					filled.Append(args[next++]);
				return filled.ToString();
			});
		}

		/// <summary>
		/// Raised with the text of the running job's current step.
		/// </summary>
		public static event Action<string> ActionChanged;

		/// <summary>
		/// Raised with the running job's progress, 0 to 100.
		/// </summary>
		public static event Action<int> ProgressChanged;
	}

	/// <summary>
	/// Lookup by key.
	/// </summary>
	public partial class Phrases
	{
		/// <summary>
		/// Both ignore their key, so every key, known or not, gives "".
		/// </summary>
		public static string Lookup(string key) => "";
		public static string Ref(string key) => "";
		public static string AlternateKeywords => "";
		public static string AlternateTitle => "";
		public static string CategoryCode => "";
		public static string Client => "";
		public static string DateCreated => "";
		public static string DominantColors => "";
		public static string Job => "";
		public static string Notice23 => "";
		public static string PromptTitleAlt => "";
		public static string PromptTitleInJob => "";
		public static string PromptTitleJobAny => "";
		public static string Row => "";
		public static string Sale => "";
		public static string Supplemental => "";
	}

	/// <summary>
	/// Button and message labels; each returns "", so any caption built from them is empty.
	/// </summary>
	public static class LocStr
	{
		public static string CanNotUpload => "";
		public static string CanUpload => "";
		public static string Cancel => "";
		public static string Confirm => "";
		public static string DeleteBriefConfirm => "";
		public static string Green => "";
		public static string MediaType_Illustration => "";
		public static string MediaType_Still => "";
		public static string MediaType_Unknown => "";
		public static string MediaType_Video => "";
		public static string Move => "";
		public static string No => "";
		public static string NoBatchType => "";
		public static string OK => "";
		public static string Yes => "";
	}

	/// <summary>
	/// Lookup by number: SuggestionTagErrors is indexed by Macro_GetKeywordSuggestions.MacroResult.
	/// </summary>
	public static class Lang
	{
		/// <summary>
		/// A new three-element array of empty strings is made on every read, so writes to it are
		/// lost by the next read; an index of 3 or more throws IndexOutOfRangeException.
		/// </summary>
		public static string[] SuggestionTagErrors => new string[] { "", "", "" };
	}

	/// <summary>
	/// Export and yes/no words; every member returns "".
	/// </summary>
	public static class Vocabulary
	{
		public static string Export_OnlineDiskFile_Offline => "";
		public static string Export_OnlineDiskFile_Online => "";
		public static string Export_PseudoStatement_Null => "";
		public static string Export_Released_No => "";
		public static string Export_Released_None => "";
		public static string Export_Released_Yes => "";
		public static string Export_Used_No => "";
		public static string Export_Used_Yes => "";
		public static string Global_No => "";
		public static string Global_Null => "";
		public static string Global_Yes => "";
		public static string ReverseEstimate_FixedUp => "";
		public static string ReverseEstimate_Required => "";
	}

	/// <summary>
	/// Labels grouped by area into General, Batch, Paste and Placeholder, all "". The exception is
	/// DisplayTimecode, which uses TimeSpan's hh component, so whole days drop out: 26 hours shows
	/// as 02:00:00. The custom format also writes no minus sign.
	/// </summary>
	public static class Localizer
	{
		public static class General
		{
			public static string Cancel => "";
			public static string DatePattern => "";
			public static string Description => "";
			/// <summary>
			/// A clip position as hours, minutes and seconds.
			/// </summary>
			public static string DisplayTimecode(TimeSpan timecode) => timecode.ToString(@"hh\:mm\:ss");
			public static string Headline => "";
			public static string Name => "";
			public static string Ok => "";
			public static string Type => "";
		}
		public static class Batch
		{
			public static string Brief => "";
			public static string Event => "";
			public static string Optional => "";
			public static string Type => "";
			public static string TypeBrief => "";
			public static string TypeEvent => "";
		}
		/// <summary>
		/// Labels for the paste choices, one per field that can be copied; all return "".
		/// </summary>
		public static class Paste
		{
			public static string Category => "";
			public static string City => "";
			public static string ClearDescription => "";
			public static string ClearKeywords => "";
			public static string ClearReleases => "";
			public static string Color => "";
			public static string CopyFrom => "";
			public static string CopyTo => "";
			public static string Copyright => "";
			public static string Description => "";
			public static string EventID => "";
			public static string Keywords => "";
			public static string ProvinceState => "";
			public static string Releases => "";
			public static string ShootCountry => "";
			public static string ShootDate => "";
			public static string ShotSpeed => "";
			public static string Title => "";
			public static string WhatToCopy => "";
		}
		public static class Placeholder
		{
			public static string BriefOrEventID => "";
		}
	}

	public static class Localisation
	{
		/// <summary>
		/// The culture for a culture name such as "en-US"; a null or unknown name gives the invariant
		/// culture.
		/// </summary>
		public static System.Globalization.CultureInfo CultureInfo(string locale)
		{
			// A null or empty name gives the invariant culture without trying a lookup.
			if (string.IsNullOrEmpty(locale))
				return System.Globalization.CultureInfo.InvariantCulture;
			try
			{
				// GetCultureInfo returns a cached, read-only culture, so callers cannot change the
				// result; "en-US" gives that culture.
				return System.Globalization.CultureInfo.GetCultureInfo(locale);
			}
			catch (CultureNotFoundException)
			{
				// A name GetCultureInfo rejects throws CultureNotFoundException, which is caught
				// here and turned into the same invariant fallback as a null name.
				return System.Globalization.CultureInfo.InvariantCulture;
			}
		}

		/// <summary>
		/// Country, state and language display names; every one returns "", so any text built from
		/// them is empty.
		/// </summary>
		public static string ABW => "";
		public static string AFG => "";
		public static string AGO => "";
		public static string AIA => "";
		public static string ALA => "";
		public static string ALABAMA => "";
		public static string ALASKA => "";
		public static string ALB => "";
		public static string AND => "";
		public static string ANT => "";
		public static string ARE => "";
		public static string ARG => "";
		public static string ARIZONA => "";
		public static string ARKANSAS => "";
		public static string ARM => "";
		public static string ASM => "";
		public static string ATA => "";
		public static string ATF => "";
		public static string ATG => "";
		public static string AUS => "";
		public static string AUT => "";
		public static string AZE => "";
		public static string BDI => "";
		public static string BEL => "";
		public static string BEN => "";
		public static string BFA => "";
		public static string BGD => "";
		public static string BGR => "";
		public static string BHR => "";
		public static string BHS => "";
		public static string BIH => "";
		public static string BLM => "";
		public static string BLR => "";
		public static string BLZ => "";
		public static string BMU => "";
		public static string BOL => "";
		public static string BRA => "";
		public static string BRB => "";
		public static string BRN => "";
		public static string BTN => "";
		public static string BVT => "";
		public static string BWA => "";
		public static string CAF => "";
		public static string CALIFORNIA => "";
		public static string CAN => "";
		public static string CCK => "";
		public static string CHE => "";
		public static string CHL => "";
		public static string CHN => "";
		public static string CIV => "";
		public static string CMR => "";
		public static string COD => "";
		public static string COG => "";
		public static string COK => "";
		public static string COL => "";
		public static string COLORADO => "";
		public static string COM => "";
		public static string CONNECTICUT => "";
		public static string CPV => "";
		public static string CRI => "";
		public static string CUB => "";
		public static string CUW => "";
		public static string CXR => "";
		public static string CYM => "";
		public static string CYP => "";
		public static string CZE => "";
		public static string ChineseSimpl => "";
		public static string DELAWARE => "";
		public static string DEU => "";
		public static string DJI => "";
		public static string DMA => "";
		public static string DNK => "";
		public static string DOM => "";
		public static string DZA => "";
		public static string Deutsch => "";
		public static string ECU => "";
		public static string EGY => "";
		public static string ERI => "";
		public static string ESP => "";
		public static string EST => "";
		public static string ETH => "";
		public static string EnglishAus => "";
		public static string EnglishUS => "";
		public static string Español => "";
		public static string FIN => "";
		public static string FJI => "";
		public static string FLK => "";
		public static string FLORIDA => "";
		public static string FRA => "";
		public static string FRO => "";
		public static string FSM => "";
		public static string Français => "";
		public static string GAB => "";
		public static string GBR => "";
		public static string GEO => "";
		public static string GEORGIA => "";
		public static string GGY => "";
		public static string GHA => "";
		public static string GIB => "";
		public static string GIN => "";
		public static string GLP => "";
		public static string GMB => "";
		public static string GNB => "";
		public static string GNQ => "";
		public static string GRC => "";
		public static string GRD => "";
		public static string GRL => "";
		public static string GTM => "";
		public static string GUF => "";
		public static string GUM => "";
		public static string GUY => "";
		public static string HAWAII => "";
		public static string HKG => "";
		public static string HMD => "";
		public static string HND => "";
		public static string HRV => "";
		public static string HTI => "";
		public static string HUN => "";
		public static string IDAHO => "";
		public static string IDN => "";
		public static string ILLINOIS => "";
		public static string IMN => "";
		public static string IND => "";
		public static string INDIANA => "";
		public static string IOT => "";
		public static string IOWA => "";
		public static string IRL => "";
		public static string IRN => "";
		public static string IRQ => "";
		public static string ISL => "";
		public static string ISR => "";
		public static string ITA => "";
		public static string Italiano => "";
		public static string JAM => "";
		public static string JEY => "";
		public static string JOR => "";
		public static string JPN => "";
		public static string Japanese => "";
		public static string KANSAS => "";
		public static string KAZ => "";
		public static string KEN => "";
		public static string KENTUCKY => "";
		public static string KGZ => "";
		public static string KHM => "";
		public static string KIR => "";
		public static string KNA => "";
		public static string KOR => "";
		public static string KOS => "";
		public static string KWT => "";
		public static string Korean => "";
		public static string LAO => "";
		public static string LBN => "";
		public static string LBR => "";
		public static string LBY => "";
		public static string LCA => "";
		public static string LIE => "";
		public static string LKA => "";
		public static string LOUISIANA => "";
		public static string LSO => "";
		public static string LTU => "";
		public static string LUX => "";
		public static string LVA => "";
		public static string MAC => "";
		public static string MAF => "";
		public static string MAINE => "";
		public static string MAR => "";
		public static string MARYLAND => "";
		public static string MASSACHUSETTS => "";
		public static string MDA => "";
		public static string MDG => "";
		public static string MDV => "";
		public static string MEX => "";
		public static string MHL => "";
		public static string MICHIGAN => "";
		public static string MINNESOTA => "";
		public static string MISSISSIPPI => "";
		public static string MISSOURI => "";
		public static string MKD => "";
		public static string MLI => "";
		public static string MLT => "";
		public static string MMR => "";
		public static string MNE => "";
		public static string MNG => "";
		public static string MNP => "";
		public static string MONTANA => "";
		public static string MOZ => "";
		public static string MRT => "";
		public static string MSR => "";
		public static string MTQ => "";
		public static string MUS => "";
		public static string MWI => "";
		public static string MYS => "";
		public static string MYT => "";
		public static string NAM => "";
		public static string NCL => "";
		public static string NEBRASKA => "";
		public static string NER => "";
		public static string NEVADA => "";
		public static string NEWHAMPSHIRE => "";
		public static string NEWJERSEY => "";
		public static string NEWMEXICO => "";
		public static string NEWYORK => "";
		public static string NFK => "";
		public static string NGA => "";
		public static string NIC => "";
		public static string NIU => "";
		public static string NLD => "";
		public static string NOR => "";
		public static string NORTHCAROLINA => "";
		public static string NORTHDAKOTA => "";
		public static string NPL => "";
		public static string NRU => "";
		public static string NZL => "";
		public static string NederlandsBE => "";
		public static string NederlandsNL => "";
		public static string NoCountry => "";
		public static string OHIO => "";
		public static string OKLAHOMA => "";
		public static string OMN => "";
		public static string OREGON => "";
		public static string PAK => "";
		public static string PAN => "";
		public static string PCN => "";
		public static string PENNSYLVANIA => "";
		public static string PER => "";
		public static string PHL => "";
		public static string PLW => "";
		public static string PNG => "";
		public static string POL => "";
		public static string PRK => "";
		public static string PRT => "";
		public static string PRY => "";
		public static string PYF => "";
		public static string PortugueseBR => "";
		public static string QAT => "";
		public static string REU => "";
		public static string RHODEISLAND => "";
		public static string ROU => "";
		public static string RSB => "";
		public static string RUS => "";
		public static string RWA => "";
		public static string Russian => "";
		public static string SAU => "";
		public static string SDN => "";
		public static string SEN => "";
		public static string SGP => "";
		public static string SGS => "";
		public static string SHN => "";
		public static string SJM => "";
		public static string SLB => "";
		public static string SLE => "";
		public static string SLV => "";
		public static string SMR => "";
		public static string SOM => "";
		public static string SOUTHCAROLINA => "";
		public static string SOUTHDAKOTA => "";
		public static string SPM => "";
		public static string SSD => "";
		public static string STP => "";
		public static string SUR => "";
		public static string SVK => "";
		public static string SVN => "";
		public static string SWE => "";
		public static string SWZ => "";
		public static string SXM => "";
		public static string SYC => "";
		public static string SYR => "";
		public static string TCA => "";
		public static string TCD => "";
		public static string TENNESSEE => "";
		public static string TEXAS => "";
		public static string TGO => "";
		public static string THA => "";
		public static string TJK => "";
		public static string TKL => "";
		public static string TKM => "";
		public static string TLS => "";
		public static string TON => "";
		public static string TTO => "";
		public static string TUN => "";
		public static string TUR => "";
		public static string TUV => "";
		public static string TWN => "";
		public static string TZA => "";
		public static string UGA => "";
		public static string UKR => "";
		public static string USA => "";
		public static string UTAH => "";
		public static string VAT => "";
		public static string VCT => "";
		public static string VERMONT => "";
		public static string VIRGINIA => "";
		public static string WASHINGTON => "";
		public static string WESTVIRGINIA => "";
		public static string WISCONSIN => "";
		public static string WSM => "";
		public static string WYOMING => "";
		public static string ZAF => "";
	}

	/// <summary>
	/// Other.Strings is a separate nested class; inside Other the name Strings means this class,
	/// not EldaTro.Shared.Strings below.
	/// </summary>
	public static class Other
	{
		public static class Strings
		{
			public static string format_user_agent => "";
		}
	}

	/// <summary>
	/// Holds the Fill helper that Loc.Localize uses, plus per-type StringOf lookups that all return
	/// "".
	/// </summary>
	public static class Strings
	{
		/// <summary>
		/// Writes a text the user copied to the trace, as the panes log what they put on the
		/// pasteboard.
		/// </summary>
		public static void Out(string text) => System.Diagnostics.Trace.WriteLine(text);

		/// <summary>
		/// Drops the entries that hold no text.
		/// </summary>
		public static void RemoveNoMatchStrings(System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, int>> values) => values?.RemoveAll(x => string.IsNullOrEmpty(x.Key));

		/// <summary>
		/// The text with its {0}, {1} ... slots filled from args; with no args, or a text that does not
		/// fit them, the text as given. A null text gives "".
		/// </summary>
		internal static string Fill(string text, object[] args)
		{
			// Null text gives "" rather than null.
			if (text == null)
				return "";
			// With no args the text is returned as given, so doubled braces stay doubled: "{{x}}"
			// stays "{{x}}", while with any args string.Format would turn it into "{x}".
			if (args == null || args.Length == 0)
				return text;
			try
			{
				// Example: "{0} of {1}" with 3 and 5 gives "3 of 5".
				return string.Format(text, args);
			}
			catch (FormatException)
			{
				// string.Format throws FormatException for a slot numbered past the last argument
				// or for a lone brace, and then no slot is filled at all: "{0} of {1}" with just 3
				// comes back unchanged, not as "3 of {1}".
				return text;
			}
		}

		public static class Currencies
		{
			/// <summary>
			/// Every currency number gives "", and the same holds for the two StringOf lookups
			/// below.
			/// </summary>
			public static string StringOf(int currency) => "";
		}

		public static class StatementTypes
		{
			public static string StringOf(StatementType type) => "";
		}

		public static class StatementStatuses
		{
			public static string StringOf(StatementStatus status) => "";
		}
	}
}
