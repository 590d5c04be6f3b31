/*
 * A view model for a strip that shows only while a newer version is known, with a button that
 * requests the update download. OnLoad subscribes to the version change and the click, and
 * OnUnload removes both handlers, so the two calls must come in pairs.
 */
using System.Runtime.CompilerServices;
using System.Text.Json;

using EldaTro.Shared;

namespace EldaTro.Shared
{
	public class NewVersionStripVM : VM
	{
		public IButtonVM Button;
		public IPanelVM Panel;

		[MethodImpl (MethodImplOptions.NoInlining)] 
	protected override void OnLoad ()
		{
			DM.Default.LatestSoftVersionChanged += DM_LatestSoftVersionChanged;
			Button.Clicked += Button_Clicked;
			// Sets the strip's visibility now, instead of leaving it unset until the first change
			// event.
			DM_LatestSoftVersionChanged();
		}

		[MethodImpl (MethodImplOptions.NoInlining)] 
	protected override void OnUnload ()
		{
			DM.Default.LatestSoftVersionChanged -= DM_LatestSoftVersionChanged;
			Button.Clicked -= Button_Clicked;
		}

		[MethodImpl (MethodImplOptions.NoInlining)] 
	public void Localize () { }
		[MethodImpl (MethodImplOptions.NoInlining)] 
	protected void DM_LatestSoftVersionChanged ()
		{
			// The strip shows while a newer version than this one is known.
			Panel.Hidden = !DM.NewerVersionAvailable;
		}
		[MethodImpl (MethodImplOptions.NoInlining)] 
	protected void Button_Clicked ()
		{
			Macros.DownloadSoftUpdate.Request();
		}

		[MethodImpl (MethodImplOptions.NoInlining)] 
	public NewVersionStripVM () { }
	}
}
