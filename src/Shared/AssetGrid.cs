/*
 * Offers the asset grid's columns and context-menu commands and carries the commands out on a
 * selection of assets. PossibleColumns picks the iStock or Getty column list by the account's
 * domain. ContextMenu lists the commands, and CommandExec sends each one to its Exec method.
 * Delete, Undelete and QueueUpload change the assets and notify App.CUR.Assets; form-based
 * commands go to Env.Platform, some of them on the main thread. Link commands need a single
 * distinct ID across the selection and otherwise show an error. Download and Google search ask
 * first in a dialog and hold App.CUR.HoldForNetworkUse while their request runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
    public static class AssetGrid
    {
	    /// <summary>
	    /// The iStock column list, in the order the grid offers the columns. Compared with the
	    /// Getty list it adds the iStock flag columns (subscription, exclusive, select, brief and
	    /// the like), Event, State, CarrierFileName, LocalPath_Windows, and the IMetaName, Fogis
	    /// and Authority columns. It has no EditorialSource.
	    /// </summary>
	    public static IEnumerable<ColumnID?> PossibleColumns_IST
	    {
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    get
		    {
			    // As an iterator, the getter yields the same sequence again on each enumeration;
			    // nothing is cached between reads.
			    yield return ColumnID.Status;
			    yield return ColumnID.Thumbnail;
			    yield return ColumnID.ISTSecondaryFileLink;
			    yield return ColumnID.Title;
			    yield return ColumnID.Description;
			    yield return ColumnID.ShootDate;
			    yield return ColumnID.Restrictions;
			    yield return ColumnID.IsSubscription;
			    yield return ColumnID.IsExclusive;
			    yield return ColumnID.IsSelect;
			    yield return ColumnID.IsBrief;
			    yield return ColumnID.IsLimitedTimeBrief;
			    yield return ColumnID.IsIndependentAccept;
			    yield return ColumnID.IsCurated;
			    yield return ColumnID.IsLightbox;
			    yield return ColumnID.IsStaffPick;
			    yield return ColumnID.IsLicensed;
			    yield return ColumnID.Event;
			    yield return ColumnID.EditorialSeries;
			    yield return ColumnID.Categories;
			    yield return ColumnID.ModelStatus;
			    yield return ColumnID.ModelReleaseNames;
			    yield return ColumnID.ModelReleaseExpiryDates;
			    yield return ColumnID.PropertyStatus;
			    yield return ColumnID.PropertyReleaseNames;
			    yield return ColumnID.ModelID;
			    yield return ColumnID.ReleaseID;
			    yield return ColumnID.Country;
			    yield return ColumnID.City;
			    yield return ColumnID.State;
			    yield return ColumnID.People;
			    yield return ColumnID.Photographer;
			    yield return ColumnID.CarrierFileName;
			    yield return ColumnID.ESPID;
			    yield return ColumnID.Revenue;
			    yield return ColumnID.Downloads;
			    yield return ColumnID.Royalty;
			    yield return ColumnID.LastSaleRevenue;
			    yield return ColumnID.LastDownloadDate;
			    yield return ColumnID.LastDownloadCountry;
			    yield return ColumnID.LocalPath;
			    yield return ColumnID.LocalPath_Windows;
			    yield return ColumnID.SubmitDate;
			    yield return ColumnID.ESPDateAdded;
			    yield return ColumnID.ESPDateLastUpdated;
			    yield return ColumnID.LastSubmitDate;
			    yield return ColumnID.ReviewedDate;
			    yield return ColumnID.RevisableDate;
			    yield return ColumnID.InitialSubmitDate;
			    yield return ColumnID.MemberSubmitCount;
			    yield return ColumnID.ReviewerComment;
			    yield return ColumnID.Keywordset;
			    yield return ColumnID.GoogleSearch;
			    yield return ColumnID.IMetaName;
			    yield return ColumnID.FogisPort;
			    yield return ColumnID.FogisIdList;
			    yield return ColumnID.FogisTimes;
			    yield return ColumnID.FogisRemarks;
			    yield return ColumnID.FogisWarnings;
			    yield return ColumnID.AuthorityDate;
			    yield return ColumnID.AuthorityValidFor;
			    yield return ColumnID.AuthorityPersonList;
			    yield break;
		    }
	    }

	    /// <summary>
	    /// The Getty column list. Beside the columns it shares with the iStock list, it has
	    /// GTYSecondaryFileLink and EditorialSource.
	    /// </summary>
	    public static IEnumerable<ColumnID?> PossibleColumns_GTY
	    {
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    get
		    {
			    yield return ColumnID.Status;
			    yield return ColumnID.Thumbnail;
			    yield return ColumnID.GTYSecondaryFileLink;
			    yield return ColumnID.Title;
			    yield return ColumnID.Description;
			    yield return ColumnID.ShootDate;
			    yield return ColumnID.Restrictions;
			    yield return ColumnID.EditorialSeries;
			    yield return ColumnID.Categories;
			    yield return ColumnID.EditorialSource;
			    yield return ColumnID.ModelStatus;
			    yield return ColumnID.ModelReleaseNames;
			    yield return ColumnID.ModelReleaseExpiryDates;
			    yield return ColumnID.PropertyStatus;
			    yield return ColumnID.PropertyReleaseNames;
			    yield return ColumnID.ModelID;
			    yield return ColumnID.ReleaseID;
			    yield return ColumnID.Country;
			    yield return ColumnID.City;
			    yield return ColumnID.People;
			    yield return ColumnID.Photographer;
			    yield return ColumnID.ESPID;
			    yield return ColumnID.Revenue;
			    yield return ColumnID.Downloads;
			    yield return ColumnID.Royalty;
			    yield return ColumnID.LastSaleRevenue;
			    yield return ColumnID.LastDownloadDate;
			    yield return ColumnID.LastDownloadCountry;
			    yield return ColumnID.LocalPath;
			    yield return ColumnID.SubmitDate;
			    yield return ColumnID.ESPDateAdded;
			    yield return ColumnID.ESPDateLastUpdated;
			    yield return ColumnID.LastSubmitDate;
			    yield return ColumnID.ReviewedDate;
			    yield return ColumnID.RevisableDate;
			    yield return ColumnID.InitialSubmitDate;
			    yield return ColumnID.MemberSubmitCount;
			    yield return ColumnID.ReviewerComment;
			    yield return ColumnID.Keywordset;
			    yield return ColumnID.GoogleSearch;
			    yield break;
		    }
	    }

	    /// <summary>
	    /// The columns the asset grid offers for the account's domain, leaving out those the
	    /// catalogue keeps no data for.
	    /// </summary>
	    public static IEnumerable<ColumnID?> PossibleColumns => (App.CUR.Admin.DomainIsGETTY ? PossibleColumns_GTY : PossibleColumns_IST).Where(c => c != ColumnID.Unknown).Distinct();

	    /// <summary>
	    /// Each read builds a new array, and the commands are handed out in this order. Every
	    /// command listed here has a case in CommandExec.
	    /// </summary>
	    public static IEnumerable<GridCommand> ContextMenu
	    {
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    get => new[] {
			    new GridCommand(AssetGridCommand.Edit, 3, true),
			    new GridCommand(AssetGridCommand.ToggleEditMode, 3),
			    new GridCommand(AssetGridCommand.Delete, 3, false, "\b"),
			    new GridCommand(AssetGridCommand.Undelete, 3),
			    new GridCommand(AssetGridCommand.ReImport, 3),
			    new GridCommand(AssetGridCommand.QueueUpload, 3),
			    new GridCommand(AssetGridCommand.Copy, 3, false, "c"),
			    new GridCommand(AssetGridCommand.CopyKeywords, 3),
			    new GridCommand(AssetGridCommand.Paste, 3, true, "v"),
			    new GridCommand(AssetGridCommand.Move, 3, true),
			    new GridCommand(AssetGridCommand.GoToBatch, 3),
			    new GridCommand(AssetGridCommand.ViewOnESPSite, 3),
			    new GridCommand(AssetGridCommand.ViewOnWebsite, 3),
			    new GridCommand(AssetGridCommand.ViewBrief, 3),
			    new GridCommand(AssetGridCommand.Download, 3),
			    new GridCommand(AssetGridCommand.GoogleSearch, 3),
			    new GridCommand(AssetGridCommand.Export, 3, true),
		    };
	    }

	    /// <summary>
	    /// Raised by ToggleEditMode: the Assets section switches between its inline editor and
	    /// its preview.
	    /// </summary>
	    public static event Action EditModeToggled;

	    /// <summary>
	    /// Runs one command on the selected assets. param is read only by GoToBatch, and dataGridVM
	    /// is passed only to Edit and Copy. A command value without a case does nothing.
	    /// </summary>
	    [MethodImpl(MethodImplOptions.NoInlining)]
	    public static void CommandExec(AssetGridCommand command, IList<Asset> assets, string param = "", IDataGridVM<Asset> dataGridVM = null)
	    {
		    switch (command)
		    {
			    case AssetGridCommand.Edit: ExecEdit(assets, dataGridVM); break;
			    case AssetGridCommand.ToggleEditMode: ExecToggleEditMode(assets); break;
			    case AssetGridCommand.Delete: ExecDelete(assets); break;
			    case AssetGridCommand.Undelete: ExecUndelete(assets); break;
			    case AssetGridCommand.ReImport: ExecReImport(assets); break;
			    case AssetGridCommand.QueueUpload: ExecQueueUpload(assets); break;
			    case AssetGridCommand.Copy: ExecCopy(assets, dataGridVM); break;
			    case AssetGridCommand.CopyKeywords: ExecCopyKeywords(assets); break;
			    case AssetGridCommand.Paste: ExecPaste(assets); break;
			    case AssetGridCommand.Move: ExecMove(assets); break;
			    case AssetGridCommand.GoToBatch: ExecGoToBatch(assets, param); break;
			    case AssetGridCommand.ViewOnESPSite: ExecViewOnESPSite(assets); break;
			    case AssetGridCommand.ViewOnWebsite: ExecViewOnWebsite(assets); break;
			    case AssetGridCommand.ViewBrief: ExecViewBrief(assets); break;
			    case AssetGridCommand.Download: ExecDownload(assets); break;
			    case AssetGridCommand.GoogleSearch: ExecGoogleSearch(assets); break;
			    case AssetGridCommand.Export: ExecExport(assets); break;
		    }
	    }

	    [MethodImpl(MethodImplOptions.NoInlining)]
	    public static void ExecEdit(IList<Asset> assets, IDataGridVM<Asset> datagridVM = null)
	    {
		    // An empty selection opens no form.
		    if (assets.Count == 0)
			    return;
		    // DoAssets runs on the main thread and gets the grid's view model, which may be null.
		    Env.Platform.InvokeOnMainThread(() => Env.Platform.DoAssets(datagridVM, assets));
	    }

	    [MethodImpl(MethodImplOptions.NoInlining)]
	    public static void ExecToggleEditMode(IList<Asset> assets)
	    {
		    // The assets are not read, and with no subscriber nothing happens.
		    EditModeToggled?.Invoke();
	    }

	    [MethodImpl(MethodImplOptions.NoInlining)]
	    public static void ExecDelete(IList<Asset> assets)
	    {
		    SetDeleted(assets, true);
	    }

	    /// <summary>
	    /// Marks the assets deleted or not, each change saved and shown.
	    /// </summary>
	    static void SetDeleted(IList<Asset> assets, bool deleted)
	    {
		    // Only assets whose flag differs are touched, so the rest keep their UpdatedAt. For
		    // example, deleting A, B and C while B is already deleted stamps and notifies A and C
		    // only.
		    foreach (Asset asset in assets.Where(a => a.IsDeleted != deleted)) {
			    asset.IsDeleted = deleted;
			    // Stamped with local time, not UTC.
			    asset.UpdatedAt = DateTime.Now;
			    App.CUR.Assets.NotifyItemChanged(asset, true);
		    }
	    }

	    /// <summary>
	    /// Queues the assets for upload, as the upload pane's queue list does; each change saved and
	    /// shown.
	    /// </summary>
	    static void ExecQueueUpload(IList<Asset> assets)
	    {
		    // Deleted assets and assets already queued are skipped, so running the command again
		    // notifies nothing new.
		    foreach (Asset asset in assets.Where(a => !a.IsDeleted && a.UploadStatus != AssetStatus.QueuedForUpload)) {
			    asset.UploadStatus = AssetStatus.QueuedForUpload;
			    App.CUR.Assets.NotifyItemChanged(asset, true);
		    }
	    }

	    [MethodImpl(MethodImplOptions.NoInlining)]
	    public static void ExecUndelete(IList<Asset> assets)
	    {
		    SetDeleted(assets, false);
	    }

	    [MethodImpl(MethodImplOptions.NoInlining)]
	    public static void ExecReImport(IList<Asset> assets)
	    {
		    // Calls DoReImport once per asset, in selection order; an empty selection does
		    // nothing.
		    foreach (Asset asset in assets)
			    Env.Platform.DoReImport(asset);
	    }

	    [MethodImpl(MethodImplOptions.NoInlining)]
	    public static void ExecCopyKeywords(IList<Asset> assets)
	    {
		    // One asset's keywords to a line, comma-separated.
		    Env.Platform.StoreToClipboard(string.Join("\r\n", assets.Select(a => a.Keywordset)));
	    }

	    [MethodImpl(MethodImplOptions.NoInlining)]
	    public static void ExecCopy(IList<Asset> assets, IDataGridVM<Asset> dataGridVM = null)
	    {
		    // With no assets, the asset copied earlier stays the paste source.
		    if (assets.Count == 0)
			    return;
		    // The first asset is the source of a later paste; the rows go on the pasteboard.
		    Env.Clipboard_Asset = assets[0];
		    // Each row is the file name, title, description and keyword set joined by semicolons
		    // and ended by CR LF. For an original path ending in a.jpg, title T, description D and
		    // keywords sky,sea, the row is a.jpg;T;D;sky,sea.
		    var sb = new System.Text.StringBuilder();
		    foreach (Asset asset in assets)
			    sb.Append($"{System.IO.Path.GetFileName(asset.FileOrigPath)};{asset.Title};{asset.Description};{asset.Keywordset}\r\n");
		    Env.Platform.StoreToClipboard(sb.ToString());
	    }

	    [MethodImpl(MethodImplOptions.NoInlining)]
	    public static void ExecPaste(IList<Asset> assets)
	    {
		    // Pastes the copied asset's fields on the others; nothing copied, nothing to paste.
		    Asset source = Env.Clipboard_Asset;
		    // The copied asset itself and any asset AssetDigest.IsEditable rejects are left out.
		    // With A copied and A, B and C selected, where C is not editable, only B is pasted
		    // onto.
		    List<Asset> targets = assets.Where(a => a != source && AssetDigest.IsEditable(a)).ToList();
		    if (source == null || targets.Count == 0)
			    return;
		    // The paste form runs on the main thread with the source and the filtered targets.
		    Env.Platform.InvokeOnMainThread(() => Env.Platform.DoPaste(source, targets));
	    }

	    [MethodImpl(MethodImplOptions.NoInlining)]
	    public static void ExecMove(IList<Asset> assets)
	    {
		    // The move form takes the assets to an existing or a new batch.
		    if (assets.Count == 0)
			    return;
		    // The move form runs on the main thread with the whole selection.
		    Env.Platform.InvokeOnMainThread(() => Env.Platform.DoMove(assets));
	    }

	    [MethodImpl(MethodImplOptions.NoInlining)]
	    public static void ExecExport(IList<Asset> assets)
	    {
		    // An empty selection passes no items, so every asset is exported.
		    Env.Platform.DoExport(ExportType.Asset, assets.Count > 0 ? assets : null);
	    }

	    [MethodImpl(MethodImplOptions.NoInlining)]
	    public static void ExecGoToBatch(IList<Asset> assets, string param = "")
	    {
		    // param names a tab: GetEnum turns it into a TabID, and App.CUR.ActiveTab is set
		    // through the UI dispatcher. An empty param does nothing, and the assets are not read.
		    if (!param.IsEmpty())
				UI.Dispatcher.Invoke(() => App.CUR.ActiveTab = param.GetEnum<TabID>());
	    }

	    [MethodImpl(MethodImplOptions.NoInlining)]
	    public static void ExecDownload(IList<Asset> assets)
	    {
		    // The selection's distinct sale IDs. Assets without a sale all fall into one null
		    // entry, so two assets on the same sale give one entry and an empty selection gives
		    // none.
		    var distinctSaleIds = assets.Select(asset => asset.ESPSaleID).Pipe(enumerable => enumerable.ToHashSet() as ISet<Guid?>).ToArray();

		    // Exactly one distinct sale ID is required; an empty selection or several sales go to
		    // the error dialog.
		    if (distinctSaleIds.Length == 1)
		    {
				// The session's web service is read now, before the dialog shows, and the button
				// handler uses that instance.
				var webService = App.CUR.Admin.Session.WebService;
				new LagoDialog_VM("Download", $"Download this asset?", new []
				{
					new LagoDialog_BtnVM("Download", async btn =>
					{
						try
						{
					   		// Marks the network as busy for the download. The finally block clears
					   		// the mark after success and after failure alike.
					   		App.CUR.HoldForNetworkUse = "Download";
							// The first asset's sale ID stands for the whole selection, since
							// every asset shares it.
							var downloadResponse = await webService.DownloadAsync(assets[0].ESPSaleID.Value);
							// An exception from the request or from Check is shown through exc.Msg
							// instead of leaving the handler.
							downloadResponse.Check();
							// On success, the web service's DownloadURL is handed to ShowInFinder.
							NativeCalls.ShowInFinder(webService.DownloadURL);
						}
						catch (Exception exc)
						{
							exc.Msg("Download failed! download request failed");
						}
						finally
						{
							App.CUR.HoldForNetworkUse = null;
						}

						// The dialog is finished with 1 whether the download worked or not.
						btn.VM.Done(1);
					}),

					new LagoDialog_BtnVM("Cancel", Buttons.Cancel)
				}).Show();
		    }
		    else
		    {
				new LagoDialog_VM("Error", "Cannot show download link. You can only download or view one asset at once.", new LagoDialog_BtnVM("OK", Buttons.OK)).Show();
		    }
	    }

	    [MethodImpl(MethodImplOptions.NoInlining)]
	    public static void ExecViewOnESPSite(IList<Asset> assets)
	    {
		    // The selection's distinct batch IDs. BatchID is not nullable, so every asset counts
		    // toward exactly one batch.
		    var distinctBatchIds = assets.Select(asset => asset.BatchID).Pipe(enumerable => enumerable.ToHashSet() as ISet<Guid>).ToArray();

		    // An empty selection, or assets from several batches, go to the error dialog.
		    if (distinctBatchIds.Length == 1)
		    {
				var webService = App.CUR.Admin.Session.WebService;

			    // Built as host, route, submit, photos or videos, then the batch's ESPID, with the
			    // batch found by ID among the available batches. Only the first asset decides
			    // between videos and photos, by whether its VideoAssetID has a value.
			    var url = webService.Host + "/" + webService.DomainRoute + "/submit/" + (assets[0].VideoAssetID.HasValue ? "videos" : "photos") + "/" + App.CUR.Data.Batches.Available().WithID(assets[0].BatchID).ESPID;

			    NativeCalls.ShowInBrowser(url);
		    }
		    else
		    {
				new LagoDialog_VM("Error", "Cannot show ESP batch link. You can only view one batch at once.", new LagoDialog_BtnVM("OK", Buttons.OK)).Show();
		    }
	    }

	    [MethodImpl(MethodImplOptions.NoInlining)]
	    public static void ExecViewOnWebsite(IList<Asset> assets)
	    {
		    // As in ExecDownload, one distinct sale ID is required; an asset not on sale gets the
		    // error dialog.
		    var distinctSaleIds = assets.Select(asset => asset.ESPSaleID).Pipe(enumerable => enumerable.ToHashSet() as ISet<Guid?>).ToArray();

		    // Requires one distinct sale ID that is not null; an asset not on sale fails this
		    // check.
		    if (distinctSaleIds.Length == 1 && distinctSaleIds[0].HasValue)
		    {
			    // DomainUrl ends with a slash, so the result is site/route/asset/ followed by the
			    // sale ID. Without mappings, DomainUrl is empty and only asset/ followed by the ID
			    // remains.
			    var url = App.CUR.Admin.DomainUrl + "asset/" + distinctSaleIds[0].Value;
			    NativeCalls.ShowInBrowser(url);
		    }
		    else
		    {
				new LagoDialog_VM("Error", "Cannot show asset website. You can only view one asset at once.", new LagoDialog_BtnVM("OK", Buttons.OK)).Show();
		    }
	    }

	    [MethodImpl(MethodImplOptions.NoInlining)]
	    public static void ExecViewBrief(IList<Asset> assets)
	    {
		    // The distinct brief request IDs; as with sale IDs, assets without a request share the
		    // null entry.
		    var distinctESPRequestIds = assets.Select(asset => asset.ESPRequestID).Pipe(enumerable => enumerable.ToHashSet() as ISet<Guid?>).ToArray();

		    // One request ID is required, and it must not be null.
		    if (distinctESPRequestIds.Length == 1 && distinctESPRequestIds[0].HasValue)
		    {
				var webService = App.CUR.Admin.Session.WebService;

			    // The site's ID of the requested brief goes into the brief-page query parameter; the
			    // route is lowercased before it is put into the URL.
			    var url = $"{webService.Host}/{webService.DomainRoute.ToLowerInvariant()}/pitch-it/contributor-briefs/?type=&geography=0&assetType=0&brief-page={App.CUR.Briefs.AsList.FirstOrDefault(b => b.ID == distinctESPRequestIds[0])?.ESPID}"; 

			    NativeCalls.ShowInBrowser(url);
		    }
		    else
		    {
				new LagoDialog_VM("Error", "Cannot show asset website. You can only view one asset at once.", new LagoDialog_BtnVM("OK", Buttons.OK)).Show();
		    }
	    }

	    /// <summary>
	    /// A contribution as the Google search builds it: only its keyword set, read into single
	    /// keywords.
	    /// </summary>
	    private class ESP_Contribution
	    {
		    /// <summary>
		    /// Comma-separated keywords. Keywords splits them, drops empty parts and trims each
		    /// one: "sky, blue ,,sea" gives sky, blue and sea.
		    /// </summary>
		    public string Keywordset;

		    /// <summary>The keywords of Keywordset, one entry each.</summary>
		    public IEnumerable<KeywordEntry> Keywords => (Keywordset ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Select(k => new KeywordEntry(k));

		    /// <summary>
		    /// Works out the fields computed from others; Keywords is read from Keywordset when
		    /// asked for, so nothing is left to do.
		    /// </summary>
		    public void EvaluateComputedFields(bool domainIsGetty) { }
	    }

	    [MethodImpl(MethodImplOptions.NoInlining)]
	    private static async void ExecGoogleSearch(IList<Asset> assets)
	    {
		    // The distinct keyword sets of the selection. Identical sets count once, so several
		    // assets with the same keywords still pass.
		    var search_keywordset = assets.Select(asset => asset.Keywordset).Pipe(enumerable => enumerable.ToHashSet() as ISet<string>);

		    // Any other count, zero included, ends in the error message instead of a dialog.
		    if (search_keywordset.Count == 1)
		    {
				var ec = new ESP_Contribution
				{
					Keywordset = search_keywordset.First()
				};

				ec.EvaluateComputedFields(App.CUR.Admin.DomainIsGETTY);

				// Takes each keyword's Main text, turns its spaces into %20 and joins all of them
				// with %20. Mains "blue sky" and "sea" give blue%20sky%20sea.
				var query = ec.Keywords.Select(keywordEntry => keywordEntry.Main).Select(keyword => keyword.Replace(" ", "%20")).StringJoin("%20");

				// Read before the dialog shows, as in ExecDownload.
				var webService = App.CUR.Admin.Session.WebService;

				new LagoDialog_VM("Download", $"Download reverse image search result?", new []
				{
					new LagoDialog_BtnVM("Download", async btn =>
					{
						try
						{
					   		// The network is held under its own label while the request runs and
					   		// is cleared in finally.
					   		App.CUR.HoldForNetworkUse = "Reverse Image Search";
							// The keyword query goes to DownloadAsync; on success DownloadURL is
							// handed to ShowInFinder, as for a single download.
							var downloadResponse = await webService.DownloadAsync(query);
							downloadResponse.Check();
							NativeCalls.ShowInFinder(webService.DownloadURL);
						}
						catch (Exception exc)
						{
							exc.Msg("Download failed! download request failed");
						}
						finally
						{
							App.CUR.HoldForNetworkUse = null;
						}

						// The dialog is finished with 1 after success or failure alike.
						btn.VM.Done(1);
					}),

					new LagoDialog_BtnVM("Cancel", Buttons.Cancel)
				}).Show();
		    }
		    else
		    {
				"Cannot start Google image search. You can only view one asset at once.".Msg("Error");
		    }
	    }
    }
}
