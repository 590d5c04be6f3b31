using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;

namespace EldaTro.Shared
{
public partial class UndoAssetTermCap : UndoEntry
{
	/// <summary>
	/// When set, a redo puts each asset back to ToUpload; an undo leaves the asset's own status in
	/// place, since the earlier status is not stored.
	/// </summary>
	public bool UpdateStatus;

	/// <summary>
	/// Each of these three maps holds the pre-change values for one asset, looked up by asset ID;
	/// an asset with no entry keeps its current value.
	/// </summary>
	protected Dictionary<Guid, int[]> OrigTermIDs; // key=AssetID
	protected Dictionary<Guid, string[]> OrigKeywords; // key=AssetID
	protected Dictionary<Guid, DateTime?> OrigUpdatedAt; // key=AssetID
} // class
} // ns

namespace EldaTro.Shared
{
public partial class UndoAssetTermCap
{
	/// <summary>
	/// Writes the stored values back onto each asset and sends it to the web API. Assets that map
	/// to null are counted as OKUnchanged, and every call's outcome is folded into a single result.
	/// </summary>
	protected override EntryResult OnApply(bool undo)
	{
  int[] ids;
  Asset copy;
  Task t = null;
  Random rnd = new Random();
  int n;
  EntryResult res = EntryResult.OK;

		foreach(var entry in this)
		{
			// A null value marks an asset that was new when the entry was made, so there is no
			// earlier state to restore.
			if(entry.Value == null) // means asset is new (no apply necessary)
			{
				res.Copy(EntryResult.OKUnchanged);
				continue;
			}

			if(OrigTermIDs.TryGetValue(entry.Value.ID, out ids))
				entry.Value.TermIDs = ids;

			if(OrigKeywords.TryGetValue(entry.Value.ID, out var words))
				entry.Value.Keywords = words;

			if(OrigUpdatedAt.TryGetValue(entry.Value.ID, out var upd))
				entry.Value.UpdatedAt = upd;
			
			if(UpdateStatus)
				entry.Value.SetStatus(undo ? entry.Value.Status : AssetStatus.ToUpload); // we don't have original, but do not react to change flags updated
			
			// The clone is what gets sent, so later edits to the live asset cannot change a
			// request that is already in progress.
			copy = entry.Value.SimpleClone();

			// Each attempt waits a random 15 to 45 seconds. After three timeouts, t is the last
			// task and the result is taken from whatever state it has reached.
			for(n=0;n<3;++n) // try 3 times to update asset in case of time-out
				if((t = AppVM.WebAPI.UpdateAsset(copy)).TryWait(rnd.Next(15000,45000)))
					break;

			// A task that timed out or failed counts as not successful and goes into the combined
			// result.
			res.Copy(t.IsCompletedSuccessfully());
		} // each asset

		return res;
	} // OnApply()
	
	/// <summary>
	/// On failure, shows the error text. On success, refreshes in the grid only those returned
	/// assets that belong to this entry, and skips any item that deserializes to null.
	/// </summary>
	public override void HandleAPIResult(BoolResp resp)
	{
  Asset updated;

		if(!resp.OK)
			SetErrorText(resp.ErrorLoc);
		else if(AppVM.MainVM.GridVM==null || resp.AllOrNoneForever_UpdatedContent==null)
			return;
		else
		{
			foreach(var jd in resp.AllOrNoneForever_UpdatedContent)
			{
				if((updated = jd.Deserialize<Asset>()) == null)
					continue;

				if(Contains(updated.ID))
					AppVM.MainVM.GridVM.UpdateOrAddModel<Asset>(updated);
			} // each updated asset
		} // if success
	} // HandleAPIResult()

	/// <summary>
	/// Returns every nonzero term ID that shares the top occurrence count across the non-null
	/// assets. Example: A has {1,2} and B has {2,3}, so the max count is 2 and the result is [2].
	/// With no terms the result is empty.
	/// </summary>
	protected int[] CommonTerms
	{
		get
		{
        int mostOccurringCount = -1;
        Dictionary<int, int> ids = new Dictionary<int, int>();

			// All() is used only to visit every entry; the lambda returns true so the walk never
			// stops early.
			_ = this.All(e =>
			{
				if(e.Value != null)
				foreach(var t in e.Value.TermIDs ?? new int[] {})
				{
					if(ids.ContainsKey(t))
						ids[t]++;
					else
						ids[t]=1;
					mostOccurringCount = Math.Max(mostOccurringCount,ids[t]);
				}

				return true;
			}); // all (this) - find most occurring count

			// only leave the term ids with most occurring count - and no empty ones
			return ids.Where(iip => (iip.Key!=0) && (iip.Value == mostOccurringCount)).Select(iis => iis.Key).ToArray();
		}
	} // CommonTerms{}

	/// <summary>
	/// Records a snapshot for each asset (a clone if LocalAsset, otherwise null) and adds the entry
	/// to the app's undo system before returning it.
	/// </summary>
	public static UndoAssetTermCap Create(IEnumerable<Asset> models, bool updateStatus)
	{
  UndoAssetTermCap entry = new UndoAssetTermCap() { UpdateStatus = updateStatus, Operation = "Modify Tags and Keywords" };

		foreach(var m in models)
			entry.Add(m, m.LocalAsset ? m.SimpleClone() : null);

		AppVM.MainVM.UndoSys.Add(entry);

		return entry;
	} // static Create()

	public override string ToString()
	{
		return base.ToString() + "\n" + ToStringHelper(OrigTermIDs) + "\n" + ToStringHelper(OrigKeywords) + "\n" + ToStringHelper(OrigUpdatedAt);
	} // ToString()
} // class
} // ns
