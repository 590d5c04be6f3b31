namespace EldaTro.Shared {
    public enum ThrottleReason {
        SelectionChanged,
        DataChanged,
        ViewChanged,
    }

	/// <summary>
	/// Getter and setter pass values as object, so the setter must cast to the real property type.
	/// </summary>
	public delegate object PropertyGetter<T>(T instance);
	public delegate void PropertySetter<T>(T instance, object value);
}
