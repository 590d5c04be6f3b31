namespace EldaTro.Shared
{
	/// <summary>
	/// Marks a reply read from the contributor web-UI service (ESPUI).
	/// </summary>
	public interface IESPUI_Response
	{
	}
}
