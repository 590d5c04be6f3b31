// Stand-in for the remote services the program calls, run on this machine: the contributor
// service (ESP: sign-in, submission batches, contributions, releases, uploaded parts, reviews,
// keywords, visual suggestions, controlled values, field restrictions, events) and its recent-activity service
// (ESPUI), and the agency's briefs (under the API's spec service); the agency's other services
// (asset and boards API, sign-ins, site, statements site) are in Agency.cs, the contributor site's
// downloads in Site.cs. It keeps what its callers send and answers from what it holds. Reviews, keywords, visual suggestions,
// controlled values, field restrictions, events, briefs and recent activity come from the stand-in's own
// calls under /standin/. Its sign-in issues a bearer token for the user name and password it is
// given (the first password a user name signs in with is the one it keeps).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace ServicesServer
{
	public sealed partial class ServicesStandIn : IDisposable
	{
		public const string DefaultPrefix = "http://127.0.0.1:5081/";

		readonly HttpListener listener = new HttpListener();
		readonly object gate = new object();
		public readonly string Root;

		/// <summary>Seconds a token lives.</summary>
		public const int TokenLifetime = 3600;

		// Sign-in
		readonly Dictionary<string, string> passwords = new Dictionary<string, string>();
		readonly Dictionary<string, (string user, DateTime expires)> tokens = new Dictionary<string, (string, DateTime)>();
		readonly Dictionary<string, string> refreshTokens = new Dictionary<string, string>();
		readonly Dictionary<string, JsonObject> sessions = new Dictionary<string, JsonObject>();

		// What the callers sent, by id
		public readonly Dictionary<string, JsonObject> Batches = new Dictionary<string, JsonObject>();
		public readonly Dictionary<string, JsonObject> Contributions = new Dictionary<string, JsonObject>();
		public readonly Dictionary<string, JsonObject> Releases = new Dictionary<string, JsonObject>();
		/// <summary>Uploaded parts by "kind/id/part".</summary>
		public readonly Dictionary<string, byte[]> Parts = new Dictionary<string, byte[]>();

		// What the stand-in's own calls gave it
		readonly List<JsonObject> reviews = new List<JsonObject>();
		readonly List<JsonObject> keywords = new List<JsonObject>();
		/// <summary>Visual suggestions: a term for a contribution's image ({contribution_id, term_id, term}).</summary>
		readonly List<JsonObject> visualSuggestions = new List<JsonObject>();
		readonly List<JsonObject> events = new List<JsonObject>();
		JsonNode controlledValues = new JsonObject();
		readonly Dictionary<string, JsonNode> fieldRestrictions = new Dictionary<string, JsonNode>();
		JsonNode recentActivity = new JsonObject();
		/// <summary>The agency's briefs, by id.</summary>
		readonly Dictionary<string, JsonObject> briefs = new Dictionary<string, JsonObject>();

		public ServicesStandIn(string prefix)
		{
			Root = prefix.EndsWith("/") ? prefix : prefix + "/";
			listener.Prefixes.Add(Root);
			listener.Start();
			Task.Run(Serve);
		}

		async Task Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = await listener.GetContextAsync(); }
				catch (Exception) { return; }
				_ = Task.Run(() => Handle(context));
			}
		}

		void Handle(HttpListenerContext context)
		{
			var request = context.Request;
			byte[] body;
			using (var memory = new MemoryStream())
			{
				request.InputStream.CopyTo(memory);
				body = memory.ToArray();
			}
			Reply reply;
			try
			{
				lock (gate)
					reply = Route(request.HttpMethod, request.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray(),
						request.QueryString, request.Headers["Authorization"], request.ContentType ?? "", body);
			}
			catch (Exception e)
			{
				reply = Error(400, "bad_request", e.Message);
			}
			var response = context.Response;
			response.StatusCode = reply.Status;
			response.ContentType = reply.ContentType;
			foreach (var header in reply.Headers)
				response.Headers[header.Key] = header.Value;
			byte[] bytes = reply.Bytes ?? Encoding.UTF8.GetBytes(reply.Body ?? "");
			response.ContentLength64 = bytes.Length;
			response.OutputStream.Write(bytes, 0, bytes.Length);
			response.Close();
		}

		sealed class Reply
		{
			public int Status = 200;
			public string Body = "";
			public byte[] Bytes;
			public string ContentType = "application/json";
			public Dictionary<string, string> Headers = new Dictionary<string, string>();
		}

		static Reply Json(JsonNode node, int status = 200) => new Reply { Status = status, Body = node?.ToJsonString() ?? "null" };
		static Reply Error(int status, string error, string description) =>
			Json(new JsonObject { ["error"] = error, ["error_description"] = description }, status);

		static string NewId(string kind = "") => kind + Guid.NewGuid().ToString("N").Substring(0, 12);
		static string Now() => DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'");
		static JsonNode Parse(byte[] body) => body.Length == 0 ? null : JsonNode.Parse(body);
		static string Str(JsonNode node, string name) => node is JsonObject o && o[name] is JsonValue v && v.ToString() is string s && s.Length > 0 ? s : null;

		Reply Route(string verb, string[] path, System.Collections.Specialized.NameValueCollection query, string authorization, string contentType, byte[] body)
		{
			string area = string.Join("/", path.Take(2));
			if (Briefs(verb, path, body) is Reply briefsReply) return briefsReply;
			if (Agency(verb, path, query, authorization, body) is Reply agency) return agency;
			if (area == "esp/auth")
				return Auth(verb, path.Skip(2).ToArray(), query, contentType, body);
			if (path.Length >= 1 && path[0] == "standin")
				return StandIn(verb, path.Skip(1).ToArray(), body);
			if (area == "esp/upload")
				return Upload(verb, path.Skip(2).ToArray(), body);
			if (area == "esp/site")
				return Site(verb, path.Skip(2).ToArray(), query) ?? new Reply { ContentType = "text/html", Body = "<html><body>" + WebUtility.HtmlEncode(string.Join("/", path.Skip(2))) + "</body></html>" };
			// The recent-activity service signs in by its own cookies, which the stand-in does not ask for.
			if (path.Length >= 2 && path[0] == "espui" && path[1] == "recent_activity")
				return Json(recentActivity.DeepClone());
			string user = UserOf(authorization);
			if (user == null)
				return Error(401, "invalid_token", "The access token is missing, unknown or expired.");
			if (area == "esp/api")
				return Api(verb, path.Skip(2).ToArray(), user, body);
			return Error(404, "not_found", string.Join("/", path));
		}

		string UserOf(string authorization)
		{
			if (authorization == null || !authorization.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
				return null;
			return tokens.TryGetValue(authorization.Substring(7).Trim(), out var token) && token.expires > DateTime.UtcNow ? token.user : null;
		}

		JsonObject IssueToken(string user)
		{
			string access = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
			string refresh = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
			tokens[access] = (user, DateTime.UtcNow.AddSeconds(TokenLifetime));
			refreshTokens[refresh] = user;
			return new JsonObject { ["access_token"] = access, ["token_type"] = "bearer", ["expires_in"] = TokenLifetime, ["refresh_token"] = refresh };
		}

		// --- Sign-in: a session, its login window, the token for the session; refresh.
		Reply Auth(string verb, string[] path, System.Collections.Specialized.NameValueCollection query, string contentType, byte[] body)
		{
			string first = path.FirstOrDefault();
			if (verb == "POST" && first == "sessions" && path.Length == 1)
			{
				string id = NewId();
				sessions[id] = new JsonObject { ["state"] = "pending" };
				return Json(new JsonObject { ["session_id"] = id, ["login_url"] = Root + "esp/auth/login?session=" + id });
			}
			if (verb == "POST" && first == "sessions" && path.Length == 3 && path[2] == "token")
			{
				if (!sessions.TryGetValue(path[1], out JsonObject session))
					return Error(404, "invalid_session", "No such sign-in session.");
				switch (Str(session, "state"))
				{
					case "signed_in":
						sessions.Remove(path[1]);
						return Json(session["token"].DeepClone());
					case "refused":
						sessions.Remove(path[1]);
						return Error(400, "invalid_grant", Str(session, "error"));
					default:
						return Json(new JsonObject(), 202);
				}
			}
			if (verb == "GET" && first == "login")
				return new Reply
				{
					ContentType = "text/html",
					Body = "<html><body><form method=\"post\" action=\"login\"><input type=\"hidden\" name=\"session\" value=\"" + WebUtility.HtmlEncode(query["session"]) +
						"\"/><input name=\"username\"/><input name=\"password\" type=\"password\"/><input type=\"submit\"/></form></body></html>",
				};
			if (verb == "POST" && first == "login")
			{
				var form = contentType.Contains("json")
					? (Parse(body) as JsonObject)?.ToDictionary(p => p.Key, p => p.Value?.ToString())
					: Encoding.UTF8.GetString(body).Split('&', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('=', 2))
						.ToDictionary(p => WebUtility.UrlDecode(p[0]), p => p.Length > 1 ? WebUtility.UrlDecode(p[1]) : "");
				form.TryGetValue("session", out string sessionId);
				form.TryGetValue("username", out string user);
				form.TryGetValue("password", out string password);
				if (sessionId == null || !sessions.TryGetValue(sessionId, out JsonObject session))
					return Error(404, "invalid_session", "No such sign-in session.");
				string refusal = string.IsNullOrEmpty(user) || string.IsNullOrEmpty(password) ? "A user name and a password are needed."
					: passwords.TryGetValue(user, out string kept) && kept != password ? "The user name or password is not right." : null;
				if (refusal != null)
				{
					session["state"] = "refused";
					session["error"] = refusal;
					return Error(400, "invalid_grant", refusal);
				}
				passwords[user] = password;
				session["state"] = "signed_in";
				session["token"] = IssueToken(user);
				return new Reply { ContentType = "text/html", Body = "<html><body>Signed in.</body></html>" };
			}
			if (verb == "POST" && first == "token")
			{
				var request = Parse(body);
				string refresh = Str(request, "refresh_token");
				if (Str(request, "grant_type") != "refresh_token" || refresh == null || !refreshTokens.TryGetValue(refresh, out string user))
					return Error(400, "invalid_grant", "The refresh token is unknown.");
				refreshTokens.Remove(refresh);
				return Json(IssueToken(user));
			}
			return Error(404, "not_found", "esp/auth/" + string.Join("/", path));
		}

		// --- The contributor service's actions, answered from what it holds.
		Reply Api(string verb, string[] path, string user, byte[] body)
		{
			string action = path.FirstOrDefault();
			string[] args = path.Skip(1).ToArray();
			JsonNode request = Parse(body);
			switch (action)
			{
				case "spec" when args.FirstOrDefault() == "GetBriefs":
					// The hub's briefs (given with a group) are the hub's only, as the feed's are (Briefs.cs).
					return Json(new JsonObject { ["briefsById"] = new JsonObject(briefs.Where(b => Str(b.Value, "group") == null).Select(b => new KeyValuePair<string, JsonNode>(b.Key, b.Value.DeepClone()))) });
				case "GetUser":
					return Json(new JsonObject { ["id"] = UserId(user), ["username"] = user });
				case "CreateSubmissionBatch":
				{
					string id = NewId("sb-");
					var batch = new JsonObject
					{
						["id"] = id, ["user_id"] = UserId(user), ["submission_name"] = Str(request, "title"), ["note"] = Str(request, "description"),
						["status"] = "open", ["submission_type"] = Str(request, "submission_type"), ["created_at"] = Now(), ["updated_at"] = Now(),
						["contributions_count"] = 0,
					};
					Batches[id] = batch;
					return Json(Answer(batch));
				}
				case "GetSubmissionBatch":
					return Batches.TryGetValue(args.FirstOrDefault() ?? "", out JsonObject one) ? Json(Answer(one)) : Error(404, "not_found", "No such submission batch.");
				case "GetSubmissionBatches":
				{
					int page = args.Length > 1 && int.TryParse(args[1], out int p) ? Math.Max(p, 1) : 1;
					var mine = Batches.Values.Where(b => Str(b, "user_id") == UserId(user)).OrderBy(b => Str(b, "created_at")).ToList();
					return Json(new JsonObject
					{
						["items"] = new JsonArray(mine.Skip((page - 1) * 50).Take(50).Select(b => (JsonNode)Answer(b)).ToArray()),
						["meta"] = new JsonObject { ["total_items"] = mine.Count },
					});
				}
				case "GetBatchReviews":
					return Json(new JsonArray(reviews.Where(r => Str(r, "batch_id") == args.FirstOrDefault()).Select(r => (JsonNode)r.DeepClone()).ToArray()));
				case "CreateContribution":
				{
					string id = NewId("c-");
					var contribution = (request as JsonObject)?.DeepClone().AsObject() ?? new JsonObject();
					contribution["id"] = id;
					contribution["submission_batch_id"] = Str(request, "branch");
					contribution["status"] = "pending";
					contribution["etags"] = new JsonArray();
					Contributions[id] = contribution;
					if (Str(request, "branch") is string batchId && Batches.TryGetValue(batchId, out JsonObject batch))
						batch["contributions_count"] = batch["contributions_count"].GetValue<int>() + 1;
					return Json(contribution.DeepClone());
				}
				case "CreateContributionAuth":
					return UploadAuth("contribution", Str(request, "contribution_espid"), request);
				case "CreateReleaseAuth":
					return UploadAuth("release", Str(request, "release_espid"), request);
				case "AppendContributionETags":
					return AppendETags(Contributions, Str(request, "contribution_espid"), request);
				case "AppendReleaseAuthETags":
					return AppendETags(Releases, Str(request, "release_espid"), request);
				case "CreateRelease":
				{
					string id = NewId("rl-");
					var release = (request as JsonObject)?.DeepClone().AsObject() ?? new JsonObject();
					release["id"] = id;
					release["etags"] = new JsonArray();
					Releases[id] = release;
					return Json(release.DeepClone());
				}
				case "UpdateReleaseWithFile":
				case "AssignReleaseToContribution":
				{
					string releaseId = Str(request, "release_espid");
					if (releaseId == null || !Releases.ContainsKey(releaseId))
						return Error(404, "not_found", "No such release.");
					string contributionId = Str(request, "contribution_espid");
					if (contributionId != null)
					{
						if (!Contributions.TryGetValue(contributionId, out JsonObject contribution))
							return Error(404, "not_found", "No such contribution.");
						var assigned = contribution["release_ids"] as JsonArray ?? new JsonArray();
						if (!assigned.Any(r => r.ToString() == releaseId))
							assigned.Add(releaseId);
						contribution["release_ids"] = assigned;
					}
					else
						Releases[releaseId]["batch_espid"] = Str(request, "batch_espid");
					return Json(new JsonObject());
				}
				case "UpdateContributionMetadata":
				{
					if (!Contributions.TryGetValue(args.FirstOrDefault() ?? "", out JsonObject contribution))
						return Error(404, "not_found", "No such contribution.");
					contribution["metadata"] = request?["contribution"]?.DeepClone();
					return Json(contribution.DeepClone());
				}
				case "MintContribution":
				{
					if (!Contributions.TryGetValue(Str(request, "contribution_espid") ?? "", out JsonObject contribution))
						return Error(404, "not_found", "No such contribution.");
					contribution["status"] = "submitted";
					contribution["submitted_at"] = Now();
					return Json(contribution.DeepClone());
				}
				case "SuggestKeywords":
				{
					string phrase = Str(request, "phrase") ?? "";
					return Json(new JsonArray(keywords.Where(k => Matches(k, phrase)).Select(k => (JsonNode)new JsonObject { ["term_id"] = Str(k, "term_id"), ["term"] = Str(k, "term") }).ToArray()));
				}
				case "SearchKeywords":
				{
					var found = new JsonObject();
					foreach (JsonNode asked in request as JsonArray ?? new JsonArray())
					{
						string word = Str(asked, "keyword") ?? "";
						found[word] = new JsonArray(keywords.Where(k => string.Equals(Str(k, "term"), word, StringComparison.OrdinalIgnoreCase)
							|| (k["aliases"] as JsonArray)?.Any(a => string.Equals(a.ToString(), word, StringComparison.OrdinalIgnoreCase)) == true)
							.Select(k => (JsonNode)k.DeepClone()).ToArray());
					}
					return Json(new JsonObject { ["keywords"] = found });
				}
				case "GetVisualSuggestions":
					// A contribution's image: the keywords given for it, once it is uploaded.
					return Contributions.ContainsKey(args.FirstOrDefault() ?? "")
						? Json(new JsonArray(visualSuggestions.Where(v => Str(v, "contribution_id") == args[0]).Select(v => (JsonNode)new JsonObject { ["term_id"] = Str(v, "term_id"), ["term"] = Str(v, "term") }).ToArray()))
						: Error(404, "not_found", "No such contribution.");
				case "GetControlledValues":
					return Json(controlledValues.DeepClone());
				case "GetFieldRestrictions":
					return fieldRestrictions.TryGetValue(args.ElementAtOrDefault(1) ?? "", out JsonNode restrictions) ? Json(restrictions.DeepClone()) : Error(404, "not_found", "No field restrictions for this type.");
				case "GetEvents":
				{
					var ids = (request?["meids"] as JsonArray)?.Select(m => m.ToString()).ToList() ?? new List<string>();
					return Json(new JsonObject { ["events"] = new JsonArray(events.Where(e => ids.Contains(Str(e, "meid"))).Select(e => (JsonNode)e.DeepClone()).ToArray()) });
				}
			}
			return Error(404, "not_found", "Unknown action " + action);
		}

		/// <summary>A keyword suits a phrase when a word of the phrase begins its term or one of its aliases.</summary>
		static bool Matches(JsonObject keyword, string phrase) =>
			phrase.Split(' ', StringSplitOptions.RemoveEmptyEntries).Any(word =>
				(Str(keyword, "term") ?? "").StartsWith(word, StringComparison.OrdinalIgnoreCase) ||
				(keyword["aliases"] as JsonArray)?.Any(a => a.ToString().StartsWith(word, StringComparison.OrdinalIgnoreCase)) == true);

		static string UserId(string user) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(user))).ToLowerInvariant();

		/// <summary>An upload address for one part, pointing back at this stand-in.</summary>
		Reply UploadAuth(string kind, string id, JsonNode request)
		{
			var held = kind == "release" ? Releases : Contributions;
			if (id == null || !held.ContainsKey(id))
				return Error(404, "not_found", "No such " + kind + ".");
			int part = request?["part_nr"]?.GetValue<int>() ?? 1;
			return Json(new JsonObject { ["upload_url"] = Root + "esp/upload/" + kind + "/" + id + "/" + part, ["headers"] = new JsonObject() });
		}

		/// <summary>Keeps a part's bytes and answers its ETag (the MD5 of the bytes, quoted).</summary>
		Reply Upload(string verb, string[] path, byte[] body)
		{
			if (verb != "PUT" || path.Length != 3)
				return Error(404, "not_found", "upload");
			Parts[string.Join("/", path)] = body;
			var reply = new Reply();
			reply.Headers["ETag"] = "\"" + Convert.ToHexString(MD5.HashData(body)).ToLowerInvariant() + "\"";
			return reply;
		}

		/// <summary>
		/// A batch as the service answers it: its counts of submitted, reviewed, revisable and awaiting
		/// contributions from the contributions and the reviews held.
		/// </summary>
		JsonObject Answer(JsonObject batch)
		{
			var answer = batch.DeepClone().AsObject();
			var submitted = Contributions.Values.Where(c => Str(c, "submission_batch_id") == Str(batch, "id") && Str(c, "status") == "submitted").Select(c => Str(c, "id")).ToList();
			var given = reviews.Where(r => Str(r, "batch_id") == Str(batch, "id")).ToList();
			bool Names(JsonObject review, string id) => (review["contribution_ids"] as JsonArray)?.Any(c => c?.ToString() == id) == true;
			// As the program reads a review: rejection reasons make it rejected, else revision reasons or its status revisable.
			bool Revisable(JsonObject review) => !((review["review_rejection_reasons"] as JsonArray)?.Count > 0)
				&& ((review["review_revision_reasons"] as JsonArray)?.Count > 0 || string.Equals(Str(review, "status"), "revise", StringComparison.OrdinalIgnoreCase));
			answer["submitted_contributions_count"] = submitted.Count;
			answer["reviewed_contributions_count"] = submitted.Count(id => given.Any(r => Names(r, id)));
			answer["revisable_contributions_count"] = submitted.Count(id => given.Any(r => Names(r, id) && Revisable(r)));
			answer["contributions_awaiting_review_count"] = submitted.Count(id => !given.Any(r => Names(r, id)));
			return answer;
		}

		/// <summary>Takes the part ETags of an upload; each must match the part it names.</summary>
		Reply AppendETags(Dictionary<string, JsonObject> held, string id, JsonNode request)
		{
			if (id == null || !held.TryGetValue(id, out JsonObject item))
				return Error(404, "not_found", "No such upload.");
			string kind = held == Releases ? "release" : "contribution";
			var etags = item["etags"] as JsonArray ?? new JsonArray();
			foreach (JsonNode etag in request?["etags"] as JsonArray ?? new JsonArray())
			{
				string key = kind + "/" + id + "/" + etag?["part_number"];
				string expected = Parts.TryGetValue(key, out byte[] bytes) ? "\"" + Convert.ToHexString(MD5.HashData(bytes)).ToLowerInvariant() + "\"" : null;
				if (expected == null || Str(etag, "etag") != expected)
					return Error(400, "invalid_etag", "The ETag of part " + etag?["part_number"] + " does not match an uploaded part.");
				etags.Add(etag.DeepClone());
			}
			item["etags"] = etags;
			return Json(new JsonObject());
		}

		// --- The stand-in's own calls: what a test or a try gives it, and what it holds.
		Reply StandIn(string verb, string[] path, byte[] body)
		{
			string what = string.Join("/", path);
			JsonNode request = Parse(body);
			switch (verb + " " + (path.FirstOrDefault() ?? ""))
			{
				case "POST reviews":
					reviews.Add(request.AsObject());
					return Json(new JsonObject());
				case "POST keywords":
					foreach (JsonNode keyword in request.AsArray())
						keywords.Add(keyword.DeepClone().AsObject());
					return Json(new JsonObject());
				case "POST visual_suggestions":
					foreach (JsonNode suggestion in request.AsArray())
						visualSuggestions.Add(suggestion.DeepClone().AsObject());
					return Json(new JsonObject());
				case "POST events":
					events.Add(request.AsObject());
					return Json(new JsonObject());
				case "POST controlled_values":
					controlledValues = request;
					return Json(new JsonObject());
				case "POST field_restrictions":
					fieldRestrictions[path.ElementAtOrDefault(1) ?? ""] = request;
					return Json(new JsonObject());
				case "POST briefs":
					foreach (JsonNode brief in request.AsArray())
						briefs[Str(brief, "id")] = brief.DeepClone().AsObject();
					return Json(new JsonObject());
				case "POST sales":
					AddSales(request);
					return Json(new JsonObject());
				case "POST recent_activity":
					recentActivity = request;
					return Json(new JsonObject());
				case "POST batch_status":
					if (!Batches.TryGetValue(Str(request, "id") ?? "", out JsonObject batch))
						return Error(404, "not_found", "No such submission batch.");
					batch["status"] = Str(request, "status");
					batch["updated_at"] = Now();
					return Json(batch.DeepClone());
				case "GET state":
					return Json(new JsonObject
					{
						["batches"] = new JsonArray(Batches.Values.Select(b => (JsonNode)b.DeepClone()).ToArray()),
						["contributions"] = new JsonArray(Contributions.Values.Select(c => (JsonNode)c.DeepClone()).ToArray()),
						["releases"] = new JsonArray(Releases.Values.Select(r => (JsonNode)r.DeepClone()).ToArray()),
						["parts"] = new JsonObject(Parts.Select(p => new KeyValuePair<string, JsonNode>(p.Key, p.Value.Length))),
					});
			}
			return Error(404, "not_found", "standin/" + what);
		}

		public void Dispose()
		{
			listener.Stop();
			listener.Close();
		}

		public static void Main(string[] args)
		{
			string prefix = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("ELDATRO_SERVICES_URL") ?? DefaultPrefix;
			using (new ServicesStandIn(prefix))
			{
				Console.WriteLine("Services stand-in listening on " + prefix);
				Thread.Sleep(Timeout.Infinite);
			}
		}
	}
}
