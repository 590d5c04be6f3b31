/*
 * Validates individual asset fields and reports problems as arrays of user-facing messages, where
 * an empty array means the value passes. AssetError sets the pattern: each check has a form taking
 * an explicit value and a one-argument form that reads the asset's current value for CheckedField
 * through Asset.Fields. By default, HasError is whether ErrorStr returned anything. Most
 * subclasses override only ErrorStr(asset, value) and name their CheckedField, while the generic
 * and bool checks override all four members and decide errors directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
    public abstract class AssetError
    {
        /// <summary>
        /// Deriving HasError from ErrorStr keeps the two in step for subclasses that override only
        /// ErrorStr, at the cost of building the message array.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool HasError(Asset asset, object value) => ErrorStr(asset, value).Length > 0;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool HasError(Asset asset) => HasError(asset, CurrentValue(asset, CheckedField));
        [MethodImpl(MethodImplOptions.NoInlining)]
        public abstract string[] ErrorStr(Asset asset, object value);
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual string[] ErrorStr(Asset asset) => ErrorStr(asset, CurrentValue(asset, CheckedField));

        /// <summary>
        /// The field whose current value the one-argument checks read.
        /// </summary>
        protected virtual FieldDef CheckedField => FieldDef.undefined;

        /// <summary>
        /// Reads the asset's current value for the field through Asset.Fields; null when the field
        /// has no getter registered.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static object CurrentValue(Asset asset, FieldDef fieldDef)
        {
            // Any missing link gives null instead of throwing: a null asset, no Fields table, no
            // entry for the field, or an entry without a getter. Each check then decides what null
            // means: the title treats it as empty, while the event ID and release checks accept
            // it.
            if (asset == null || Asset.Fields == null || !Asset.Fields.TryGetValue(fieldDef, out PropertyField<Asset> field) || field.Get == null)
                return null;
            return field.Get(asset);
        }
    }

    public class AssetFieldError<T> : AssetError where T : System.IEquatable<T>
    {
        public FieldDef FieldDef;
        /// <summary>
        /// When set, this delegate supplies the value for the one-argument checks. When it is null,
        /// the value is read from Asset.Fields for FieldDef, which also names the field in the
        /// message.
        /// </summary>
        public PropertyGetter<Asset> PropertyValue;

        protected static T DefaultValue { [MethodImpl(MethodImplOptions.NoInlining)] get { return default(T); } }

        /// <summary>
        /// A value is in error when it is missing, of another type, or still equal to DefaultValue.
        /// An empty string counts as unset as well.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool HasError(Asset asset, object value)
        {
            if (!(value is T typedValue))
                return true;
            // Example with T = string: null fails the type test, "  " fails here, and "abc" passes
            // because no string equals default(string), which is null. With T = int, 0 equals the
            // default and fails, 7 passes, and a boxed long fails the type test.
            if (typedValue is string str && string.IsNullOrWhiteSpace(str))
                return true;
            return typedValue.Equals(DefaultValue);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool HasError(Asset asset)
        {
            return HasError(asset, PropertyValue != null ? PropertyValue(asset) : CurrentValue(asset, FieldDef));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string[] ErrorStr(Asset asset, object value)
        {
            return HasError(asset, value) ? new string[] { $"{FieldDef} is required" } : new string[0];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string[] ErrorStr(Asset asset)
        {
            return ErrorStr(asset, PropertyValue != null ? PropertyValue(asset) : CurrentValue(asset, FieldDef));
        }
    }

    public class AssetBoolError : AssetError
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AssetBoolError() { }

        /// <summary>
        /// A bool field always holds a usable value, so only a value that is not a bool is an
        /// error.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool HasError(Asset asset, object value)
        {
            // A boxed false passes, while null or the text "Yes" gives the message.
            return !(value is bool);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool HasError(Asset asset)
        {
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string[] ErrorStr(Asset asset, object value)
        {
            return HasError(asset, value) ? new string[] { "Value must be Yes or No" } : new string[0];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string[] ErrorStr(Asset asset)
        {
            return new string[0];
        }
    }

    public class AssetTitleError : AssetError
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AssetTitleError() { }

        protected override FieldDef CheckedField => FieldDef.headline;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string[] ErrorStr(Asset asset, object value)
        {
            // Null and non-string values become "", and outer whitespace is not counted. Assuming
            // MinTitleChars 5 and MaxTitleChars 100: "  Cat  " trims to 3 characters and is
            // reported as missing, a 120-character title gets the length message, and a title
            // never gets both.
            string title = (value as string)?.Trim() ?? "";
            List<string> errors = new List<string>();
            if (title.Length < Env.MinTitleChars)
                errors.Add("Title is missing");
            else if (title.Length > Env.MaxTitleChars)
                errors.Add($"Title is longer than {Env.MaxTitleChars} characters");
            return errors.ToArray();
        }
    }

    public class AssetDescriptionError : AssetError
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AssetDescriptionError() { }

        protected override FieldDef CheckedField => FieldDef.caption;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string[] ErrorStr(Asset asset, object value)
        {
            string description = (value as string)?.Trim() ?? "";
            List<string> errors = new List<string>();
            if (description.Length == 0)
                errors.Add("Description is missing");
            else if (description.Length > Env.MaxDescriptionChars)
                errors.Add($"Description is longer than {Env.MaxDescriptionChars} characters");
            return errors.ToArray();
        }
    }

    public class AssetShootDateError : AssetError
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AssetShootDateError() { }

        protected override FieldDef CheckedField => FieldDef.camera_shot_date;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string[] ErrorStr(Asset asset, object value)
        {
            // The as-cast keeps a boxed DateTime. A date held as text, or a value of any other
            // type, becomes null and is reported as missing.
            DateTime? shootDate = value as DateTime?;
            List<string> errors = new List<string>();
            if (!shootDate.HasValue)
                errors.Add("Shoot date is missing");
            else if (shootDate.Value.Year < Env.MinShootDateYear)
                errors.Add($"Shoot date is before {Env.MinShootDateYear}");
            else if (Env.MaxShootDateYear > 0 ? shootDate.Value.Year > Env.MaxShootDateYear : shootDate.Value > DateTime.Now)
                errors.Add("Shoot date is in the future");
            return errors.ToArray();
        }
    }

    public class AssetShootCountryError : AssetError
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AssetShootCountryError() { }

        protected override FieldDef CheckedField => FieldDef.country_of_shoot;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string[] ErrorStr(Asset asset, object value)
        {
            Country country = value as Country;
            if (country == null || (string.IsNullOrEmpty(country.IsoCode) && string.IsNullOrEmpty(country.ESPCode)))
                return new string[] { "Shoot country is missing" };
            return new string[0];
        }
    }

    public class AssetEventIDError : AssetError
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AssetEventIDError() { }

        protected override FieldDef CheckedField => FieldDef.event_id;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string[] ErrorStr(Asset asset, object value)
        {
            // The event ID is optional, but when given it must not be blank or contain spaces.
            string eventID = value as string;
            // The space test runs on the trimmed text, so outer spaces are tolerated: " E1 "
            // passes, while "E 1" and "   " fail, and null and "" pass.
            if (eventID != null && eventID.Length > 0 && (eventID.Trim().Length == 0 || eventID.Trim().Any(char.IsWhiteSpace)))
                return new string[] { "Event ID is not valid" };
            return new string[0];
        }
    }

    public class AssetKeywordError : AssetError
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AssetKeywordError() { }

        protected override FieldDef CheckedField => FieldDef.keywords;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string[] ErrorStr(Asset asset, object value)
        {
            // The first matching type wins, so the order of these tests decides how a value that
            // fits several is counted. Text is split on commas with blanks dropped, so "sky, ,
            // sea," counts 2. Any other value, null included, counts 0.
            int count = value is Keywords keywords ? keywords.Count
                : value is TermRefs termRefs ? termRefs.Count
                : value is IEnumerable<string> strings ? strings.Count()
                : value is string text ? text.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Length
                : 0;
            List<string> errors = new List<string>();
            if (count < Env.MinTermCount)
                errors.Add($"At least {Env.MinTermCount} keywords are needed");
            else if (count > Env.MaxTermCount)
                errors.Add($"No more than {Env.MaxTermCount} keywords are allowed");
            return errors.ToArray();
        }
    }

    public class AssetReleaseError : AssetError
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AssetReleaseError() { }

        protected override FieldDef CheckedField => FieldDef.releases;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string[] ErrorStr(Asset asset, object value)
        {
            // Each referenced release contributes its own error count.
            ReleaseRefs releaseRefs = value as ReleaseRefs;
            // A missing value is not an error, and references without a loaded Release are
            // skipped. Each release that reports errors adds its own message.
            if (releaseRefs == null)
                return new string[0];
            List<string> errors = new List<string>();
            foreach (ReleaseRef releaseRef in releaseRefs)
                if (releaseRef.Release != null && releaseRef.Release.ErrorCount > 0)
                    errors.Add($"Release {releaseRef.Release.Name} has {releaseRef.Release.ErrorCount} error(s)");
            return errors.ToArray();
        }
    }
}
