using System.Linq;
using System.Collections.Generic;
using System.Text;

namespace EldaTro.Shared
{
	/// <summary>
	/// The brief preview's info page: the brief's own values.
	/// </summary>
	public partial class BriefPreviewVM
	{
		/// <summary>A thumbnail arrived: the shown brief's may be among them.</summary>
		void Thumbs_Changed() => UIThread.Invoke(() => Briefs_CollectionChanged(null, null));

		/// <summary>No charts in this preview.</summary>
		protected override string GetChartsString(IList<Brief> items) => "";

		/// <summary>One brief's info; nothing for several.</summary>
		protected override string GetInfoString(IList<Brief> items)
		{
			if (items == null || items.Count != 1)
				return "";
			Brief brief = items[0];
			var html = new StringBuilder();
			if (brief.ThumbsExist)
				html.Append("<img class='preview' src='file://" + System.Net.WebUtility.HtmlEncode(brief.LargeThumbFilePath) + "'/>");
			html.Append("<table class='info'>");
			BatchPreview.AppendInfoRow(html, Rsc.GetString("BriefTitle", null), brief.Title);
			BatchPreview.AppendInfoRow(html, Rsc.GetString("BriefStatus", null), brief.StatusStr);
			BatchPreview.AppendInfoRow(html, Rsc.GetString("BriefMediaType", null), brief.MediaTypeStr);
			BatchPreview.AppendInfoRow(html, Rsc.GetString("BriefExpiresAt", null), brief.ExpiresAt?.ToShortDateString());
			BatchPreview.AppendInfoRow(html, Rsc.GetString("BriefInterested", null), brief.InterestedStr);
			// The body is the agency's HTML page of the brief (FIR_Brief.BodyFallback): shown as HTML, not as its source.
			if (!string.IsNullOrEmpty(brief.Body))
				html.Append("<tr><th>" + System.Net.WebUtility.HtmlEncode(Rsc.GetString("BriefBody", null)) + "</th><td>" + brief.Body + "</td></tr>");
			html.Append("</table>");
			return html.ToString();
		}
	}
}

namespace EldaTro.Shared
{
	/// <summary>
	/// Column comparisons a subclass gives by property name; the one of the sorted column is used.
	/// </summary>
	public partial class FastSort<T>
	{
		SortColumns columnsHeld;

		/// <summary>The subclass's own comparisons, by property name.</summary>
		protected SortColumns columns => columnsHeld ??= new SortColumns(this);

		/// <summary>True when a subclass gave a comparison for the sorted column.</summary>
		public bool HasColumnComparison => sortColumnDelegate != null;

		/// <summary>
		/// Takes a comparison per property; the sorted property's becomes the sort's comparison.
		/// </summary>
		protected sealed class SortColumns
		{
			readonly FastSort<T> owner;
			public SortColumns(FastSort<T> owner) { this.owner = owner; }

			public TwoArgDelegate this[string property]
			{
				set
				{
					if (property == owner.SortProperty || property == owner.GetPropertyName(owner.SortProperty ?? ""))
						owner.sortColumnDelegate = value;
				}
			}
		}
	}

	/// <summary>
	/// Reads JSON into the public properties that have a setter only, as the agency reply models
	/// (FIR_Brief, DO_Briefs) declare them.
	/// </summary>
	public static class SetOnlyProperties
	{
		public static readonly System.Text.Json.Serialization.Metadata.DefaultJsonTypeInfoResolver Resolver = new() { Modifiers = { AddSetOnly } };

		static void AddSetOnly(System.Text.Json.Serialization.Metadata.JsonTypeInfo info)
		{
			if (info.Kind != System.Text.Json.Serialization.Metadata.JsonTypeInfoKind.Object)
				return;
			foreach (var property in info.Type.GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
			{
				if (property.GetMethod != null || property.SetMethod == null || !property.SetMethod.IsPublic)
					continue;
				var held = info.Properties.FirstOrDefault(p => p.Name == property.Name);
				if (held == null)
					info.Properties.Add(held = info.CreateJsonPropertyInfo(property.PropertyType, property.Name));
				held.Set = (target, value) => property.SetValue(target, value);
			}
		}
	}

	/// <summary>
	/// JSON reading for the agency clients.
	/// </summary>
	public static class Utility
	{
		/// <summary>Reads T from JSON text (names as written, public fields included); empty text gives T's default.</summary>
		public static T JsonDeserializeFromString<T>(string json) =>
			string.IsNullOrWhiteSpace(json) ? default : System.Text.Json.JsonSerializer.Deserialize<T>(json, Steward.Json);
	}
}

namespace EldaTro.Shared
{
	/// <summary>
	/// An agency reply's error: set when the request failed or the reply names one.
	/// </summary>
	public static class APIResponseErrors
	{
		internal static readonly System.Runtime.CompilerServices.ConditionalWeakTable<IAPI_Response, System.Exception> Held = new();
	}

	public partial interface IAPI_Response
	{
		/// <summary>The request's error, if any.</summary>
		System.Exception Error
		{
			get => APIResponseErrors.Held.TryGetValue(this, out System.Exception error) ? error : null;
			set => APIResponseErrors.Held.AddOrUpdate(this, value);
		}
	}

	public partial class Brief
	{
		/// <summary>The interest the service holds for the brief (sent by Interested / NotInterested).</summary>
		public bool ESPInterested { get; set; }

		/// <summary>The number of models the brief asks for: one when models are required, else none.</summary>
		public int NumModels => ModelType == ModelType.Required ? 1 : 0;
	}
}

namespace EldaTro.Shared
{
	/// <summary>The media types the brief commands name.</summary>
	public static class BriefMediaTypes
	{
		extension(MediaType mediaType)
		{
			/// <summary>The media type as a bit of a set of types (none for Undefined, which stands for all).</summary>
			public int BitMask => mediaType == MediaType.AllMediaCustomOnly ? ~0 : mediaType == MediaType.ImageAndIllustration ? MediaType.Still.BitMask | MediaType.Illustration.BitMask : 1 << (int)mediaType;
		}
	}

	/// <summary>A logging line for the developer.</summary>
	public static class Debug
	{
		public static void Log(params object[] values) => System.Diagnostics.Debug.WriteLine(string.Join(" ", values));
		public static void Print(string message) => System.Diagnostics.Debug.Print(message);
		public static void Print(string format, params object[] args) => System.Diagnostics.Debug.Print(format, args);
		public static void Assert(bool condition) => System.Diagnostics.Debug.Assert(condition);
		public static void Assert(bool condition, string message) => System.Diagnostics.Debug.Assert(condition, message);
	}

	/// <summary>A yes/no question; OKDelegate runs when it is answered yes.</summary>
	public class MsgBoxVM
	{
		public string Header, Message, Ok, Cancel;
		public bool OkCancel;
		public System.Action CanceledDelegate, OKDelegate;

		/// <summary>Asks the question and runs the answer's delegate.</summary>
		public void Launch()
		{
			int answer = Env.Platform.AskDialog(Header, Message, OkCancel ? new[] { Ok, Cancel } : new[] { Ok });
			(answer == 0 ? OKDelegate : CanceledDelegate)?.Invoke();
		}
	}

	/// <summary>A row of a published list (the brief commands ask whether the list is one).</summary>
	public interface IDataRow
	{
		bool IsNewOrUpdated { get; }
		void Publish(bool setDiskDirty);
	}

	/// <summary>One brief with the models it asks for, as a batch is created for it.</summary>
	public class BriefPack
	{
		public Brief Brief;
		public List<object> Models = new List<object>();
		public BriefPack(Brief brief) { Brief = brief; }
	}

	/// <summary>Briefs to create batches for, with the indexes of their kinds.</summary>
	public class UploadBlock
	{
		public List<BriefPack> BriefPacks = new List<BriefPack>();
		public bool HasModels => BriefPacks.Any(p => p.Brief.ModelType == ModelType.Required);
		public int MediaTypesToSearch;
		public int FirstVideoIdx => BriefPacks.FindIndex(p => p.Brief.IsVideo);
		public int FirstImageIdx => BriefPacks.FindIndex(p => p.Brief.IsStills);
		public int FirstIllustrationIdx => BriefPacks.FindIndex(p => p.Brief.IsIllustration);
		/// <summary>The video briefs after the first one a still batch starts with.</summary>
		public IEnumerable<int> VideoBriefsIdx => Enumerable.Range(0, BriefPacks.Count).Where(i => BriefPacks[i].Brief.IsVideo && i != FirstVideoIdx);
		/// <summary>The briefs other than the first video brief.</summary>
		public IEnumerable<int> OtherBriefsIdx => Enumerable.Range(0, BriefPacks.Count).Where(i => i != FirstVideoIdx);
	}

	/// <summary>The selected briefs in one upload block.</summary>
	public class BriefPackCarrier
	{
		public List<UploadBlock> UploadBlocks = new List<UploadBlock>();
		public BriefPackCarrier(IList<Brief> briefs)
		{
			var block = new UploadBlock();
			block.BriefPacks.AddRange(briefs.Select(b => new BriefPack(b)));
			UploadBlocks.Add(block);
		}
	}

	/// <summary>Opens the batch form for a brief (or the first of several), of the media type the block searches.</summary>
	public class CreateUploadBatchCommand
	{
		public void Execute(object packs, object parameter)
		{
			BriefPack pack = packs as BriefPack ?? (packs as IEnumerable<BriefPack>)?.FirstOrDefault();
			if (pack == null)
				return;
			MediaType mediaType = pack.Brief.IsVideo ? MediaType.Video : pack.Brief.IsIllustration && !pack.Brief.IsStills ? MediaType.Illustration : MediaType.Still;
			Env.Platform.DoBatch(null, pack.Brief, mediaType);
		}
	}

	/// <summary>The contributor site's pages.</summary>
	public class ESPSite
	{
		/// <summary>A brief's page on the contributor site (the site mapping in Options).</summary>
		public string Path_Detail(string espid) => App.CUR.Options.MapESPSITE.TrimEnd('/') + "/contribute/briefs/detail/" + espid;
	}

	/// <summary>Posts notifications by name.</summary>
	public class CtxNotifications
	{
		public void Post(string name) => Foundation.NSNotificationCenter.DefaultCenter.PostNotificationName(name, null);
	}

	/// <summary>The change log of brief marks.</summary>
	public class CtxLogs
	{
		public readonly List<object> Items = new List<object>();
	}

	public static partial class Ctx
	{
		public static Briefs Briefs => App.CUR?.Briefs;
		public static ESPSite ESP { get; } = new ESPSite();
		public static CreateUploadBatchCommand CreateNewUploadBatchCommand { get; } = new CreateUploadBatchCommand();
		public static CtxNotifications Notifications { get; } = new CtxNotifications();
		public static CtxLogs Logs { get; } = new CtxLogs();
	}

	/// <summary>What a brief command changed.</summary>
	public enum BriefChangeType { InterestedChanged }

	/// <summary>One change a command made.</summary>
	public class ChangeItem { }

	/// <summary>A brief's interest before and after a command.</summary>
	public class BriefChangeItem : ChangeItem
	{
		public BriefChangeType Type;
		public Brief Brief;
		public bool OldInterested, NewInterested, OldCoreInterested, NewCoreInterested;
		public BriefChangeItem(BriefChangeType type, Brief brief) { Type = type; Brief = brief; }
	}

	/// <summary>The changes of one brief command.</summary>
	public class BriefChangesLog
	{
		public Dictionary<string, ChangeItem> Changes;
		public BriefChangesLog(Dictionary<string, ChangeItem> changes) { Changes = changes; }
	}

	/// <summary>The brief commands' use of the brief list.</summary>
	public static class BriefsPublishing
	{
		/// <summary>Saves the list and has its views show it again.</summary>
		public static void Publish(this Briefs briefs, bool setDiskDirty) => briefs.NotifyReset(setDiskDirty);
	}

	public partial class Brief
	{
		/// <summary>The catalogue's batch made for this brief, if any.</summary>
		public Batch ToBatch() => App.CUR.Batches.AsList.FirstOrDefault(b => b.BriefID == ESPID);
	}

	public static partial class BriefGrid
	{
		const BriefGridCommand Cmd_CreateBatch = BriefGridCommand.CreateBatch, Cmd_Delete = BriefGridCommand.Delete,
			Cmd_Interested = BriefGridCommand.Interested, Cmd_NotInterested = BriefGridCommand.NotInterested;
		const string ModelLink = "model", RemoveLink = "remove", OKLink = "ok", CancelLink = "cancel";
	}

	public static class GridCommandCreation
	{
		extension(GridCommand)
		{
			/// <summary>A context-menu command; the text is looked up by the command's number.</summary>
			public static GridCommand Create(System.Enum command, System.Enum text, string link) => new GridCommand(command, System.Convert.ToInt32(text));
		}
	}
}

namespace EldaTro.Shared
{
	/// <summary>The brief grid's column names for the Brief_ columns.</summary>
	public static class BriefColumns
	{
		extension(ColumnID)
		{
			public static ColumnID NeedsContributions => ColumnID.Brief_AlwaysNeeded;
			public static ColumnID SignedUp => ColumnID.Brief_Interested;
			public static ColumnID AddedAt => ColumnID.Brief_AddedAt;
			public static ColumnID StartsAt => ColumnID.Brief_StartsAt;
			public static ColumnID ExpiresAt => ColumnID.Brief_ExpiresAt;
			public static ColumnID TypeLong => ColumnID.Brief_Type;
			public static ColumnID Headline => ColumnID.Brief_Headline;
			public static ColumnID Body => ColumnID.Brief_Body;
			public static ColumnID ExclusivesOnly => ColumnID.Brief_ExclusivesOnly;
			public static ColumnID RewardPoints => ColumnID.Brief_RewardPoints;
			public static ColumnID Models => ColumnID.Brief_ModelsRequired;
			public static ColumnID MediaType => ColumnID.Brief_IsStills;
			public static ColumnID Web => ColumnID.Brief_Thumb;
			public static ColumnID Observations => ColumnID.Brief_Regions;
			public static ColumnID Identification1 => ColumnID.Brief_MEID;
			public static ColumnID Identification2 => ColumnID.Brief_UpdatedAt;
		}
	}
}
