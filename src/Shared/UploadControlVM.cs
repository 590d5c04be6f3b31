using System;
using SkiaSharp;

namespace EldaTro.Shared
{
	/// <summary>
	/// UploadControl VM
	/// </summary>
	public class UploadControlVM : VM
	{
		public IButtonVM Upload;
		public ILabelVM UploadButtonText;
		public IImageVM UploadButtonImg;
		public IProgressBarVM UploadProgress;
		public ILabelVM UploadProgressText;
		public ICheckBoxVM ShutdownAfterUpload;

		/// <summary>
		/// Create models and hook events
		/// </summary>
		protected override void OnLoad()
		{
			Localize();

			ESP.Upload.Progress.OnStatusChanged += Upload_StatusChanged;
			ESP.Upload.Progress.OnProgressed += Upload_Progressed;
			ESP.Upload.Progress.OnActionChanged += Upload_ActionChanged;

			// The same method is removed in OnUnload, so this handler is detached there.
			Prefs.OnShutdownAfterUploadChanged += Prefs_ShutdownAfterUploadChanged;
		}

		/// <summary>
		/// Unhook events
		/// </summary>
		protected override void OnUnload()
		{
			ESP.Upload.Progress.OnStatusChanged -= Upload_StatusChanged;
			ESP.Upload.Progress.OnProgressed -= Upload_Progressed;
			ESP.Upload.Progress.OnActionChanged -= Upload_ActionChanged;

			Prefs.OnShutdownAfterUploadChanged -= Prefs_ShutdownAfterUploadChanged;
		}

		/// <summary>
		/// Shutdown after upload preference has changed
		/// </summary>
		private void Prefs_ShutdownAfterUploadChanged()
		{
			ShutdownAfterUpload.Checked = Prefs.ShutdownAfterUpload;
		}

		// VM
		
		/// <summary>
		/// Localize
		/// </summary>
		public void Localize()
		{
			Upload.Text = Loc.Localize("Upload", "Upload");
			UploadButtonText.Text = Loc.Localize("Upload", "Upload");
			UploadProgressText.Text = Loc.Localize("Upload", "Upload");
			ShutdownAfterUpload.Text = Loc.Localize("ShutdownMacWhenDone", "Shut down my Mac when done");
		}

		/// <summary>
		/// Update upload button based on queue state
		/// </summary>
		private void SetUploadButtonState()
		{
			// Don't need to disable the Upload button, as Upload() just undisables all buttons and asks if you really want to do it

			// Always has to work, otherwise programmer error
			Upload.Enabled = true;

			// Let user cancel upload while it's running
			Upload.Enabled = true | ESP.Upload.Progress.IsRunning;
		}

		/// <summary>
		/// Running status of upload process changed
		/// </summary>
		/// <param name="running">True if running</param>
		private void Upload_StatusChanged(bool running)
		{
			// While an upload runs the same button cancels it, so its label switches to Cancel
			// Upload.
			UploadButtonText.Text = running ? Loc.Localize("CancelUpload", "Cancel Upload") : Loc.Localize("Upload", "Upload");
			UploadProgress.Visible = running;

			// Don't need to disable the Upload button, as Upload() just undisables all buttons and asks if you really want to do it

			Upload.Text = ESP.Upload.Progress.StatusMessage;

			if (!running)
			{
				// When the upload stops, the button's checked state is cleared so it no longer
				// shows as pressed.
				Upload.Checked = false;
				if (Prefs.ShutdownAfterUpload && Macros.UploadAssets.Succeeded)
					Env.Platform.ShutdownSystem();
			}
		}

		/// <summary>
		/// Progress of upload process changed
		/// </summary>
		/// <param name="value">Value 0-100</param>
		private void Upload_Progressed(int value)
		{
			// Reads the value from ESP.Upload.Progress, not from the argument, so both must stay
			// in step.
			UploadProgress.Value = ESP.Upload.Progress.Value;
		}

		/// <summary>
		/// Action description has changed
		/// </summary>
		/// <param name="action">Text</param>
		private void Upload_ActionChanged(string action)
		{
			Upload.Text = ESP.Upload.Progress.Action;
		}

		/// <summary>
		/// User has clicked the Upload button
		/// </summary>
		private void UploadButton_Clicked()
		{
			if (ESP.Upload.Progress.IsRunning)
			{
				// Only a flag is set; the upload stops when it next checks CancelRequested.
				ESP.Upload.CancelRequested = true;
			}
			else
			{
				ESP.Upload.Upload();
			}

			// Update the upload button (show that there's no queued up job anymore, so it should be disabled)

			SetUploadButtonState();
		}

		/// <summary>
		/// Shutdown the system when done has changed
		/// </summary>
		private void ShutdownAfterUpload_Changed()
		{
			Prefs.ShutdownAfterUpload = ShutdownAfterUpload.Checked;
			Prefs.Save();
		}

		public UploadControlVM()
		{
			Upload = new GenericButtonVM(UploadButton_Clicked);
			UploadButtonText = new GenericLabelVM();
			UploadButtonImg = new GenericImageVM();
			UploadProgress = new GenericProgressBarVM();
			UploadProgressText = new GenericLabelVM();
			ShutdownAfterUpload = new GenericCheckBoxVM(ShutdownAfterUpload_Changed);
		}
	}
}
