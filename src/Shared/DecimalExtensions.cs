using System.Globalization;

namespace EldaTro.Shared
{
	/// <summary>
	/// Display formatting of amounts and rates, in the current culture.
	/// </summary>
	public static class DecimalExtensions
	{
		/// <summary>
		/// A money amount with two decimals and digit grouping, as "1,234.50"; no currency is
		/// shown, callers add it where they know it.
		/// </summary>
		public static string ToStringMonetaryAmount(this decimal amount)
		{
			return amount.ToString("N2", CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// A value that is already a percentage, with up to two decimals and a " %" after it, as
		/// "20 %" for 20 or "12.5 %" for 12.5.
		/// </summary>
		public static string ToStringPercentageValue(this decimal value)
		{
			return value.ToString("0.##", CultureInfo.CurrentCulture) + " %";
		}
	}
}
