namespace EldaTro.Shared
{
	/// <summary>
	/// A view model that shows a text.
	/// </summary>
	public interface ILabelVM
	{
		string Text { set; }
		bool Visible { set; }

		/// <summary>
		/// Same as Visible.
		/// </summary>
		bool IsVisible { set => Visible = value; }

		/// <summary>
		/// The text the label shows; labels that do not keep it give "".
		/// </summary>
		string ShownText => "";

		/// <summary>
		/// The control that holds the label; the label itself when it is a control.
		/// </summary>
		IControlVM Parent => this as IControlVM ?? new LabelControl(this);

		/// <summary>
		/// Sets a display attribute; labels without attributes ignore it.
		/// </summary>
		void Attr(string name, string value) { }
	}

	/// <summary>
	/// A label seen as a control: Visible shows or hides it, Enabled is ignored.
	/// </summary>
	public class LabelControl : IControlVM
	{
		readonly ILabelVM Label;
		public LabelControl(ILabelVM label) { Label = label; }
		public bool Visible { set => Label.Visible = value; }
		public bool Enabled { set { } }
	}
}
