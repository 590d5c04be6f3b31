using System;
using System.Collections.Generic;
using System.Linq;

namespace EldaTro.Shared
{
	/// <summary>
	/// Text helpers of the metadata editing.
	/// </summary>
	public static partial class StringUtils
	{
		/// <summary>
		/// The non-empty parts joined by the separator, e.g. ("a", ", ", "") gives "a".
		/// </summary>
		public static string JoinIfNonEmpty(string first, string separator, string second)
		{
			return string.Join(separator, new[] { first, second }.Where(s => !string.IsNullOrEmpty(s)));
		}
	}

	/// <summary>
	/// The editable asset fields by their FieldDef.
	/// </summary>
	public static class FieldDefExtensions
	{
		/// <summary>
		/// The number of the field's display name in the resource table: the field's own number.
		/// </summary>
		public static int DisplayNameId(this FieldDef fieldDef) => (int)fieldDef;
	}

	public partial class Asset
	{
		/// <summary>
		/// The fields editing reaches by FieldDef (the generic undo entry, the field checks), and
		/// the check of each field that has one.
		/// </summary>
		static Asset()
		{
			Fields = new Dictionary<FieldDef, PropertyField<Asset>>
			{
				{ FieldDef.headline, Field(a => a.Title, (a, v) => a.Title = (string)v) },
				{ FieldDef.caption, Field(a => a.Description, (a, v) => a.Description = (string)v) },
				{ FieldDef.camera_shot_date, Field(a => a.ShootDate, (a, v) => a.ShootDate = (DateTime?)v) },
				{ FieldDef.country_of_shoot, Field(a => a.ShootCountry, (a, v) => a.ShootCountry = (Country)v) },
				{ FieldDef.event_id, Field(a => a.EventID, (a, v) => a.EventID = (string)v) },
				{ FieldDef.city, Field(a => a.City, (a, v) => a.City = (string)v) },
				{ FieldDef.province_state, Field(a => a.ProvinceState, (a, v) => a.ProvinceState = (string)v) },
				{ FieldDef.copyright, Field(a => a.Copyright, (a, v) => a.Copyright = (string)v) },
				{ FieldDef.credit_line, Field(a => a.CreditLine, (a, v) => a.CreditLine = (string)v) },
				{ FieldDef.iptc_category, Field(a => a.IptcCategory, (a, v) => a.IptcCategory = (int)v) },
				{ FieldDef.collection_code, Field(a => a.CollectionCode, (a, v) => a.CollectionCode = (string)v) },
				{ FieldDef.poster_timecode, Field(a => a.PosterFrame, (a, v) => a.PosterFrame = (TimeSpan?)v) },
				{ FieldDef.visual_color, Field(a => a.VisualColor, (a, v) => a.VisualColor = (int)v) },
				{ FieldDef.shot_speed, Field(a => a.ShotSpeed, (a, v) => a.ShotSpeed = (int)v) },
				{ FieldDef.keywords, Field(a => a.Keywords, null) },
				{ FieldDef.releases, Field(a => a.ReleaseRefs, null) },
			};
			AssetErrors = new Dictionary<FieldDef, AssetError>
			{
				{ FieldDef.headline, new AssetTitleError() },
				{ FieldDef.caption, new AssetDescriptionError() },
				{ FieldDef.camera_shot_date, new AssetShootDateError() },
				{ FieldDef.country_of_shoot, new AssetShootCountryError() },
				{ FieldDef.event_id, new AssetEventIDError() },
				{ FieldDef.keywords, new AssetKeywordError() },
				{ FieldDef.releases, new AssetReleaseError() },
			};
		}

		static PropertyField<Asset> Field(PropertyGetter<Asset> get, PropertySetter<Asset> set) => new PropertyField<Asset> { Get = get, Set = set };

		/// <summary>
		/// What is wrong with the value for that field of this asset (its current value when value
		/// is null): none for a field without a check.
		/// </summary>
		public string[] FieldErrors(FieldDef fieldDef, object value = null)
		{
			if (!AssetErrors.TryGetValue(fieldDef, out AssetError error))
				return new string[0];
			return value == null ? error.ErrorStr(this) : error.ErrorStr(this, value);
		}

		/// <summary>
		/// How many of the asset's checked fields are in error.
		/// </summary>
		public int ErrorCount => AssetErrors.Keys.Count(f => FieldErrors(f).Length > 0);
	}
}
