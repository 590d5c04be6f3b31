/*
 * Sorts Activity items through FastSort, given a direction and a property name.
 */
namespace EldaTro.Shared
{
	using System.Runtime.CompilerServices;

	public class ActivitySort : FastSort<Activity>
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ActivitySort(int dir, string sortProperty)
		{
		}
	}
}
