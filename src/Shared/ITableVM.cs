namespace EldaTro.Shared
{
	/// <summary>
	/// A view model of a table that lists items of type T.
	/// </summary>
	public interface ITableVM<T> : IGridItems where T : class
	{
		int ItemCount { get; }
	}
}
