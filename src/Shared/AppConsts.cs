namespace EldaTro
{
	/// <summary>
	/// Names of the program's resources that the core refers to.
	/// </summary>
	public static class AppConsts
	{
		public const string ErrorIconResName = "errors";
	}
}
