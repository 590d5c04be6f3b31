using AppKit;
using EldaTro.Document.CS;
using EldaTro.Model;
using Foundation;
using WebKit;

namespace EldaTro
{
	/// <summary>
	/// Sync pane controller.
	/// </summary>
	[Register("SyncPaneController")]
	public partial class SyncPaneController : NSDMViewController
	{
		#region Methods
		/// <summary>
		/// Refresh this instance.
		/// </summary>
		public override void Refresh()
		{
			base.Refresh();
			((SyncPageVM)VM)?.Changed();
		}
		/// <summary>
		/// Handle language changed notification posted by Phrases.LanguageVM
		/// </summary>
		void Phrases_LanguageChanged()
		{
			if (Mode != GridVM<DataSet>.Modes.List)
				return;
			var save = notify_no_event;
			notify_no_event = true;
			try
			{
				historyGrid.VM?.Reload();
			}
			finally
			{
				notify_no_event = save;
			}
		}
		/// <summary>
		/// Executed when this instance is awake from nib.
		/// </summary>
		/// <returns>void</returns>
		protected override void OnAwakeFromNib()
		{
			base.OnAwakeFromNib();
		}
		/// <summary>
		/// Executed when this instance is loaded.
		/// </summary>
		/// <returns>void</returns>
		protected override void OnLoad()
		{
			base.OnLoad();

			if (VM == null)
			{
				// On first load the splitter divider is placed at half the window width (the pane's own
				// width while the pane is not in a window yet).
				mainSplitter.SetPositionOfDivider(((this.ViewController.View.Window?.Frame ?? View.Frame).Width / 2f), 0);

				// Refresh notifications stay off while the view model is created and first
				// refreshed, then are turned on again; nothing turns them back on if that first
				// refresh throws.
				notify_refresh = false;
				VM = new SyncPageVM(this.ViewController.App);
				Refresh();
				notify_refresh = true;

			}
			// Outlets are still unbound at this point, so the view is woken from its nib.
			if (_syncStatus == null)
				((NSBorderedView)this.ViewController).View.AwakeFromNib();
		}
		/// <summary>
		/// Executed when this instance is unloaded.
		/// </summary>
		/// <returns>void</returns>
		protected override void OnUnload()
		{
			base.OnUnload();
		}
		#endregion
		#region Event Handlers
		/// <summary>
		/// Handle copy message 
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <returns>void</returns>
		[Export("copy:")]
		public void copy(NSObject sender)
		{
			string s = "";
			switch ((int?)sender?.IfType<NSDMMenuItem>()?.UserObject ?? -1)
			{
				case 0:
					// Menu item 0 copies the sync status title; any other item copies an empty
					// string.
					s = _syncStatus?.Title;
					break;
				default:
					break;
			}
			ClipboardShim.Instance().Set(s);
			if (!App.VM.QuietClipboard)
				App.ShowAlert("DM_StringCopiedToClipboard".Localized());
		}
		#endregion
	}
}
