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

		/// <summary>
		/// Files dragged over the window can be dropped: the drop zone shows.
		/// </summary>
		[Export("draggingEntered:")]
		public NSDragOperation DraggingEntered(NSDraggingInfo sender) {
			if (DroppedPaths(sender).Count == 0)
				return NSDragOperation.None;
			ShowDropZone();
			return NSDragOperation.Copy;
		}

		/// <summary>
		/// Dropped files go to the job of the section shown: statements to import, releases to add,
		/// else assets to add to the active batch.
		/// </summary>
		[Export("performDragOperation:")]
		public bool PerformDragOperation(NSDraggingInfo sender) {
			HideDropZone();
			var paths = DroppedPaths(sender);
			if (paths.Count == 0)
				return false;
			new FileDropController { Section = MacPlatform.Default.MainWindowController?.CurrentSection ?? UISection.None }.Drop(paths.ToArray());
			return true;
		}

		/// <summary>
		/// The file names a drag carries.
		/// </summary>
		static System.Collections.Generic.List<string> DroppedPaths(NSDraggingInfo sender) {
			var paths = new System.Collections.Generic.List<string>();
			if (sender?.DraggingPasteboard.GetPropertyListForType(NSPasteboard.NSFilenamesType) is NSArray names)
				for (nuint i = 0; i < names.Count; i++)
					paths.Add(names.GetItem<NSString>(i).ToString());
			return paths;
		}

		/// <summary>
		/// Whether the drop zone shows over the window.
		/// </summary>
		public bool DropZoneShown { get; private set; }

		protected void ShowDropZone() {
			DropZoneShown = true;
		}

		protected void HideDropZone() {
			DropZoneShown = false;
		}
	}
}
