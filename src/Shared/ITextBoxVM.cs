namespace EldaTro.Shared
{
	/// <summary>
	/// A view model of an editable text field.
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
