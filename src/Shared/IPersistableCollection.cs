namespace EldaTro.Shared
{
	/// <summary>
	/// A persisted collection that items read back from a stream are added to.
	/// </summary>
	public interface IPersistableCollection<T>
	{
		void Add(T item);
	}
}
