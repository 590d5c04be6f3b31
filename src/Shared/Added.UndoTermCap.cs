using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;

namespace EldaTro.Shared
{
	public abstract partial class UndoEntry
	{
		/// <summary>
		/// What the entry does, as the user sees it.
		/// </summary>
		public string Operation { get; set; }

		/// <summary>
		/// The error the last apply met, or null.
		/// </summary>
		public string ErrorText { get; protected set; }

		/// <summary>
		/// Puts the entry's stored values onto its records; undo tells which way.
		/// </summary>
		protected virtual EntryResult OnApply(bool undo) => EntryResult.OK;

		/// <summary>
		/// Takes the service's answer to an apply.
		/// </summary>
		public virtual void HandleAPIResult(BoolResp resp) { }

		protected void SetErrorText(string text)
		{
			ErrorText = text;
			Global.ReportError(text);
		}

		/// <summary>
		/// A map as text, one "key=value" per entry.
		/// </summary>
		protected static string ToStringHelper<TKey, TValue>(Dictionary<TKey, TValue> map) =>
			string.Join(", ", (map ?? new Dictionary<TKey, TValue>()).Select(p => p.Key + "=" + (p.Value is IEnumerable e && p.Value is not string ? string.Join("|", e.Cast<object>()) : p.Value?.ToString())));
	}

	/// <summary>
	/// The outcome of applying an entry: OK unless one of its parts failed; unchanged when
	/// nothing was to be applied.
	/// </summary>
	public class EntryResult
	{
		public bool Succeeded = true;
		public bool Unchanged = true;

		public static EntryResult OK => new EntryResult { Unchanged = false };
		public static EntryResult OKUnchanged => new EntryResult();

		/// <summary>
		/// Folds another part's outcome into this one.
		/// </summary>
		public void Copy(EntryResult other)
		{
			Succeeded &= other.Succeeded;
			Unchanged &= other.Unchanged;
		}

		public void Copy(bool succeeded) => Copy(new EntryResult { Succeeded = succeeded, Unchanged = false });
	}

	/// <summary>
	/// A service's answer to an update: whether it went through, its error, and the records it
	/// sent back.
	/// </summary>
	public class BoolResp
	{
		public bool OK;
		public string ErrorLoc;
		public List<JsonElement> AllOrNoneForever_UpdatedContent;
	}

	/// <summary>
	/// The application's view models the undo entries reach: the contributor service as a web
	/// API, the asset grid and the undo history.
	/// </summary>
	public static class AppVM
	{
		public static AssetWebAPI WebAPI { get; } = new AssetWebAPI();
		public static MainAppVM MainVM { get; } = new MainAppVM();
	}

	/// <summary>
	/// Sends an asset's metadata to the contributor service.
	/// </summary>
	public class AssetWebAPI
	{
		/// <summary>
		/// Updates the uploaded asset's contribution (its keywords and fields); an asset not
		/// uploaded yet has nothing there to update, so it completes at once.
		/// </summary>
		public UndoAssetTermCap.Task UpdateAsset(Asset asset)
		{
			if (string.IsNullOrEmpty(asset?.ESPID))
				return new UndoAssetTermCap.Task(System.Threading.Tasks.Task.CompletedTask);
			var keywords = asset.KeywordList.Select(k => new ESP_SubmissionTermUpdate { term = k, valid = true }).ToList();
			return new UndoAssetTermCap.Task(Steward.API("ESP", "UpdateContributionMetadata", "PATCH", asset.ESPID, new ESP_ContributionUpdateMetadata(asset, keywords), CancellationToken.None));
		}
	}

	public class MainAppVM
	{
		/// <summary>
		/// The asset grid: the catalogue's assets.
		/// </summary>
		public AssetGridModels GridVM { get; } = new AssetGridModels();

		/// <summary>
		/// The undo history.
		/// </summary>
		public UndoSystem UndoSys { get; } = new UndoSystem();
	}

	/// <summary>
	/// The catalogue's assets as a grid's models.
	/// </summary>
	public class AssetGridModels
	{
		/// <summary>
		/// Takes the service's copy of an asset into the catalogue: its metadata onto the asset
		/// the catalogue holds.
		/// </summary>
		public void UpdateOrAddModel<T>(Asset updated)
		{
			if (!App.CUR.Assets.Contains(updated.ID))
				return;
			Asset asset = App.CUR.Assets[updated.ID];
			asset.KeywordList = updated.KeywordList;
			asset.TermIDs = updated.TermIDs;
			App.CUR.Assets.NotifyItemChanged(asset, true, null);
		}
	}

	/// <summary>
	/// The undo history: an entry added is done and can be undone.
	/// </summary>
	public class UndoSystem
	{
		public void Add(UndoEntry entry) => UndoHandler.Default.PushAndDo(entry);
	}

	public partial class Asset
	{
		/// <summary>
		/// True when the catalogue holds the asset.
		/// </summary>
		public bool LocalAsset => App.CUR?.Assets?.Contains(ID) == true;

		/// <summary>
		/// A copy of the asset's stored fields, not in the catalogue.
		/// </summary>
		public Asset SimpleClone()
		{
			using var stream = new MemoryStream();
			using (var writer = new BinaryWriter(stream, System.Text.Encoding.UTF8, true))
				Persist(writer);
			stream.Position = 0;
			var copy = new Asset();
			using (var reader = new BinaryReader(stream))
				copy.Unpersist(reader, PersistableRootObject.PersistID_Assets);
			return copy;
		}
	}

	/// <summary>
	/// Caps the selected assets' terms at the keyword limit: while an asset has more keywords than
	/// the limit, the terms added last are taken off (their IDs and texts). Undo puts the stored
	/// keywords, terms and change times back; each apply swaps them with the asset's, so redo puts
	/// the capped ones back. Uploaded assets are sent to the contributor service.
	/// </summary>
	public partial class UndoAssetTermCap : IEnumerable<KeyValuePair<Guid, UndoAssetTermCap.CappedAsset>>
	{
		readonly Dictionary<Guid, CappedAsset> entries = new Dictionary<Guid, CappedAsset>();

		/// <summary>
		/// The most keywords an asset keeps.
		/// </summary>
		public int MaxKeywords = AssetsKeywordPaneVM.MaxKeywordCount;

		public UndoAssetTermCap()
		{
			OrigTermIDs = new Dictionary<Guid, int[]>();
			OrigKeywords = new Dictionary<Guid, string[]>();
			OrigUpdatedAt = new Dictionary<Guid, DateTime?>();
		}

		/// <summary>
		/// Takes an asset in, with its snapshot (null for an asset the catalogue does not hold).
		/// </summary>
		public void Add(Asset asset, Asset snapshot)
		{
			entries[asset.ID] = snapshot == null ? null : new CappedAsset(asset);
			if (snapshot == null)
				return;
			OrigTermIDs[asset.ID] = snapshot.TermIDs;
			OrigKeywords[asset.ID] = snapshot.KeywordList;
			OrigUpdatedAt[asset.ID] = snapshot.UpdatedAt;
		}

		public bool Contains(Guid id) => entries.ContainsKey(id);

		public IEnumerator<KeyValuePair<Guid, CappedAsset>> GetEnumerator() => entries.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		public override string Do(Guid? token = null)
		{
			foreach (CappedAsset asset in entries.Values.Where(a => a != null))
			{
				var item = new ListChoice.Item(asset.Asset);
				item.CapTerms(MaxKeywords);
				if (!item.Changed)
					continue;
				asset.Keywords = item.Keywords.ToArray();
				asset.TermIDs = item.TermIDs.ToArray();
				asset.UpdatedAt = DateTime.Now;
				if (UpdateStatus)
					asset.SetStatus(AssetStatus.ToUpload);
				Changed(asset.Asset, token);
			}
			Description = Operation;
			return Description;
		}

		public override void Undo() => Apply(true);

		public override void Redo() => Apply(false);

		/// <summary>
		/// Puts the stored values on the assets and keeps the ones they had instead, then takes
		/// the service's answer.
		/// </summary>
		void Apply(bool undo)
		{
			var now = entries.Values.Where(a => a != null).ToDictionary(a => a.ID, a => (a.TermIDs, a.Keywords, a.UpdatedAt));
			EntryResult result = OnApply(undo);
			foreach (var pair in now)
			{
				OrigTermIDs[pair.Key] = pair.Value.TermIDs;
				OrigKeywords[pair.Key] = pair.Value.Keywords;
				OrigUpdatedAt[pair.Key] = pair.Value.UpdatedAt;
				Changed(entries[pair.Key].Asset);
			}
			HandleAPIResult(new BoolResp { OK = result.Succeeded });
		}

		public override bool IsEqual(UndoEntry entry) => entry is UndoAssetTermCap other && SameRecords(other, entries.Keys, other.entries.Keys);

		/// <summary>
		/// A cap joins no other entry.
		/// </summary>
		public override string UpdateAndDo(UndoEntry entry) => null;

		/// <summary>
		/// An asset of the entry, with the fields an apply writes.
		/// </summary>
		public class CappedAsset
		{
			public readonly Asset Asset;

			public CappedAsset(Asset asset) { Asset = asset; }

			public Guid ID => Asset.ID;
			public int[] TermIDs { get => Asset.TermIDs; set => Asset.TermIDs = value; }
			public string[] Keywords { get => Asset.KeywordList; set => Asset.KeywordList = value; }
			public DateTime? UpdatedAt { get => Asset.UpdatedAt; set => Asset.UpdatedAt = value; }
			public AssetStatus Status => Asset.Status;
			public void SetStatus(AssetStatus status) => Asset.SetStatus(status);
			public Asset SimpleClone() => Asset.SimpleClone();
		}

		/// <summary>
		/// A call to the web API that an apply waits for.
		/// </summary>
		public class Task
		{
			readonly System.Threading.Tasks.Task task;

			public Task(System.Threading.Tasks.Task task) { this.task = task; }

			/// <summary>
			/// Waits up to the time given; true when the call ended (a failed call ends too).
			/// </summary>
			public bool TryWait(int milliseconds)
			{
				try
				{
					return task.Wait(milliseconds);
				}
				catch (AggregateException)
				{
					return true;
				}
			}

			public bool IsCompletedSuccessfully() => task.IsCompletedSuccessfully;
		}
	}
}
