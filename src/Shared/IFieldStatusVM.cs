namespace EldaTro.Shared
{
	/// <summary>
	/// A view model that shows a field's state (enabled, obliged, copy, error) next to the field.
	/// </summary>
	public interface IFieldStatusVM : IControlVM
	{
		bool HasError { get; }
		bool Obliged { set; }
		bool Copy { set; }
		bool RevealError { set; }
		string Error { set; }

		event VM.EventHandler Clicked;

		/// <summary>
		/// A short text shown with the status; statuses without text ignore it.
		/// </summary>
		string StatusStr { set { } }

		/// <summary>
		/// The status's text and the message it shows on an error; statuses without text ignore
		/// them.
		/// </summary>
		string Text { get => null; set { } }
		string Message { get => null; set { } }
	}
}
