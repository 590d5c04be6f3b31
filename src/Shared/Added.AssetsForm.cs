using System;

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
