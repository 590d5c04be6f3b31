namespace EldaTro.Shared {
    public enum ThrottleReason {
        SelectionChanged,
        DataChanged,
        ViewChanged,
        /// <summary>
        /// The model is shown anew in the view (activation, selection or mode change).
        /// </summary>
        ModelToView,
        /// <summary>
        /// The user chose another tab of the asset editor.
        /// </summary>
        TabContainerClicked,
        /// <summary>
        /// The mouse went over the stats and the hover frames are shown.
        /// </summary>
        HoverModelMouseOver,
    }

	/// <summary>
	/// Getter and setter pass values as object, so the setter must cast to the real property type.
	/// </summary>
	public delegate object PropertyGetter<T>(T instance);
	public delegate void PropertySetter<T>(T instance, object value);
}
