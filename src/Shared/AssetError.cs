using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
    /// <summary>
    /// Base for per-field validation: each check works either on a proposed value or on the asset's
    /// current value.
    /// </summary>
    public abstract class AssetError
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public abstract bool HasError(Asset asset, object value);
        [MethodImpl(MethodImplOptions.NoInlining)]
        public abstract bool HasError(Asset asset);
        [MethodImpl(MethodImplOptions.NoInlining)]
        public abstract string[] ErrorStr(Asset asset, object value);
        [MethodImpl(MethodImplOptions.NoInlining)]
        public abstract string[] ErrorStr(Asset asset);
    }

    /// <summary>
    /// Generic field check; T must be equatable so a value can be compared with DefaultValue.
    /// </summary>
    public class AssetFieldError<T> : AssetError where T : System.IEquatable<T>
    {
        public FieldDef FieldDef;
        public PropertyGetter<Asset> PropertyValue;

        /// <summary>
        /// default(T): null for reference types and 0 or false for value types, so "unset" means
        /// different things for different T.
        /// </summary>
        protected static T DefaultValue { [MethodImpl(MethodImplOptions.NoInlining)] get { return default(T); } }
    }

    public class AssetBoolError : AssetError
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AssetBoolError() { }
    }

    public class AssetTitleError : AssetError
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AssetTitleError() { }
    }

    public class AssetDescriptionError : AssetError
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AssetDescriptionError() { }
    }

    public class AssetShootDateError : AssetError
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AssetShootDateError() { }
    }

    public class AssetShootCountryError : AssetError
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AssetShootCountryError() { }
    }

    public class AssetEventIDError : AssetError
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AssetEventIDError() { }
    }

    public class AssetKeywordError : AssetError
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AssetKeywordError() { }
    }

    public class AssetReleaseError : AssetError
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AssetReleaseError() { }
    }
}
