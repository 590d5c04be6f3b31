using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace eldatro
{
	/// <summary>
	/// Reads the parts of a custom-content brief's body (the contributor hub's briefs of type 7):
	/// its title is the body's first line of text, its MEID the number after "MEID", its regions
	/// the rest of the line that begins with "Region".
	/// </summary>
	public static class Brief
	{
		static IEnumerable<string> TextLines(string body) =>
			Regex.Replace(Regex.Replace(body ?? "", "<(br|/p|/div|/h[1-6]|/li)[^>]*>", "\n", RegexOptions.IgnoreCase), "<[^>]*>", "")
				.Split('\n').Select(line => System.Net.WebUtility.HtmlDecode(line).Trim()).Where(line => line.Length > 0);

		/// <summary>The body's first line of text, or null for an empty body.</summary>
		public static string FetchCleanTitleFromCustomBriefBody(string body) => TextLines(body).FirstOrDefault();

		/// <summary>The MEID the body names, as four digits at least (as CONT_Brief.CleanMeid gives it); null when none.</summary>
		public static string FetchMeidFromCustomBriefBody(string body)
		{
			Match match = Regex.Match(body ?? "", @"MEID\W*(\d+)", RegexOptions.IgnoreCase);
			return match.Success ? match.Groups[1].Value.PadLeft(4, '0') : null;
		}

		/// <summary>The regions the body names (after "Region...:"), or null.</summary>
		public static string FetchRegionsFromCustomBriefBody(string body) =>
			TextLines(body).Select(line => Regex.Match(line, @"^Regions?\s*:\s*(.+)$", RegexOptions.IgnoreCase)).FirstOrDefault(m => m.Success)?.Groups[1].Value.Trim();
	}
}

namespace EldaTro.Shared
{
	public partial class Term
	{
		/// <summary>The term's ID as text (the contributor hub's tags carry it so).</summary>
		public string Id { get => ID.ToString(); set => ID = int.TryParse(value, out int id) ? id : 0; }
	}

	public partial class CONT
	{
		/// <summary>
		/// The briefs of one need category (CONTCmd.BriefGroups) from the contributor hub, at the
		/// hub's mapping in Options: "{MapCONT}/briefs/{group}".
		/// </summary>
		public async Task<CONT_Briefs> GetBriefs(string group, CancellationToken cancellationToken)
		{
			BaseUrl = App.CUR.Options.MapCONT.TrimEnd('/');
			Client ??= new HttpClient { MaxResponseContentBufferSize = MaxContentBufferSize };
			using HttpResponseMessage response = await Client.GetAsync(BaseUrl + "/briefs/" + Uri.EscapeDataString(group), cancellationToken).ConfigureAwait(false);
			string content = await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
			if (!response.IsSuccessStatusCode)
				throw new HttpRequestException("CONT " + group + ": " + (int)response.StatusCode + " " + content);
			return Utility.JsonDeserializeFromString<CONT_Briefs>(content);
		}
	}

	public partial class Brief
	{
		/// <summary>
		/// Takes a contributor-hub brief: its custom-content body gives the title, MEID and regions;
		/// local interest is kept.
		/// </summary>
		public void ReadFromCONT(CONT_Brief contBrief)
		{
			_this.ESPID = contBrief.Id.ToString();
			_this.ESPOldID = contBrief.Id;
			_this.ESPParentID = contBrief.ParentId ?? 0;
			_this.Type = contBrief.BriefType == "7" ? BriefType.CustomContent : BriefType.Creative;
			_this.TitleInEnglish = contBrief.Title ?? "";
			_this.Title = (contBrief.BriefType == "7" ? contBrief.CleanTitle : null) ?? contBrief.Title ?? "";
			_this.Body = contBrief.Body ?? "";
			_this.MEID = contBrief.ExtractedMEID ?? (contBrief.Meid != null ? contBrief.CleanMeid : "");
			_this.Regions = contBrief.Regions ?? "";
			_this.ThumbUrl = contBrief.Image?.LargeUrl ?? contBrief.Image?.SmallUrl ?? "";
			_this.StartsAt = contBrief.StartsAt;
			_this.ExpiresAt = contBrief.ExpiresAt;
			_this.IsStills = contBrief.Stills;
			_this.IsVideo = contBrief.Video;
			_this.IsIllustration = contBrief.Illustration;
			_this.AlwaysNeeded = contBrief.AlwaysNeeded;
			_this.NegativeDaysRemaining = contBrief.NegativeDaysRemaining;
			_this.ExclusivesOnly = contBrief.ExcusivesOnly;
			foreach (CONT_Tag tag in contBrief.Tags ?? new List<CONT_Tag>())
				if (!_this.Keywords.Contains(tag.Text))
					_this.Keywords.Add(tag.Text);
			NotifyCoreItemChanged();
		}
	}
}
