// Stand-in for the agency's services, part of the services stand-in: the asset and boards API
// (gty/api/<language>/: boards, a board's assets, the portfolio search, images and videos by id),
// its sign-in (gty/auth: a bearer token per site, iStock or Getty), its site (gty/web), the iStock
// site's sign-in (ist/signin), the statements site (acm: statement periods, contracts and a
// period's royalty TSV; its sign-in at acm/auth/login opens a session) and the marketplace API's
// sign-in (jag/oauth/token). It answers from what its callers gave it through standin/agency/:
// accounts (a site, user name and password: those are accepted, all others refused), boards with
// their assets, portfolio assets and statement files.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace ServicesServer
{
	public sealed partial class ServicesStandIn
	{
		/// <summary>Passwords by site ("istock", "getty", "acm", "jag") and user name.</summary>
		readonly Dictionary<(string site, string user), string> agencyAccounts = new Dictionary<(string, string), string>();
		/// <summary>Tokens and sessions the agency's sign-ins issued: their site and user.</summary>
		readonly Dictionary<string, (string site, string user)> agencyTokens = new Dictionary<string, (string, string)>();
		/// <summary>Boards (each with its "assets") by the user they belong to.</summary>
		readonly Dictionary<string, List<JsonObject>> agencyBoards = new Dictionary<string, List<JsonObject>>();
		/// <summary>Published assets; "asset_family" is "image" or "video", "artist" the contributor.</summary>
		readonly List<JsonObject> portfolio = new List<JsonObject>();
		/// <summary>Statement files: user, period, text, contract_id, contract_description, has_connect, tsv.</summary>
		readonly List<JsonObject> statementFiles = new List<JsonObject>();

		/// <summary>
		/// Answers the agency's paths and its standin/agency calls; null for any other path.
		/// </summary>
		Reply Agency(string verb, string[] path, System.Collections.Specialized.NameValueCollection query, string authorization, byte[] body)
		{
			string area = string.Join("/", path.Take(2));
			if (area == "standin/agency")
				return AgencyStandIn(path.ElementAtOrDefault(2), Parse(body));
			if (area == "gty/auth" && verb == "POST" && path.ElementAtOrDefault(2) == "oauth2" && path.ElementAtOrDefault(3) == "token")
			{
				var form = Form(body);
				return SignIn(form.GetValueOrDefault("site"), form.GetValueOrDefault("username"), form.GetValueOrDefault("password"), "bearer");
			}
			if (area == "gty/api" && path.Length >= 4)
				return GtyApi(path.Skip(3).ToArray(), query, authorization);
			if (area == "gty/web")
				return new Reply { ContentType = "text/html", Body = "<html><body>" + WebUtility.HtmlEncode(string.Join("/", path.Skip(2))) + "</body></html>" };
			if (area == "ist/signin" && verb == "POST")
			{
				var form = Form(body);
				return Accepted("istock", form.GetValueOrDefault("username"), form.GetValueOrDefault("password"))
					? Json(new JsonObject { ["Status"] = "ok" }) : Json(new JsonObject { ["Status"] = "refused" }, 401);
			}
			if (area == "acm/auth" && verb == "POST" && path.ElementAtOrDefault(2) == "login")
			{
				var form = Form(body);
				Reply reply = SignIn("acm", form.GetValueOrDefault("username"), form.GetValueOrDefault("password"), "session");
				if (reply.Status == 200)
				{
					string session = Str(Parse(Encoding.UTF8.GetBytes(reply.Body)), "access_token");
					reply = Json(new JsonObject { ["Status"] = "ok" });
					reply.Headers["Set-Cookie"] = "acm_session=" + session + "; Path=/";
				}
				return reply;
			}
			if (area == "acm/statements" && verb == "GET")
				return Statements(path.ElementAtOrDefault(2), query, authorization);
			if (area == "jag/oauth" && verb == "POST" && path.ElementAtOrDefault(2) == "token")
			{
				var form = Form(body);
				return SignIn("jag", form.GetValueOrDefault("client_id"), form.GetValueOrDefault("client_secret"), "bearer");
			}
			return null;
		}

		static Dictionary<string, string> Form(byte[] body) =>
			Encoding.UTF8.GetString(body).Split('&', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('=', 2))
				.GroupBy(p => WebUtility.UrlDecode(p[0])).ToDictionary(g => g.Key, g => g.Last().Length > 1 ? WebUtility.UrlDecode(g.Last()[1]) : "");

		bool Accepted(string site, string user, string password) =>
			site != null && user != null && agencyAccounts.TryGetValue((site, user), out string kept) && kept == password && !string.IsNullOrEmpty(password);

		/// <summary>A token of the site for an accepted user name and password, else 401.</summary>
		Reply SignIn(string site, string user, string password, string type)
		{
			if (!Accepted(site, user, password))
				return Error(401, "invalid_grant", "The user name or password is not right.");
			string token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
			agencyTokens[token] = (site, user);
			return Json(new JsonObject { ["access_token"] = token, ["token_type"] = type, ["expires_in"] = TokenLifetime });
		}

		/// <summary>The user of a token ("Bearer x") or session ("Session x") of one of the sites, else null.</summary>
		string AgencyUser(string authorization, params string[] sites)
		{
			string token = authorization?.Split(' ', 2).ElementAtOrDefault(1)?.Trim();
			return token != null && agencyTokens.TryGetValue(token, out var held) && sites.Contains(held.site) ? held.user : null;
		}

		static int Int(string text, int fallback) => int.TryParse(text, out int value) && value > 0 ? value : fallback;

		static JsonArray Page(IEnumerable<JsonNode> items, int page, int pageSize) =>
			new JsonArray(items.Skip((page - 1) * pageSize).Take(pageSize).Select(i => i.DeepClone()).ToArray());

		Reply GtyApi(string[] path, System.Collections.Specialized.NameValueCollection query, string authorization)
		{
			string first = path[0];
			if (first == "boards")
			{
				string user = AgencyUser(authorization, "istock", "getty");
				if (user == null)
					return Error(401, "invalid_token", "The access token is missing, unknown or expired.");
				var boards = agencyBoards.GetValueOrDefault(user) ?? new List<JsonObject>();
				int page = Int(query["page"], 1), pageSize = Int(query["page_size"], 30);
				if (path.Length == 1)
				{
					var list = boards.Select(b => { var copy = (JsonObject)b.DeepClone(); copy.Remove("assets"); return (JsonNode)copy; });
					return Json(new JsonObject { ["board_count"] = boards.Count, ["boards"] = Page(list, page, pageSize) });
				}
				JsonObject board = boards.FirstOrDefault(b => Str(b, "id") == path[1]);
				if (board == null)
					return Error(404, "not_found", "No such board.");
				var reply = (JsonObject)board.DeepClone();
				reply["assets"] = Page((board["assets"] as JsonArray ?? new JsonArray()).Select(a => a), page, pageSize);
				return Json(reply);
			}
			if (first == "assets" && path.ElementAtOrDefault(1) == "search_fixed.php")
			{
				string family = query["type"] == "videos" ? "video" : "image";
				string[] artists = (query["artist_ids"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries);
				string phrase = query["phrase"] ?? "";
				var found = portfolio.Where(a => (Str(a, "asset_family") ?? "image") == family
					&& (artists.Length == 0 || artists.Contains(Str(a, "artist")))
					&& (phrase == "" || (Str(a, "title") ?? "").Contains(phrase, StringComparison.OrdinalIgnoreCase))).ToList();
				int page = Int(query["page_number"], 1), pageSize = Int(query["page_size"], 30);
				return Json(new JsonObject { ["result_count"] = found.Count, [family + "s"] = Page(found, page, pageSize) });
			}
			if ((first == "images" || first == "videos") && query["action"] == "fetch")
			{
				string[] ids = (query["ids"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries);
				string family = first.TrimEnd('s');
				var found = ids.Select(id => portfolio.FirstOrDefault(a => Str(a, "id") == id && (Str(a, "asset_family") ?? "image") == family)).Where(a => a != null);
				return Json(new JsonObject
				{
					[first] = new JsonArray(found.Select(a => a.DeepClone()).ToArray()),
					[first + "_not_found"] = new JsonArray(ids.Where(id => !found.Any(a => Str(a, "id") == id)).Select(id => (JsonNode)id).ToArray()),
				});
			}
			return Error(404, "not_found", "gty/api/" + string.Join("/", path));
		}

		Reply Statements(string what, System.Collections.Specialized.NameValueCollection query, string authorization)
		{
			string user = AgencyUser(authorization, "acm");
			if (user == null)
				return Json(new JsonObject { ["Status"] = "not signed in" }, 401);
			var mine = statementFiles.Where(s => Str(s, "user") == user).ToList();
			var contracts = mine.GroupBy(s => Str(s, "contract_id")).Select(g => g.First()).ToList();
			switch (what)
			{
				case "periods":
					return Json(new JsonObject
					{
						["Status"] = "ok",
						["Options"] = new JsonObject
						{
							["AvailableStatementPeriods"] = new JsonArray(mine.GroupBy(s => Str(s, "period")).OrderByDescending(g => g.Key)
								.Select(g => (JsonNode)new JsonObject { ["Text"] = Str(g.First(), "text") ?? g.Key, ["Value"] = g.Key }).ToArray()),
							["AvailableContracts"] = new JsonArray(contracts.Select(s => (JsonNode)new JsonObject
								{ ["Text"] = Str(s, "contract_description"), ["Value"] = Str(s, "contract_id") + "-" + Str(s, "contract_description") }).ToArray()),
						},
					});
				case "download":
					JsonObject file = mine.FirstOrDefault(s => Str(s, "period") == query["period"] && Str(s, "contract_id") == query["contract"]);
					return file == null ? Json(new JsonObject { ["Status"] = "no statement" }, 404) : Json(new JsonObject { ["Status"] = "ok", ["Body"] = Str(file, "tsv") });
			}
			return Json(new JsonObject { ["Status"] = "not found" }, 404);
		}

		/// <summary>What a test or a try gives the agency's services.</summary>
		Reply AgencyStandIn(string what, JsonNode request)
		{
			switch (what)
			{
				case "accounts":
					agencyAccounts[(Str(request, "site"), Str(request, "username"))] = Str(request, "password");
					return Json(new JsonObject());
				case "boards":
				{
					string user = Str(request, "user");
					var board = (JsonObject)request["board"].DeepClone();
					board["asset_count"] = (board["assets"] as JsonArray)?.Count ?? 0;
					if (!agencyBoards.TryGetValue(user, out var boards))
						agencyBoards[user] = boards = new List<JsonObject>();
					boards.RemoveAll(b => Str(b, "id") == Str(board, "id"));
					boards.Add(board);
					return Json(new JsonObject());
				}
				case "portfolio":
					foreach (JsonNode asset in request as JsonArray ?? new JsonArray())
					{
						portfolio.RemoveAll(a => Str(a, "id") == Str(asset, "id"));
						portfolio.Add((JsonObject)asset.DeepClone());
					}
					return Json(new JsonObject());
				case "statements":
					statementFiles.Add((JsonObject)request.DeepClone());
					return Json(new JsonObject());
			}
			return Error(404, "not_found", "standin/agency/" + what);
		}
	}
}
