namespace EldaTro.Shared
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Runtime.CompilerServices;

	/// <summary>
	/// Counts how often each value occurs, with the most frequent first.
	/// </summary>
	public partial class DigestMulti<T>
	{
		private Dictionary<T, int> Dict;
		public List<KeyValuePair<T, int>> _Values;

		public bool Single
			=> Dict != null && Dict.Count == 1;

		public bool Multiple
			=> Dict != null && Dict.Count > 1;

		/// <summary>
		/// If set, _Values wins; otherwise sorts by count on each call, e.g. {a:1,b:3} gives b then
		/// a.
		/// </summary>
		public List<KeyValuePair<T, int>> Values
			=> _Values ?? Dict?.OrderByDescending(x => x.Value).ToList();

		/// <summary>
		/// The most frequent value, or default when nothing was added.
		/// </summary>
		public T Value
			=> Values?.Count > 0 ? Values[0].Key : default;

		/// <summary>
		/// The cast throws unless T is Country.
		/// </summary>
		public Country CountryValue
			=> (Country)((object)Value);

		public DateTime? DateValue
			=> (DateTime?)((object)Value);

		/// <summary>
		/// How many different values were added.
		/// </summary>
		public int Count => Dict?.Count ?? 0;

		/// <summary>
		/// The values with their counts, most frequent first; empty when nothing was added.
		/// </summary>
		public List<KeyValuePair<T, int>> ValuesAndCounts => Values ?? new List<KeyValuePair<T, int>>();

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DigestMulti()
		{
		}

		/// <summary>
		/// Value must be != null
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Add(T value)
		{
			Dict ??= new Dictionary<T, int>();
			Dict[value] = Dict.TryGetValue(value, out int count) ? count + 1 : 1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddZero(T value)
		{
			Dict ??= new Dictionary<T, int>();
			if (!Dict.ContainsKey(value))
				Dict[value] = 0;
		}
	}
}
