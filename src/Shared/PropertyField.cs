namespace EldaTro.Shared
{
	/// <summary>
	/// Reads and writes one field of a T, looked up by its FieldDef.
	/// </summary>
	public class PropertyField<T>
	{
		public PropertyGetter<T> Get;
		public PropertySetter<T> Set;
	}
}
