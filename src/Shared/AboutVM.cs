/*
 * Runs the About panel. On load it wires the three buttons, splits the bundle's short version
 * string into three fixed-position parts for the version label, hands CompanyBound to the active
 * session and runs the status handler once, then expands and shows the panel; OnUnload undoes each
 * subscription. Localize sets the fixed captions, and ModelToView fills the account-dependent
 * labels with either signed-in or signed-out text. Clicking close only raises Done, so the owner
 * decides how the panel goes away.
 */
using System;
using System.Runtime.CompilerServices;
using AppKit;
using Foundation;
using static EldaTro.AppDelegate;

namespace EldaTro.Shared
{
    public class AboutVM : VM
    {
        public IPanelVM panel;
        public ILabelVM version;

        public ILabelVM companyName;
        public ILabelVM copyright;

        public ILabelVM _iStockLegal;
        public ILabelVM iStockLegal;

        public ILabelVM _dmLegal;
        public ILabelVM dmLegal;

        public IButtonVM goToDMSite;
        public IButtonVM goToPrivacy;
        public IButtonVM close;

        public event System.EventHandler Done;

        [MethodImpl(MethodImplOptions.NoInlining)] protected override void OnLoad()
        {
            goToDMSite.Clicked += GoToDMSite_Clicked;
            goToPrivacy.Clicked += GoToPrivacy_Clicked;
            close.Clicked += Close_Clicked;

            // A missing key gives an empty string rather than null, so part() below returns empty
            // pieces instead of throwing.
            string versionNum = NSBundle.MainBundle.ObjectForInfoDictionary("CFBundleShortVersionString")?.ToString() ?? string.Empty;
            // part returns up to length characters from start, clipped to the string's end, or
            // empty when start is at or past the end. Using Math.Min with length - start avoids
            // the overflow that start + int.MaxValue would cause. Example: "1.2.3" (length 5)
            // gives part(0,5) = "1.2.3", while part(6,3) and part(9, max) are both empty.
            string part(int start, int length) => versionNum.Length > start ? versionNum.Substring(start, Math.Min(length, versionNum.Length - start)) : string.Empty;
            // The split uses character positions, not separators: 0–4, 6–8 and 9 onward, with
            // index 5 skipped.
            version.Text = Loc.GetString("version[releaseBase, releasePrerelease, releaseBuildMetadata]", part(0, 5), part(6, 3), part(9, int.MaxValue));

            Session.Active.OnLoad(CompanyBound);
            // Running the handler once here fills the labels for the current state without waiting
            // for a change.
            CompanyBound_StatusChanged();

            panel.Expand();
            panel.Appear();
        }

        [MethodImpl(MethodImplOptions.NoInlining)] protected override void OnUnload()
        {
            goToDMSite.Clicked -= GoToDMSite_Clicked;
            goToPrivacy.Clicked -= GoToPrivacy_Clicked;
            close.Clicked -= Close_Clicked;

            Session.Active.OnUnload(CompanyBound);
        }

       [MethodImpl(MethodImplOptions.NoInlining)] public void Localize()
        {
            panel.Caption = Loc.GetString("About");
            _iStockLegal.Text = Loc.GetString("Portfolio data provided by [standardLink]");
            _dmLegal.Text = Loc.GetString("Thumbnail data provided by [h:2]");
            goToDMSite.Text = Loc.GetString("Visit EldaTro");
            goToPrivacy.Text = Loc.GetString("Privacy Policy");
        }

        [MethodImpl(MethodImplOptions.NoInlining)] public void ModelToView()
        {
            // Both branches set all four labels, so no text from the other state survives a
            // sign-in or sign-out. The second legal label follows only whether its ID is empty,
            // the same way in both branches.
            if (Account.LoggedIn)
            {
                companyName.Text = Company.Name;
                // The year is read from the local clock each time this runs.
                copyright.Text = Loc.GetString("*Copyright © [year] EldaTroâ€™s (DM) Customer Upload â€“ Provided by DM Customer[rn]frst: 01 Jan 2023[companyCopyrightAndContentID]",
                    DateTime.Now.Year, Company.CopyrightHolder, "FSID");

                iStockLegal.Text = IStockID.Length > 0 ? Loc.GetString("Username: [name]", IStockID) : Loc.GetString("logged out");
                dmLegal.Text = Account.Username;
            }
            else
            {
                companyName.Text = string.Empty;
                copyright.Text = Loc.GetString("not in a contributing team at the moment");

                iStockLegal.Text = IStockID.Length > 0 ? Loc.GetString("Username: [name]", IStockID) : Loc.GetString("logged out");
                dmLegal.Text = Loc.GetString("logged out");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)] void GoToDMSite_Clicked()
        {
            string url = UploadSite;
            // url?.Length > 0 is false for both null and empty, so no NSUrl is built without a
            // site.
            if (url?.Length > 0)
                NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl(UploadSite));
        }

        [MethodImpl(MethodImplOptions.NoInlining)] void GoToPrivacy_Clicked()
        {
            NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl("https://vendor.example/privacy-policy.pdf"));
        }

        [MethodImpl(MethodImplOptions.NoInlining)] void Close_Clicked()
        {
            // The delegate is copied before the null check, so an unsubscribe between the check
            // and the call cannot leave null to invoke.
            var handler = Done;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
