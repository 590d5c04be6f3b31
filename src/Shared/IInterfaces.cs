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
	}

	public interface IUISizeHandler {
		SliderHandlerVM	SliderHandler	{ get; }
	}

	public interface IWebBrowserVM : IControlVM {
		void NavigateToString(string html);
		void InvokeScript(string fn, string param);
	}
}
