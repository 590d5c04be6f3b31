using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CoreFoundation;

namespace EldaTro.Shared
{
	/// <summary>
	/// VM base class
	/// </summary>
	public abstract partial class VM
	{
		public delegate void EventHandler();

		/// <summary>
		/// Notes a user-interface event for tracing.
		/// </summary>
		protected void Note(string context, object control, NoteType type, NoteLevel level, string what)
		{
			System.Diagnostics.Trace.WriteLine($"{level} {type} {GetType().Name}{context}: {what}");
		}

		bool Initialized = false;

		/// <summary>
		/// True while performing updates
		/// </summary>
		protected bool Silent;

		/// <summary>
		/// Model defined this:
		/// </summary>
		protected virtual void OnLoad() { }

		/// <summary>
		/// Model defined this:
		/// </summary>
		protected virtual void OnUnload() { }

		/// <summary>
		/// The view model's control of that name (its public field), else its first control of the type.
		/// </summary>
		protected T widget<T>(string name) where T : class => Widgets.Find<T>(this, name);

		/// <summary>
		/// Initialize this view
		/// </summary>
		public void Load()
		{
			// OnLoad runs silently so setting up the controls does not fire their change handlers;
			// Initialized is set only after it finishes.
			DoSilent(OnLoad);
			Initialized = true;
		}

		/// <summary>
		/// Free-up resources to save memory
		/// </summary>
		public void Unload()
		{
			// Unloading a VM that was never loaded does nothing, so Unload is safe to call more
			// than once.
			if (!Initialized) return;

			if (Silent)
			{
				// While a silent action is running, the unload is pushed to a later main-queue
				// pass so it does not run in the middle of that action.
				DispatchQueue.MainQueue.DispatchAsync(Unload);
				return;
			}

			DoSilent(OnUnload);
			Initialized = false;
		}

		/// <summary>
		/// Do actions without triggering other events
		/// </summary>
		protected void DoSilent(Action action)
		{
			// The earlier value is restored in finally, so nested DoSilent calls and thrown
			// exceptions leave Silent as it was.
			bool preSilent = Silent;
			try
			{
				Silent = true;
				action();
			}
			finally
			{
				Silent = preSilent;
			}
		}

		/// <summary>
		/// True if Silent is not set, then run the event for binding
		/// </summary>
		protected void DoEvent(EventHandler handler)
		{
			// Events are skipped while Silent, so updates made in code do not notify the bindings.
			if (Silent) return;

			handler(); // Call the event
		}

		/// <summary>
		/// Runs the action on the main thread, where the platform's controls must be changed.
		/// </summary>
		protected static void InvokeInMainThread(Action action)
		{
			Env.Platform.InvokeOnMainThread(action);
		}

		/// <summary>
		/// Silent values saved by Pause, put back by the matching Resume.
		/// </summary>
		readonly Stack<bool> Paused = new Stack<bool>();

		/// <summary>
		/// Holds back this view model's events until the matching Resume, so changes made in code
		/// in between are not reported. With events true, events still pass. Pairs may nest.
		/// </summary>
		protected void Pause(bool events)
		{
			Paused.Push(Silent);
			Silent = Silent || !events;
		}

		/// <summary>
		/// Ends the latest Pause and puts back the event state from before it.
		/// </summary>
		protected void Resume()
		{
			if (Paused.Count > 0)
				Silent = Paused.Pop();
		}
	}

	/// <summary>
	/// Actions triggered by UI in the BatchGrid
	/// </summary>
	public static class BatchGrid
	{
		/// <summary>
		/// Selectable columns for filtering
		/// </summary>
		public static IEnumerable<ColumnID?> PossibleColumns { get; } = new ColumnID?[] {
			ColumnID.Batch_ESPID,
			ColumnID.Batch_Status,
			ColumnID.Batch_CreatedAt,
			ColumnID.Batch_Type,
		};

		/// <summary>
		/// Default commands (shortcuts showing in the context menu)
		/// </summary>
		public static IEnumerable<GridCommand> ContextMenu { get; } = new [] {
			new GridCommand(BatchGridCommand.Edit, 3),
			new GridCommand(BatchGridCommand.Delete, 3),
			new GridCommand(BatchGridCommand.Copy, 3),
			new GridCommand(BatchGridCommand.Export, 3),
		};

		/// <summary>
		/// Execute a command on a batch
		/// </summary>
		public static void CommandExec(BatchGridCommand command, IList<Batch> batches, string param = "", IDataGridVM<Batch> dataGridVM = null)
		{
			switch (command)
			{
				case BatchGridCommand.Edit:
					ExecEdit(batches);
					break;
				case BatchGridCommand.Delete:
					ExecDelete(batches);
					break;
				case BatchGridCommand.ViewFiles:
					ExecViewFiles(batches);
					break;
				case BatchGridCommand.ViewOnESPSite:
					ExecViewOnESPSite(batches);
					break;
				case BatchGridCommand.ViewBrief:
					ExecViewBrief(batches);
					break;
                case BatchGridCommand.GoToBatch:
                    ExecGoToBatch(batches, param);
                    break;
                case BatchGridCommand.Copy:
					ExecCopy(batches, dataGridVM);
					break;
				case BatchGridCommand.Export:
					ExecExport(batches);
					break;
			}
		}

		/// <summary>
		/// Edit batches
		/// </summary>
		public static void ExecEdit(IList<Batch> batches)
		{
			// Edit, view files, view on site, brief and go-to act only when exactly one batch is
			// selected; other counts do nothing.
			if (batches.Count != 1)
				return;

			Batch batch = batches[0];

			Env.Platform.InvokeOnMainThread(() =>
			{
				Env.Platform.DoBatch(batch);
			});
		}

		/// <summary>
		/// Delete batches
		/// </summary>
		public static void ExecDelete(IList<Batch> batches)
		{
			foreach (Batch batch in batches)
			{
				batch.Delete();
			}
		}

		/// <summary>
		/// View files on disk
		/// </summary>
		public static void ExecViewFiles(IList<Batch> batches)
		{
			if (batches.Count != 1)
				return;

			Batch batch = batches[0];

			// The batch's first file is revealed in the file browser; a batch without files does
			// nothing.
			var path = batch.FirstAsset?.FileOrigPath;
			if (!string.IsNullOrEmpty(path))
				Env.Platform.ShowInOS("{0}", path);
		}

		/// <summary>
		/// Select images in ESP catalog
		/// </summary>
		public static void ExecViewOnESPSite(IList<Batch> batches)
		{
			if (batches.Count != 1)
				return;

			Batch batch = batches[0];
            Env.Platform.ShowInBrowser(Env.Url_ESPAppBatch, App.CUR.Options.MapESPSITE, batch.ESPID);
		}

		/// <summary>
		/// View brief
		/// </summary>
		public static void ExecViewBrief(IList<Batch> batches)
		{
			if (batches.Count != 1)
				return;

			Batch batch = batches[0];
			// A batch without a brief has nothing to show.
			if (batch.Brief == null)
				return;

			Env.Platform.InvokeOnMainThread(() =>
			{
				Env.Platform.ShowInBrowser(Env.Url_ESPBrief, batch.Brief.ESPID);
			});
		}

        /// <summary>
        /// Go to supplier
        /// </summary>
        public static void ExecGoToBatch(IList<Batch> batches, string param)
        {
            if (batches.Count != 1)
                return;

            Batch batch = batches[0];

            // An unknown param does nothing. The cases must match the exact strings the caller
            // sends.
            switch (param)
            {
                case "ESP":
                    Env.Platform.ShowInBrowser(Env.Url_ESPAppBatch, App.CUR.Options.MapESPSITE, batch.ESPID);
                    break;
                case "IST":
                    Env.Platform.ShowInBrowser(Env.Url_IStockUploads);
                    break;
            }
        }

        /// <summary>
        /// Copy
        /// </summary>
        public static void ExecCopy(IList<Batch> batches, IDataGridVM<Batch> dataGridVM = null)
		{
			StringBuilder sb = new();

			// Each row holds the batch name and the file name.
			sb.Append("Batch;");

			// Rows are separated by semicolons and CRLF, with one row for each asset.
			sb.Append($"{Loc.Localize("Filename", "Filename")}\r\n");

			foreach (Batch batch in batches)
			{
				foreach (Asset asset in batch.Assets)
				{
					sb.Append($"{batch.Name};");

					sb.Append($"{System.IO.Path.GetFileName(asset.FileOrigPath)}\r\n");
				}
			}

			// Clipboard failures are ignored.
			try
			{
				Env.Platform.StoreToClipboard(sb.ToString());
			}
			catch (Exception ex)
			{

			}
		}

		/// <summary>
		/// Export (selection || all)
		/// </summary>
		public static void ExecExport(IList<Batch> batches)
		{
			// An empty selection passes no items, so every batch is exported.
			var filter = batches.Count > 0 ?
				batches :
				null;

            Env.Platform.DoExport(ExportType.Batch, filter);
		}
	}

	/// <summary>
	/// Actions triggered by UI in the ReleaseGrid
	/// </summary>
	public static class ReleaseGrid
	{
		/// <summary>
		/// Selectable columns for filtering
		/// </summary>
		public static IEnumerable<ColumnID?> PossibleColumns { get; } = new ColumnID?[] {
			ColumnID.Release_ESPID,
			ColumnID.Release_Name,
			ColumnID.Release_Type,
			ColumnID.Release_Enhanced,
		};

		/// <summary>
		/// Default commands (shortcuts showing in the context menu)
		/// </summary>
		public static IEnumerable<GridCommand> ContextMenu { get; } = new[] {
			new GridCommand(ReleaseGridCommand.Edit, 3),
			new GridCommand(ReleaseGridCommand.Delete, 3),
			new GridCommand(ReleaseGridCommand.Copy, 3),
			new GridCommand(ReleaseGridCommand.Export, 3),
		};

		/// <summary>
		/// Execute a command on a batch
		/// </summary>
		public static void CommandExec(ReleaseGridCommand command, IList<Release> releases, IDataGridVM<Release> dataGridVM = null)
		{
			switch (command)
			{
				case ReleaseGridCommand.Edit:
					ExecEdit(releases);
					break;
				case ReleaseGridCommand.Delete:
					ExecDelete(releases);
					break;
				case ReleaseGridCommand.Copy:
					ExecCopy(releases, dataGridVM);
					break;
				case ReleaseGridCommand.Export:
					ExecExport(releases);
					break;
			}
		}

		/// <summary>
		/// Edit selected releases
		/// </summary>
		public static void ExecEdit(IList<Release> releases)
		{
			if (releases.Count != 1)
				return;

			Release release = releases[0];

			Env.Platform.DoRelease(release);
		}

		/// <summary>
		/// Delete selected releases
		/// </summary>
		public static void ExecDelete(IList<Release> releases)
		{
			foreach (Release release in releases)
				App.CUR.Releases.Remove(release);
		}

		/// <summary>
		/// Copy
		/// </summary>
		public static void ExecCopy(IList<Release> releases, IDataGridVM<Release> dataGridVM = null)
		{
			StringBuilder sb = new();

			// Each row holds the release's model name and its file name.
			sb.Append("Model;");

			sb.Append($"{Loc.Localize("Filename", "Filename")}\r\n");

			foreach (Release release in releases)
			{
				sb.Append($"{release.Name};");

				sb.Append($"{release.FileName}\r\n");
			}

			try
			{
				Env.Platform.StoreToClipboard(sb.ToString());
			}
			catch (Exception ex)
			{

			}
		}

		/// <summary>
		/// Export (selection || all)
		/// </summary>
		public static void ExecExport(IList<Release> releases)
		{
			// An empty selection passes no items, so every release is exported.
			var filter = releases.Count > 0 ?
				releases :
				null;

            Env.Platform.DoExport(ExportType.Release, filter);
        }
    }

	/// <summary>
	/// Actions triggered by UI in the History Grid
	/// </summary>
	public static class HistoryGrid
	{
		/// <summary>
		/// Selectable columns for filtering
		/// </summary>
		public static IEnumerable<ColumnID?> PossibleColumns { get; } = new ColumnID?[] {
			ColumnID.History_StartedAt,
			ColumnID.History_Action,
			ColumnID.History_BatchName,
			ColumnID.History_Result
		};

		/// <summary>
		/// Default commands (shortcuts showing in the context menu)
		/// </summary>
		public static IEnumerable<GridCommand> ContextMenu { get; } = new[] {
			new GridCommand(HistoryGridCommand.Copy, 3),
			new GridCommand(HistoryGridCommand.Export, 3),
		};

		/// <summary>
		/// Execute a command on a batch
		/// </summary>
		public static void CommandExec(HistoryGridCommand command, IList<HistoryItem> historyItems, IDataGridVM<HistoryItem> dataGridVM = null)
		{
			switch (command)
			{
				case HistoryGridCommand.Copy:
					ExecCopy(historyItems, dataGridVM);
					break;
				case HistoryGridCommand.Export:
					ExecExport(historyItems);
					break;
			}
		}

		/// <summary>
		/// Export: history items are not catalogue objects, so the whole history is written.
		/// </summary>
		public static void ExecExport(IList<HistoryItem> historyItems)
		{
			Env.Platform.DoExport(ExportType.History, null);
		}

		/// <summary>
		/// Copy
		/// </summary>
		public static void ExecCopy(IList<HistoryItem> historyItems, IDataGridVM<HistoryItem> dataGridVM = null)
		{
			StringBuilder sb = new();

			// No separator is added between items, so each item's result runs straight into the
			// next item's action.
			historyItems.ToList().ForEach(h => sb.Append($"{h.Action?.Trim()} API Call: \r\n\r\n{h.Result?.Trim()}"));

			try
			{
				Env.Platform.StoreToClipboard(sb.ToString());
			}
			catch (Exception ex)
			{
			}
		}
	}
}
