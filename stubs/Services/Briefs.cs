// Stand-in for the agency's brief services, part of the services' stand-in: the brief feed (FIR,
// at <url>fir/briefs, the list of briefs), the contributor hub's briefs by need category (CONT,
// at <url>cont/briefs/<group>, {d: [...]} in the hub's shape) and the briefs' thumbnails (at
// <url>fir/thumbs/<name>). It answers from the briefs a test or a try gave it through
// POST /standin/briefs (the agency's shape; a brief with a "group" is a hub brief) and the
// thumbnails given through POST /standin/brief_thumbs/<name> (the image's bytes).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace ServicesServer
{
	public sealed partial class ServicesStandIn
	{
		/// <summary>Brief thumbnails by name.</summary>
		readonly Dictionary<string, byte[]> briefThumbs = new Dictionary<string, byte[]>();
		/// <summary>The brief lists asked for, by path (fir/briefs, cont/briefs/GROUP).</summary>
		public readonly List<string> BriefRequests = new List<string>();

		/// <summary>The hub's brief type codes (CONT_Brief.BriefType) by the feed's brief types.</summary>
		static readonly Dictionary<string, string> HubTypeCodes = new Dictionary<string, string>
		{
			["illustration"] = "2", ["stills"] = "3", ["video"] = "4", ["custom"] = "7",
		};

		/// <summary>The brief services' requests; null for any other path.</summary>
		Reply Briefs(string verb, string[] path, byte[] body)
		{
			string area = string.Join("/", path.Take(2));
			if (verb == "POST" && area == "standin/brief_thumbs" && path.Length == 3)
			{
				briefThumbs[path[2]] = body;
				return Json(new JsonObject());
			}
			if (verb == "GET" && area == "fir/thumbs" && path.Length == 3)
				return briefThumbs.TryGetValue(path[2], out byte[] image)
					? new Reply { ContentType = "image/png", Bytes = image }
					: Error(404, "not_found", "No such thumbnail.");
			if (verb == "GET" && (area == "fir/briefs" || area == "cont/briefs"))
				BriefRequests.Add(string.Join("/", path));
			if (verb == "GET" && area == "fir/briefs" && path.Length == 2)
				return Json(new JsonArray(briefs.Values.Where(b => Str(b, "group") == null).Select(b => (JsonNode)b.DeepClone()).ToArray()));
			if (verb == "GET" && area == "cont/briefs" && path.Length == 3)
				return Json(new JsonObject { ["d"] = new JsonArray(briefs.Values.Where(b => Str(b, "group") == path[2]).Select(b => (JsonNode)HubBrief(b)).ToArray()) });
			return null;
		}

		/// <summary>A brief in the hub's shape.</summary>
		static JsonObject HubBrief(JsonObject brief)
		{
			string type = Str(brief, "briefType") ?? "";
			var hub = new JsonObject
			{
				["Id"] = int.Parse(Str(brief, "id")),
				["Title"] = Str(brief, "title"),
				["Body"] = Str(brief, "description"),
				["BriefType"] = HubTypeCodes.TryGetValue(type, out string code) ? code : "1",
				["Starts"] = Str(brief, "startDate"),
				["Expires"] = Str(brief, "endDate"),
				["Stills"] = type == "stills",
				["Video"] = type == "video",
				["Illustration"] = type == "illustration",
			};
			if (Str(brief, "meId") is string meid)
				hub["Meid"] = "MEID" + meid;
			if (brief["parentId"] is JsonNode parent)
				hub["ParentId"] = parent.DeepClone();
			if (Str(brief, "backgroundImageUrl") is string image)
				hub["Image"] = new JsonObject { ["LargeUrl"] = image };
			if (brief["tags"] is JsonObject tags)
				hub["Tags"] = new JsonArray(tags.Where(t => t.Value?.GetValue<bool>() == true).Select(t => (JsonNode)new JsonObject { ["Text"] = t.Key }).ToArray());
			return hub;
		}
	}
}
