/*
 * Shows a progress strip while assets are being imported. Session status changes and
 * ReadyForHighBandwidthStateChanged both lead to StatusChanged, while Loc's ActionChanged and
 * ProgressChanged events set the label and the bar. An empty action hides the panel. OnLoad resets
 * the bar to 0 and then evaluates the import state once.
 */
using System;
using System.Runtime.CompilerServices;
using AppKit;
using static EldaTro.AppDelegate;
using static EldaTro.Constants;
using BatchTypeEnum = EldaTroSDK.BatchTypeEnum;
namespace EldaTro.Shared
{
    public class ImportStatusStripVM : VM
    {
        public IPanelVM panel;
        public IProgressBarVM progressBar;
        public ILabelVM action;

        /// <summary>
        /// The action text last shown.
        /// </summary>
        string actionText = string.Empty;

        /// <summary>
        /// Tells the strip about session changes.
        /// </summary>
        VM.EventHandler CompanyBound => CompanyBound_StatusChanged;

        /// <summary>
        /// Shows the strip while an import runs.
        /// </summary>
        void CompanyBound_StatusChanged()
        {
            // A missing AddAssets macro counts as not busy, which hides the strip.
            StatusChanged(Macros.AddAssets?.IsBusy ?? false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)] void StatusChanged(bool running)
        {
            // While running, the strip appears only once an action text exists. When stopped, it
            // hides and clears the action, and ActionChanged then also sets Hidden.
            if (running && actionText?.Length > 0)
                panel.Appear(); 
            else if (!running)
            {
                panel.Disappear();
                ActionChanged(string.Empty);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)] void ActionChanged(string newAction)
        {
            // The field, label and visibility change together on the UI thread, and a null action
            // counts as empty.
            UIThread.Invoke(() => {
                actionText = newAction ?? string.Empty;
                action.Text = newAction ?? string.Empty;
                panel.Hidden = string.IsNullOrEmpty(newAction); });
        }

        [MethodImpl(MethodImplOptions.NoInlining)] void Progressed(int progress)
        {
            progressBar.Progress = progress;
        }

        [MethodImpl(MethodImplOptions.NoInlining)] protected override void OnLoad()
        {
            Session.Active.OnLoad(CompanyBound);
            Admin.ReadyForHighBandwidthStateChanged += StatusChanged;
            Loc.ActionChanged += ActionChanged;
            Loc.ProgressChanged += Progressed;
            Progressed(0);
            CompanyBound_StatusChanged();
        }

        [MethodImpl(MethodImplOptions.NoInlining)] protected override void OnUnload()
        {
            Session.Active.OnUnload(CompanyBound);
            Admin.ReadyForHighBandwidthStateChanged -= StatusChanged;
            Loc.ActionChanged -= ActionChanged;
            Loc.ProgressChanged -= Progressed;
        }
    }
}
