using AppKit;
using Foundation;

namespace EldaTro
{
	/// <summary>
	/// This class defines the Paste form.
	/// </summary>
	[Register("PasteForm")]
	public class PasteForm : NSWindow
	{
		#region Public methods

		/// <summary>
		/// Is called when the controller is ready to be shown.
		/// </summary>
		public override void AwakeFromNib()
		{
			// Call the parent
			base.AwakeFromNib();
		}

		#endregion
	}
}
