using static EldaTro.Shared.VM;

namespace EldaTro.Shared {
	public interface ITextBoxVM : IControlVM {
		string	Text			{ get; set; }
		/// <summary>
		/// Write-only, so callers can replace the text without reading it back.
		/// </summary>
		string	SilentText		{ set; }

		event EventHandler Changed;
		event EventHandler Entered;

		/// <summary>
		/// Same as Text.
		/// </summary>
		string Value => Text;

		/// <summary>
		/// Same as Changed.
		/// </summary>
		event EventHandler TextChanged { add => Changed += value; remove => Changed -= value; }

		/// <summary>
		/// The hint shown while the box is empty; boxes without one ignore it.
		/// </summary>
		string Placeholder { set { } }

		/// <summary>
		/// Suggested texts; boxes without a list ignore them.
		/// </summary>
		System.Collections.Generic.List<string> Items { get => null; set { } }

		int SelectedIndex { get => -1; set { } }

		/// <summary>
		/// Selects the whole text, so the next entry replaces it; boxes without a selection ignore it.
		/// </summary>
		void SelectAll() { }

		/// <summary>
		/// Checks the text with isValid now and on each change, and shows the result on status.
		/// </summary>
		void AddField(IFieldStatusVM status, System.Func<string, bool> isValid)
		{
			void Check()
			{
				if (status != null)
					status.RevealError = !isValid(Text ?? "");
			}
			Changed += Check;
			Check();
		}

		/// <summary>
		/// The box as a field of a form; the name is the field's name in the form.
		/// </summary>
		T Field<T>(string name) where T : class => this as T ?? new TextBoxField(this) as T;
	}

	public interface IUISizeHandler {
		SliderHandlerVM	SliderHandler	{ get; }
	}

	public interface IWebBrowserVM : IControlVM {
		void NavigateToString(string html);
		void InvokeScript(string fn, string param);
	}
}
