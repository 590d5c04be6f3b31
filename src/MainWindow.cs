using Foundation;
using AppKit;
using EldaTro.Shared;

namespace EldaTro
{
	[Register ("MainWindow")]
	public class MainWindow : NSWindow
	{
		public override void AwakeFromNib() {
		}

		/// <summary>
		/// Both the exit and end callbacks hide the drop zone, so it is cleared whether or not the
		/// drag lands.
		/// </summary>
		[Export("draggingExited:")]
		public void DraggingExited(NSDraggingInfo sender) {
			HideDropZone();
		}

		[Export("draggingEnded:")]
		public void DraggingEnded(NSDraggingInfo sender) {
			HideDropZone();
		}

		protected void ShowDropZone() {
		}

		protected void HideDropZone() {
		}
	}
}
