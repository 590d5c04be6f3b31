namespace EldaTro
{
	/// <summary>
	/// Small helpers the core imports with "using static".
	/// </summary>
	public static class MiscUtils
	{
	}
}
