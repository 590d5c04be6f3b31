using System;

namespace EldaTro.Shared
{
	/// <summary>
	/// What the edit form asks of its panes.
	/// </summary>
	public static class AssetsFormExtensions
	{
		/// <summary>
		/// Shows the digest's assets in the keyword pane, as a change of its own.
		/// </summary>
		public static void ModelToView(this AssetsKeywordPaneVM pane, ThrottleReason reason, AssetDigest digest) => pane.ModelToView(reason, null, digest);
	}
}

namespace EldaTro.Shared
{
	/// <summary>
	/// A panel that only keeps its text, where the window has no control for it.
	/// </summary>
	public class TextPanelVM : IPanelVM
	{
		public string Text { get; set; }
	}
}
