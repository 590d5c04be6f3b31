using AppKit;
using Foundation;

namespace EldaTro
{
	/// <summary>
	/// This class defines the Release form on Mac.
	/// </summary>
	[Register("ReleaseForm")]
	public class ReleaseForm : NSWindow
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
