// Stand-in for the contributor site's downloads, part of the services stand-in: the file of an
// asset on sale (esp/site/<route>/download/<sale id>) and the search of the assets on sale by
// keywords (esp/site/<route>/search?phrase=<words>), answered from the sales its callers gave it
// through standin/sales (id, file name, keywords, content in base64).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace ServicesServer
{
	public sealed partial class ServicesStandIn
	{
		/// <summary>The assets on sale, by sale id.</summary>
		readonly Dictionary<string, JsonObject> sales = new Dictionary<string, JsonObject>(StringComparer.OrdinalIgnoreCase);

		void AddSales(JsonNode request)
		{
			foreach (JsonNode sale in request.AsArray())
				sales[Str(sale, "id")] = sale.DeepClone().AsObject();
		}

		/// <summary>
		/// A download from the site, or null for its other pages.
		/// </summary>
		Reply Site(string verb, string[] path, System.Collections.Specialized.NameValueCollection query)
		{
			if (verb != "GET" || path.Length < 2)
				return null;
			if (path[1] == "download")
			{
				if (!sales.TryGetValue(path.ElementAtOrDefault(2) ?? "", out JsonObject sale))
					return Error(404, "not_found", "No such sale.");
				return Attachment(Str(sale, "name"), Convert.FromBase64String(Str(sale, "content") ?? ""), "application/octet-stream");
			}
			if (path[1] == "search")
			{
				// Each word of the phrase must be in one of a sale's keywords.
				string[] words = (query["phrase"] ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
				var found = sales.Values.Where(s => words.Length > 0 && words.All(w =>
					(s["keywords"] as JsonArray ?? new JsonArray()).Any(k => k.ToString().Contains(w, StringComparison.OrdinalIgnoreCase))));
				var result = new JsonArray(found.Select(s => (JsonNode)new JsonObject { ["id"] = Str(s, "id"), ["name"] = Str(s, "name") }).ToArray());
				return Attachment("search.json", System.Text.Encoding.UTF8.GetBytes(result.ToJsonString()), "application/json");
			}
			return null;
		}

		static Reply Attachment(string name, byte[] bytes, string type) => new Reply
		{
			Bytes = bytes, ContentType = type,
			Headers = { ["Content-Disposition"] = "attachment; filename=\"" + name + "\"" },
		};
	}
}
