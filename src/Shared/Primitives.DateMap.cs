/*
 * DateMap holds one static integer list, Map, which all instances share; neither constructor
 * assigns it.
 */
namespace EldaTro.Shared
{
	using System.Collections.Generic;
	using System.Runtime.CompilerServices;
	using UtilityPack;

	public class DateMap
	{
		public static List<int> Map;


		[MethodImpl(MethodImplOptions.NoInlining)]
		public DateMap()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static DateMap()
		{
		}
	}
}
