namespace EldaTro.Shared
{
	using System.Runtime.CompilerServices;

	public class DigestBool
	{
		public int TrueCount;
		public int FalseCount;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Add(bool value)
		{
			if (value)
				TrueCount++;
			else
				FalseCount++;
		}

		/// <summary>
		/// True only when both true and false values were added.
		/// </summary>
		public bool Indeterminate
			=> TrueCount > 0 && FalseCount > 0;

		/// <summary>
		/// Null both when values are mixed and when nothing was added; use Indeterminate to tell
		/// the two apart.
		/// </summary>
		/// <summary>
		/// Same as Indeterminate.
		/// </summary>
		public bool Multiple => Indeterminate;

		public bool? State
			=> TrueCount > 0 && FalseCount > 0
				? (bool?)null
				: TrueCount > 0
					? true
					: FalseCount > 0
						? (bool?)false
						: null;
	}
}
