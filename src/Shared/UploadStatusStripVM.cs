/*
 * Shows upload progress in a strip. While loaded, it follows three UploadManager events: the panel
 * shows only while an upload runs, the label shows the current action, and the progress bar takes
 * each value. OnUnload removes the same three handlers, so a strip that has been unloaded no
 * longer gets updates.
 */
namespace EldaTro.Shared
{
	//--------------------------------------------------------------------------------------------------
	public class UploadStatusStripVM: VM
	{
		public IPanelVM panel;
		public IProgressBarVM progressBar;
		public ILabelVM action;
		//--------------------------------------------------------------------------------------------------
		private void StatusChanged(bool running)
		{
			// Hidden whenever UploadManager reports it is not running.
			panel.Visible = running;
		}
		//--------------------------------------------------------------------------------------------------
		private void ActionChanged(string newAction)
		{
			action.Text = newAction;
		}
		//--------------------------------------------------------------------------------------------------
		private void Progressed(int progress)
		{
			// Set through SilentValue.
			progressBar.SilentValue = progress;
		}
		//--------------------------------------------------------------------------------------------------
		protected override void OnLoad()
		{
			UploadManager.StatusChanged += StatusChanged;
			UploadManager.ActionChanged += ActionChanged;
			UploadManager.Progressed += Progressed;
		}
		//--------------------------------------------------------------------------------------------------
		protected override void OnUnload()
		{
			UploadManager.StatusChanged -= StatusChanged;
			UploadManager.ActionChanged -= ActionChanged;
			UploadManager.Progressed -= Progressed;
		}
	}
}
