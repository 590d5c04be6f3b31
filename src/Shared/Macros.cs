/*
 * Holds one shared instance of each macro job in static fields, so any code reaches a job as
 * Macros.X. Init must run first: until then every field is null, and callers such as
 * Macro_AddStatements guard with ?. for that reason. ThumbsAreDownloading combines the busy state
 * of the thumb downloaders. CancelAll stops the upload and thumbnail generation jobs.
 */
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
	{
	public static class Macros
		{
		#region Properties

		/// <summary>
		/// AutoLogin tries a kept sign-in and, when a stored login no longer holds, starts
		/// FormLogin; both finish through AfterLogin.RefreshUserAsync.
		/// </summary>
		public static Macro_AutoLogin AutoLogin;
		public static Macro_FormLogin FormLogin;
		public static Macro_AfterLogin AfterLogin;

		/// <summary>
		/// These run after a statement import. AggregateBoardSales also builds on
		/// AggregateAssetSales.ByAsset for its per-asset totals.
		/// </summary>
		public static Macro_AggregateAssetSales AggregateAssetSales;
		public static Macro_AggregateBoardSales AggregateBoardSales;
		public static Macro_AggregateTermSales AggregateTermSales;


		public static Macro_DownloadAssetThumbs DownloadAssetThumbs;
		public static Macro_DownloadReleaseThumbs DownloadReleaseThumbs;
		public static Macro_DownloadBriefThumbs DownloadBriefThumbs;

		public static Macro_DownloadSoftUpdate DownloadSoftUpdate;

		public static Macro_LookupKeywords LookupKeywords;
		public static Macro_GetTextualSuggestions GetTextualSuggestions;
		public static Macro_GetVisualSuggestions GetVisualSuggestions;
		public static Macro_GetColorSuggestions GetColorSuggestions;
		public static Macro_PrefetchVisualSuggestions PrefetchVisualSuggestions;

		public static Macro_GetRecentActivity GetRecentActivity;
		public static Macro_GetPortfolio GetPortfolio;
		public static Macro_UpdateBatches UpdateBatches;
		/// <summary>
		/// Does work only while the admin flag RecalcStatements is set, and clears the flag once
		/// every statement is recalculated.
		/// </summary>
		public static Macro_RecalcStatements RecalcStatements;
		public static Macro_AddAssets AddAssets;
		public static Macro_AddReleases AddReleases;
		public static Macro_AddStatements AddStatements;
		public static Macro_ReImportAsset ReImportAsset;
		public static Macro_UploadAssets UploadAssets;
		public static Macro_ImportV2Data ImportV2Data;
		public static Macro_ImportV2Dates ImportV2Dates;
		public static Macro_GenerateThumbs GenerateThumbs;
		public static Macro_LoadTermData LoadTermData;
		public static Macro_Sync Sync;
		public static Macro_UpdateRuntime UpdateRuntime;

		#endregion





		#region Init and Admin

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Init()
			{
			// Calling Init again replaces every instance, dropping state held in the old ones,
			// such as the brief thumb download queue.
			Macros.AutoLogin = new Macro_AutoLogin();
			Macros.FormLogin = new Macro_FormLogin();
			Macros.AfterLogin = new Macro_AfterLogin();


			Macros.AggregateAssetSales = new Macro_AggregateAssetSales();
			Macros.AggregateBoardSales = new Macro_AggregateBoardSales();
			Macros.AggregateTermSales = new Macro_AggregateTermSales();

			Macros.DownloadAssetThumbs = new Macro_DownloadAssetThumbs();
			Macros.DownloadReleaseThumbs = new Macro_DownloadReleaseThumbs();
			Macros.DownloadBriefThumbs = new Macro_DownloadBriefThumbs();

			Macros.DownloadSoftUpdate = new Macro_DownloadSoftUpdate();

			Macros.LookupKeywords = new Macro_LookupKeywords();
			Macros.GetTextualSuggestions = new Macro_GetTextualSuggestions();
			Macros.GetVisualSuggestions = new Macro_GetVisualSuggestions();
			Macros.GetColorSuggestions = new Macro_GetColorSuggestions();
			Macros.PrefetchVisualSuggestions = new Macro_PrefetchVisualSuggestions();

			Macros.GetRecentActivity = new Macro_GetRecentActivity();
			Macros.GetPortfolio = new Macro_GetPortfolio();
			Macros.UpdateBatches = new Macro_UpdateBatches();
			Macros.RecalcStatements = new Macro_RecalcStatements();
			Macros.AddAssets = new Macro_AddAssets();
			Macros.AddReleases = new Macro_AddReleases();
			Macros.AddStatements = new Macro_AddStatements();
			Macros.ReImportAsset = new Macro_ReImportAsset();
			Macros.UploadAssets = new Macro_UploadAssets();
			Macros.ImportV2Data = new Macro_ImportV2Data();
			Macros.ImportV2Dates = new Macro_ImportV2Dates();
			Macros.GenerateThumbs = new Macro_GenerateThumbs();
			Macros.LoadTermData = new Macro_LoadTermData();
			Macros.Sync = new Macro_Sync();
			Macros.UpdateRuntime = new Macro_UpdateRuntime();
			}


		/// <summary>
		/// True while any of the three thumb downloaders reports busy; it reads the fields without
		/// null checks, so it throws NullReferenceException before Init has run.
		/// </summary>
		public static bool ThumbsAreDownloading
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return ( Macros.DownloadAssetThumbs.IsBusy || Macros.DownloadReleaseThumbs.IsBusy || Macros.DownloadBriefThumbs.IsBusy ); }
			}



		/// <summary>
		/// Only these two jobs are cancelled; downloads, logins and all other jobs keep running.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void CancelAll()
			{
			Macros.UploadAssets.Cancel();
			Macros.GenerateThumbs.Cancel();
			}
		#endregion
		}
	}
