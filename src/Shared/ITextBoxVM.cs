namespace EldaTro.Shared
{
	/// <summary>
	/// A view model of an editable text field. Shared/IInterfaces.cs holds the same interface; that
	/// file stays out of the build until SliderHandlerVM, which its IUISizeHandler needs, comes in,
	/// and then this copy goes.
	/// </summary>
	public interface ITextBoxVM : IControlVM
	{
		string Text { get; set; }
		/// <summary>
		/// Write-only, so callers can replace the text without reading it back.
		/// </summary>
		string SilentText { set; }

		event VM.EventHandler Changed;
		event VM.EventHandler Entered;
	}
}
