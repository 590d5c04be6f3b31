using System;

namespace EldaTro.Shared
{
	public partial class FastSort<T>
	{
		/// <summary>
		/// Sorts by a numeric key that already holds the direction and any bands (highlighted or
		/// selected items first); smaller keys come first.
		/// </summary>
		public FastSort(Func<T, long> key) : this(1)
		{
			sortColumnDelegate = (x, y) => key(x).CompareTo(key(y));
		}

		/// <summary>
		/// A number that orders texts by their first three characters, ignoring case; null and ""
		/// come first.
		/// </summary>
		protected static long TextSort(string text)
		{
			long key = 0;
			for (int i = 0; i < 3; i++)
				key = (key << 16) + (text != null && i < text.Length ? char.ToUpperInvariant(text[i]) : 0);
			return key;
		}
	}

	/// <summary>
	/// Values as sort keys.
	/// </summary>
	public static class SortKeyExtensions
	{
		/// <summary>
		/// A guid's first eight bytes as a number: a fixed, arbitrary order.
		/// </summary>
		public static long AsNumber(this Guid id) => BitConverter.ToInt64(id.ToByteArray(), 0);

		public static long AsNumber(this long value) => value;
	}

	/// <summary>
	/// Date helpers of the sorts.
	/// </summary>
	public static class Misc
	{
		/// <summary>
		/// A date as the number yyyyMMdd; no date is 0.
		/// </summary>
		public static int DateTimeToInt32(DateTime? date) => date == null ? 0 : date.Value.Year * 10000 + date.Value.Month * 100 + date.Value.Day;
	}
}
