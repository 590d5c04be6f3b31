namespace EldaTro.Shared
{
	/// <summary>
	/// A view model of a control that offers a list of items to choose from.
	/// </summary>
	public interface IChoiceVM
	{
		int SelectedIndex { get; set; }
		void AddItem(string txt);
		void Clear();
	}
}
