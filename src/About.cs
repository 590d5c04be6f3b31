using AppKit;
using Foundation;

namespace EldaTro
{
	/// <summary>
	/// This class defines the About window on Mac.
	/// </summary>
	[Register("About")]
	public class About : NSWindow
	{
		#region Public methods

		/// <summary>
		/// Raised when the view is loaded.
		/// </summary>
		public override void AwakeFromNib()
		{
			// Call the parent's method
			base.AwakeFromNib();
		}

		#endregion
	}
}
