/*
 * An empty class: it has no members and holds no state.
 */
namespace EldaTro.Shared
	{
	public class BriefPreview
		{
		}
	}
