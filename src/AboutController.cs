using AppKit;
using EldaTro.Shared;
using Foundation;

namespace EldaTro
{
	/// <summary>
	/// This class defines the About controller.
	/// </summary>
	[Register("AboutController")]
	public class AboutController : NSWindowController
	{
		#region Outlets

		/// <summary>
		/// These outlets are connected from the window's interface file by name; a renamed property
		/// without the matching change there stays null at run time.
		/// </summary>
		[Outlet]
		NSButton close { get; set; }

		[Outlet]
		NSTextField companyName { get; set; }

		[Outlet]
		NSTextField copyright { get; set; }

		[Outlet]
		NSTextView dmLegal { get; set; }

		[Outlet]
		NSButton goToDMSite { get; set; }

		[Outlet]
		NSButton goToPrivacy { get; set; }

		[Outlet]
		NSTextView iStockLegal { get; set; }

		[Outlet]
		NSTextField version { get; set; }

		#endregion
		#region Public methods

		/// <summary>
		/// The window's view model, once the window is loaded.
		/// </summary>
		public AboutVM VM { get; private set; }

		/// <summary>
		/// Shows the window.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		public override void ShowWindow(NSObject sender)
		{
			// Call the parent
			base.ShowWindow(sender);

		}

		/// <summary>
		/// Raised when the window is loaded.
		/// </summary>
		public override void WindowDidLoad()
		{
			// Call the parent
			base.WindowDidLoad();

			VM = new AboutVM {
				panel = new WindowVM(Window),
				version = new LabelVM(version),
				companyName = new LabelVM(companyName),
				copyright = new LabelVM(copyright),
				_iStockLegal = new TextViewLabelVM(iStockLegal),
				iStockLegal = new TextViewLabelVM(iStockLegal),
				_dmLegal = new TextViewLabelVM(dmLegal),
				dmLegal = new TextViewLabelVM(dmLegal),
				goToDMSite = new ButtonVM(goToDMSite),
				goToPrivacy = new ButtonVM(goToPrivacy),
				close = new ButtonVM(close),
			};
			VM.Load();
			VM.Localize();
			VM.ModelToView();
			AppDelegate.CompanyStatusChanged += VM.ModelToView;
			VM.Done += (s, e) => {
				AppDelegate.CompanyStatusChanged -= VM.ModelToView;
				VM.Unload();
				CloseWindow();
			};
		}

		#endregion
		#region Hidden methods

		/// <summary>
		/// Releases the unmanaged resources used.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			// Dispose of objects
			close?.Dispose();
			// Setting each field to null after Dispose keeps this method safe to repeat, because
			// the null-conditional calls skip outlets that were already released.
			close = null;
			dmLegal?.Dispose();
			dmLegal = null;
			goToDMSite?.Dispose();
			goToDMSite = null;
			iStockLegal?.Dispose();
			iStockLegal = null;
			version?.Dispose();
			version = null;
			copyright?.Dispose();
			copyright = null;
			companyName?.Dispose();
			companyName = null;
		}

		/// <summary>
		/// Occurs when the user clicks Close button.
		/// </summary>
		private void CloseWindow()
		{
			// This closes the controller's window, so it must not run after the window has been
			// released.
			Window.Close();
		}

		#endregion
	}
}
