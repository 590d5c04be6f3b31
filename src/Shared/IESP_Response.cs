namespace EldaTro.Shared
{
	/// <summary>
	/// Marks a reply read from the contributor service (ESP).
	/// </summary>
	public interface IESP_Response
	{
	}
}
