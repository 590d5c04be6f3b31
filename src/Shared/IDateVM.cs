namespace EldaTro.Shared
{
	/// <summary>
	/// A view model that edits a date.
	/// </summary>
	public interface IDateVM
	{
		/// <summary>
		/// The date entered, or null.
		/// </summary>
		System.DateTime? BirthDate { get => null; set { } }

		/// <summary>
		/// Whether the date entered is a valid one.
		/// </summary>
		bool ValidDate => BirthDate != null;
	}
}
