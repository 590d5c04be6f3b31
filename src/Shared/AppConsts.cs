namespace EldaTro
{
	/// <summary>
	/// Names of the program's resources that the core refers to.
	/// </summary>
	public static class AppConsts
	{
		public const string ErrorIconResName = "errors";
		// Release list icons: model or property release, selected or not, enhanced or not.
		public const string ModelIconResName = "model";
		public const string PropertyIconResName = "property";
		public const string SelectedIconGreenResName = "selected_green";
		public const string SelectedIconDimmedResName = "selected_dimmed";
		public const string EnhancedIconOnResName = "enhanced_on";
		public const string EnhancedIconOffResName = "enhanced_off";
		/// <summary>
		/// Release thumbnails lie in "Releases" under the data folder, one "{id}_t.jpg" each, the
		/// same layout the legacy data files use.
		/// </summary>
		public const string ReleaseDataFolderSuffix = "/Releases";
		public const string LargeThumbFileSuffix = "_t.jpg";
		// Grid cell images for a true or false flag.
		public const string GridCheckedIconResName = "grid_checked";
		public const string GridUncheckedIconResName = "grid_unchecked";
	}
}
