/*
 * Runs the sync control. Checkbox changes are written to Registration and Admin, and the Sync
 * button's caption, image and enabled state are recomputed from the pending asset count, the
 * thumbnail backlog and the sync and thumbnail connectivity. High-bandwidth state changes,
 * checkbox changes and activation all trigger that recomputation, and the progress and action
 * handlers write their text on the UI thread. OnActivate and OnDeactivate manage the thumbnail
 * action subscription apart from OnLoad and OnUnload.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using static EldaTro.AppDelegate;
using static EldaTro.Constants;

namespace EldaTro.Shared
{
    public class SyncControlVM : VM
    {
        public ILabelVM SyncStatus;
        public IButtonVM Sync;
        public IProgressBarVM SyncProgress;
        public ILabelVM SyncButtonText;
        public IImageVM SyncButtonImg;
        public ILabelVM SyncProgressText;
        public ICheckBoxVM SyncToESP;
        public ICheckBoxVM SyncPortfolio;
        public ICheckBoxVM SyncBriefs;
        public ICheckBoxVM SyncBoards;
        public ICheckBoxVM AutoSync;
        public SyncPreviewVM SyncPreview;

        [MethodImpl(MethodImplOptions.NoInlining)] void Sync_ActionChanged(string action)
        {
            // An empty action clears the text. When Loc reports a current and maximum count, both
            // are added after the action in the thousands display format; otherwise the action
            // shows alone.
            UIThread.Invoke(() =>
            {
                if (string.IsNullOrEmpty(action))
                    SyncProgressText.Text = string.Empty;
                else if (Loc.TryGetCurrentProgressOutOf(out int cur, out int max))
                    SyncProgressText.Text = Loc.GetString("[action] [current] of [max]", action, cur.ToString(Constants.ThousandDisplayFormat), max.ToString(Constants.ThousandDisplayFormat));
                else
                    SyncProgressText.Text = action;
            });
        }

        /// <summary>
        /// Uses the same formatting as Sync_ActionChanged, but for thumbnail actions.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] void Thumbs_ActionChanged(string action)
        {
            UIThread.Invoke(() =>
            {
                if (string.IsNullOrEmpty(action))
                    SyncProgressText.Text = string.Empty;
                else if (Loc.TryGetCurrentProgressOutOf(out int cur, out int max))
                    SyncProgressText.Text = Loc.GetString("[action] [current] of [max]", action, cur.ToString(Constants.ThousandDisplayFormat), max.ToString(Constants.ThousandDisplayFormat));
                else
                    SyncProgressText.Text = action;
            });
        }


        [MethodImpl(MethodImplOptions.NoInlining)] public void OnDeactivate()
        { Thumbnails.ActionChanged -= Thumbs_ActionChanged; }

        [MethodImpl(MethodImplOptions.NoInlining)] protected override void OnLoad()
        {
            Admin.ReadyForHighBandwidthStateChanged += Sync_StatusChanged;
            Sync.Clicked += Sync_Clicked;
            SyncToESP.CheckChanged += Checkbox_Changed;
            SyncPortfolio.CheckChanged += Checkbox_Changed;
            SyncBriefs.CheckChanged += Checkbox_Changed;
            SyncBoards.CheckChanged += Checkbox_Changed;
            AutoSync.CheckChanged += Checkbox_Changed;

            // Runs the status handler once at load, so the control reflects the present state.
            CompanyBound_StatusChanged();
        }

        [MethodImpl(MethodImplOptions.NoInlining)] protected override void OnUnload()
        {
            Admin.ReadyForHighBandwidthStateChanged -= Sync_StatusChanged;
            Sync.Clicked -= Sync_Clicked;
            SyncToESP.CheckChanged -= Checkbox_Changed;
            SyncPortfolio.CheckChanged -= Checkbox_Changed;
            SyncBriefs.CheckChanged -= Checkbox_Changed;
            SyncBoards.CheckChanged -= Checkbox_Changed;
            AutoSync.CheckChanged -= Checkbox_Changed;
        }

        [MethodImpl(MethodImplOptions.NoInlining)] public void Localize()
        {
            // The depot caption depends on the pending count, so it is recomputed each time
            // Localize runs.
            UpdateSyncToESPText();

            void localizeOptions()
            {
                SyncPortfolio.Caption = "iStock";
                SyncBriefs.Caption = Loc.GetString("Premium Access[canaryType]");
                SyncBoards.Caption = Loc.GetString("Promotional");
                AutoSync.Caption = Loc.GetString("Auto-Sync[defaultSyncOption]");
            }
            void localizePreview()
            {
                // Until SyncPreview is set, localizePreview calls itself again through
                // UIThread.Invoke.
                if (SyncPreview != null)
                    SyncPreview.Retval.Caption  = Loc.GetString("Preview");
                else UIThread.Invoke(localizePreview);
            }

            UIThread.Invoke(localizeOptions);
            UIThread.Invoke(localizePreview);
        }

        [MethodImpl(MethodImplOptions.NoInlining)] protected void UpdateSyncToESPText()
        {
            int count = AddedAssets.Count;
            // Example: 3 pending assets give the depot caption with 3, and 0 gives the fallback
            // caption.
            SyncToESP.Caption = count > 0 ? Loc.GetString("Team's Depot[integer]", count) : Loc.GetString("iStock Manager");
        }

        [MethodImpl(MethodImplOptions.NoInlining)] public void OnActivate() { Thumbnails.ActionChanged += Thumbs_ActionChanged; SetSyncButtonState(); }

        [MethodImpl(MethodImplOptions.NoInlining)] void Sync_StatusChanged(bool running)
        {
            // The button state is recomputed off the calling thread; SetSyncButtonState then moves
            // its work onto the UI thread itself.
            Task.Run(SetSyncButtonState);
            // When a run stops, the status text, progress text and bar are reset.
            if (!running)
                UIThread.Invoke(() =>
                {
                    SyncStatus.Text = string.Empty;
                    SyncProgressText.Text = string.Empty;
                    Thread.Sleep(1);
                    SyncProgress.Progress = 0;
                });
        }

        [MethodImpl(MethodImplOptions.NoInlining)] void Checkbox_Changed()
        {
            // Each setting is written only when it differs from its checkbox.
            if (Registration.SynchronizePortfolio != SyncPortfolio.Checked)
                Registration.SynchronizePortfolio = SyncPortfolio.Checked;
            if (Registration.SynchronizeToBriefs != SyncBriefs.Checked)
                Registration.SynchronizeToBriefs = SyncBriefs.Checked;
            if (Registration.SynchronizeBoards != SyncBoards.Checked)
                Registration.SynchronizeBoards = SyncBoards.Checked;

            if (Admin.AutoSync != AutoSync.Checked)
                Admin.AutoSync = AutoSync.Checked;

            Task.Run(SetSyncButtonState);
        }

        [MethodImpl(MethodImplOptions.NoInlining)] void SetSyncButtonState()
        {
            UIThread.Invoke(() =>
            {
                int count = AddedAssets.Count;
                int thumbsOutdated = LowThumbIDs.Count + LowThumbErrors.Count + OutdatedThumbIDs.Count;
                var thumbStatus = Thumbnails.DownloadStatus;
                var syncStatus = ReadyForSync;
                bool allStatus = true;
                SyncButtonText.Text = Loc.GetString("Sync Now");
                SyncButtonImg.Image = Images.SyncNow;

                // Starts from the Sync Now caption and image. An error in either connectivity
                // takes precedence over offline, and either case clears allStatus, which keeps the
                // button disabled.
                if (syncStatus == Connectivity.Error || thumbStatus == Connectivity.Error)
                {
                    allStatus = false;
                    SyncButtonText.Text = Loc.GetString("No Access");
                    SyncButtonImg.Image = Images.Notification;
                }
                else if (syncStatus == Connectivity.Offline || thumbStatus == Connectivity.Offline)
                {
                    allStatus = false;
                    SyncButtonText.Text = Loc.GetString("Offline");
                    SyncButtonImg.Image = Images.Notification;
                    // With auto-sync on and no auto-sync running, going offline sets
                    // ReadyForHighBandwidth to true. Sync_StatusChanged is unsubscribed around
                    // that write, so this control does not react to its own change.
                    if (AutoSync.Checked && !InAutoSync)
                    {
                        Admin.ReadyForHighBandwidthStateChanged -= Sync_StatusChanged;
                        Admin.ReadyForHighBandwidth = true;
                        Admin.ReadyForHighBandwidthStateChanged += Sync_StatusChanged;
                    }
                }
                else if (count <= 0 && !LocalOnly)
                    SyncButtonText.Text = thumbsOutdated == 0 ? Loc.GetString("Up-to-Date") : Loc.GetString("Update Thumbnails[integer]", thumbsOutdated);
                else if (!LocalOnly)
                    SyncButtonText.Text = Loc.GetString("Sync Now[signedInteger]", count);

                // The button needs one of the two readiness flags and no error or offline status.
                Sync.Enabled = (Admin.ReadyForHighBandwidth || Admin.ReadyForSync) && allStatus; 
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)] private void Sync_Progressed(int value)
        {
            UIThread.Invoke(() =>
            {
                SyncProgress.Progress = value;

                // A negative value means ready. A value outside Minimum to Maximum shows plain
                // Syncing, and a value inside that range shows its percentage of the range.
                if (value < 0)
                    SyncStatus.Text = Loc.GetString("Ready");
                else if (value < SyncProgress.Minimum || value > SyncProgress.Maximum)
                    SyncStatus.Text = Loc.GetString("Syncing...");
                else
                    SyncStatus.Text = Loc.GetString("Syncing ([percent]%)",
                        Loc.FormatPercentageInt(value, SyncProgress.Minimum, SyncProgress.Maximum));
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)] void Sync_Clicked()
        { SyncNow(OperationReason.UserGenerated); }
    }
}
