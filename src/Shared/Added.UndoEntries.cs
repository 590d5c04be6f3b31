using System;
using System.Collections.Generic;

namespace EldaTro.Shared
{
	public partial class UndoAssetDescription
	{
		/// <summary>
		/// Sets (clearFirst) or prefixes the description of the assets.
		/// </summary>
		public UndoAssetDescription(IEnumerable<Asset> records, string value, bool clearFirst = true) : base(records, value)
		{
			ClearFirst = clearFirst;
		}
	}

	public partial class UndoAssetPosterTimecode
	{
		/// <summary>
		/// Sets the poster frame of the video assets.
		/// </summary>
		public UndoAssetPosterTimecode(IEnumerable<Asset> records, TimeSpan? value) : base(records, value) { }
	}

	public partial class UndoAssetShootCountry
	{
		/// <summary>
		/// Sets the shoot country of the assets.
		/// </summary>
		public UndoAssetShootCountry(IEnumerable<Asset> records, Country value) : base(records, value) { }
	}
}
