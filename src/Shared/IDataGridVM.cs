namespace EldaTro.Shared
{
	/// <summary>
	/// The grid that shows a list of T, as grid commands see it.
	/// </summary>
	public interface IDataGridVM<T> where T : class
	{
	}
}
