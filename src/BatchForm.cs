using AppKit;
using CoreGraphics;
using EldaTro.Shared;
using Foundation;

using NSColor = AppKit.NSColor;

namespace EldaTro
{
	/// <summary>
	/// This class defines the Batch form on Mac.
	/// </summary>
	[Register("BatchForm")]
	public class BatchForm : NSWindow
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

		/// <summary>
		/// Labels a choice's item with the creative type's name (the batch form's wording).
		/// </summary>
		public static void LocalizeEng(IMultiChoiceVM choice, int idx) => choice.LocalizeChoice(idx, BriefType.Creative.Str);
	}
}
