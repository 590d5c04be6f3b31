using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace EldaTro.Shared
{
	/// <summary>
	/// The contributor service's field restrictions (in Admin) and controlled values (in Refs), as
	/// the asset editor offers and checks them.
	/// </summary>
	public static class FieldRules
	{
		/// <summary>
		/// Raised on the main thread when new rules or values have been read.
		/// </summary>
		public static event Action Changed;

		/// <summary>
		/// Keeps the rules and the values the service gave (values of a field it gave none for are
		/// dropped); null values keep the ones held.
		/// </summary>
		public static void Take(FieldRestrictions rules, ESP_ControlledValues values)
		{
			if (App.CUR?.Admin == null || App.CUR.Refs == null)
				return;
			App.CUR.Admin.FieldRestrictions = rules;
			App.CUR.Admin.LastFieldRestrictionFetch = DateTime.Now;
			if (values != null)
			{
				App.CUR.Refs.ControlledValues.Values = values.ToDictionary(v => v.Key, v => Texts(v.Value));
				App.CUR.Refs.IsDiskDirty = true;
			}
			Changed?.Invoke();
		}

		/// <summary>
		/// The texts of a value list of the reply: its strings and numbers.
		/// </summary>
		static List<string> Texts(object value)
		{
			if (value is JsonElement element && element.ValueKind == JsonValueKind.Array)
				return element.EnumerateArray().Select(e => e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText()).ToList();
			return value == null ? new List<string>() : new List<string> { value is JsonElement single && single.ValueKind == JsonValueKind.String ? single.GetString() : value.ToString() };
		}

		/// <summary>
		/// The values the service allows in the field, in its order; none where it gave none.
		/// </summary>
		public static List<object> Controlled(FieldDef def) =>
			App.CUR?.Refs?.ControlledValues?.Values != null && App.CUR.Refs.ControlledValues.Values.TryGetValue(def.ToString(), out List<string> values)
				? values.Cast<object>().ToList() : new List<object>();

		/// <summary>
		/// The number a field kept as a number (visual colour, shot speed) holds for one of the
		/// service's values: its place in the values from 1; 0 for none.
		/// </summary>
		public static int Code(FieldDef def, string value) => Controlled(def).IndexOf(value) + 1;

		/// <summary>
		/// The service's kind of asset for the asset's type.
		/// </summary>
		public static AssetAPIType APIType(this Asset asset) => asset.AssetType switch
		{
			AssetType.CreativeStill => AssetAPIType.istock_creative_still,
			AssetType.EditorialStill => AssetAPIType.istock_editorial_still,
			AssetType.CreativeIllustration => AssetAPIType.istock_creative_illustration,
			AssetType.CreativeVideo => AssetAPIType.istock_creative_video,
			AssetType.EditorialVideo => AssetAPIType.getty_editorial_video,
			_ => AssetAPIType.undefined,
		};

		/// <summary>
		/// The service's rule of the field for the asset, or null.
		/// </summary>
		public static FieldRestriction Restriction(this Asset asset, FieldDef def) => App.CUR?.Admin?.FieldRestrictions?.Get(asset.APIType(), def);

		/// <summary>
		/// The field's errors on the asset: its own checks, and a required field left empty.
		/// </summary>
		public static string[] RuleErrors(this Asset asset, FieldDef def)
		{
			string[] errors = asset.FieldErrors(def);
			if (errors.Length == 0 && asset.Restriction(def)?.Required == true)
				errors = new AssetFieldError<string> { FieldDef = def, PropertyValue = a => Asset.Fields.TryGetValue(def, out var field) ? field.Get(a)?.ToString() : null }.ErrorStr(asset);
			return errors;
		}
	}
}
