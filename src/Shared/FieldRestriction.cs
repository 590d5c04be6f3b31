/*
 * Holds per-field rules received from the service and looks them up by asset type and field.
 * FieldRestrictions.Read turns one type's set of service rules into a FieldRestrictionsForType,
 * creating a FieldRestriction for each recognised field name and letting it copy its flags and
 * default through ReadFromESP. Get then answers with that rule or null. Each FieldRestriction
 * keeps its four yes/no rules as bits of one private int and its default as raw text, which the
 * DefaultAs properties read as a string, bool, list or number.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
    public class FieldRestriction
    {
        /// <summary>
        /// Bit mask of the Flag_ constants below. It starts at 0, so a new restriction is not
        /// required, hidden, read-only or defaulted.
        /// </summary>
        private int Flags;
        private string Default;

        private const int Flag_Required = 0b0001;
        private const int Flag_Hidden = 0b0010;
        private const int Flag_ReadOnly = 0b0100;
        private const int Flag_HasDefault = 0b1000;

        /// <summary>
        /// Maps each field to a label index. The numbers have gaps, so nothing may assume a
        /// contiguous mapping. Adding a field with a duplicate key throws when the type is first used.
        /// </summary>
        private static readonly Dictionary<FieldDef, int> LabelIndexes = new Dictionary<FieldDef, int>()
        {
            { FieldDef.headline, 0 },
            { FieldDef.country_of_shoot, 8 },
            { FieldDef.camera_shot_date, 10 },
            { FieldDef.province_state, 12 },
            { FieldDef.city, 14 },
            { FieldDef.caption, 20 },
            { FieldDef.keywords, 30 },
            { FieldDef.content_warnings, 40 },
            { FieldDef.releases, 45 },
            { FieldDef.event_id, 60 },
            { FieldDef.era, 92 },
            { FieldDef.frame_composition, 98 },
            { FieldDef.source, 1009 },
            { FieldDef.editorial_use_only, 1016 },
            { FieldDef.image_orientation, 1019 },
            { FieldDef.iptc_subjects, 1021 },
            { FieldDef.created_date, 1027 },

            { FieldDef.number_of_people, 5018 },
            { FieldDef.audio, 5029 },
        };

        public string DefaultAsString
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Default;
            }
        }
        public bool DefaultAsBool
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Only the exact text "1" is true. "true", "yes", " 1" and a null Default are all
                // false.
                return Default == "1";
            }
        }
        public List<string> DefaultAsStrings
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Splits on commas and trims each part but keeps empty parts: "a, b ,,c" gives
                // ["a", "b", "", "c"], while null or "" gives an empty list. A new list is built
                // on each read.
                return string.IsNullOrEmpty(Default) ?
                    new List<string>() :
                    Default.Split(',').Select(s => s.Trim()).ToList();
            }
        }
        public int? DefaultAsInt
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Null, blank or non-numeric text, or a number outside the int range, gives null.
                // " 42 " parses to 42 because int.TryParse allows surrounding whitespace by
                // default.
                if (int.TryParse(Default, out int result)) { return result; }
                else { return null; }
            }
        }

        public bool IsUIAllowed { [MethodImpl(MethodImplOptions.NoInlining)] get; }
		public bool IsUIRequired  { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public static HashSet<FieldDef> DefsHavingUISupport;
        /// <summary>
        /// Fields whose errors are shown to the user; content_warnings and iptc_subjects are included
        /// even though they are not among the core text fields.
        /// </summary>
        public static readonly List<FieldDef> FieldsNeedingRevealErrors = new List<FieldDef>()
        {
            FieldDef.headline, FieldDef.caption, FieldDef.keywords, FieldDef.content_warnings, FieldDef.camera_shot_date, FieldDef.country_of_shoot, FieldDef.event_id,
            FieldDef.era,
			FieldDef.iptc_subjects,
        };

        /// <summary>
        /// Each one is its bit of Flags.
        /// </summary>
        public bool Required { get => Has(Flag_Required); [MethodImpl(MethodImplOptions.NoInlining)] set => Set(Flag_Required, value); }
        public bool Hidden { get => Has(Flag_Hidden); [MethodImpl(MethodImplOptions.NoInlining)] set => Set(Flag_Hidden, value); }
        public bool ReadOnly { get => Has(Flag_ReadOnly); [MethodImpl(MethodImplOptions.NoInlining)] set => Set(Flag_ReadOnly, value); }
        public bool HasDefault { get => Has(Flag_HasDefault); [MethodImpl(MethodImplOptions.NoInlining)] set => Set(Flag_HasDefault, value); }

        bool Has(int flag) => (Flags & flag) != 0;

        /// <summary>
        /// Example: with Flags 0b0101 (Required and ReadOnly), Set(Flag_Hidden, true) gives 0b0111,
        /// and Set(Flag_Required, false) then gives 0b0110.
        /// </summary>
        void Set(int flag, bool value) => Flags = value ? Flags | flag : Flags & ~flag;

        /// <summary>
        /// Takes the service's rule for the field: required for publishing, hidden, read-only and
        /// its default value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadFromESP(ESP_FieldRestriction restriction, AssetAPIType assetAPIType, FieldDef fieldDef)
        {
            // Each flag is copied even when false, so reading into the same restriction again
            // drops bits from an earlier read. Default is replaced even when HasDefault is false.
            Required = restriction.RequiredForPublish;
            Hidden = restriction.Hidden;
            ReadOnly = restriction.ReadOnly;
            HasDefault = restriction.HasDefault;
            Default = restriction.DefaultStr;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Persist(BinaryWriter writer) { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Unpersist(BinaryReader reader) { }
    }

    public class FieldRestrictionsForType : Dictionary<FieldDef, FieldRestriction>
    {
        public int MaxBatchSize;
        /// <summary>
        /// These are lazy queries over the current keys, so they reflect restrictions added after
        /// the property is read but before it is enumerated.
        /// </summary>
        public IEnumerable<FieldDef> DefsRequiringUI { [MethodImpl(MethodImplOptions.NoInlining)] get { return Keys.Where(key => this[key].IsUIRequired); } }
        public IEnumerable<FieldDef> DefsMissingUI { [MethodImpl(MethodImplOptions.NoInlining)] get { return DefsRequiringUI.Where(def => !FieldRestriction.DefsHavingUISupport.Contains(def)); } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Persist(BinaryWriter writer) { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Unpersist(BinaryReader reader) { }
    }

    public class FieldRestrictions
    {
        protected Dictionary<AssetAPIType, FieldRestrictionsForType> Restrictions;

        /// <summary>
        /// Takes the service's rules for the asset type; fields the program does not know are
        /// left out.
        /// </summary>
        public void Read(AssetAPIType type, ESP_FieldRestrictions rules)
        {
            // A fresh table replaces any earlier one for the same type, so rules missing from a
            // later read are dropped rather than kept.
            var forType = new FieldRestrictionsForType { MaxBatchSize = rules.MaxBatchSize };
            foreach (var rule in rules.Rules)
                if (rule.Value != null && Enum.TryParse(rule.Key, out FieldDef def))
                {
                    forType[def] = new FieldRestriction();
                    forType[def].ReadFromESP(rule.Value, type, def);
                }
            (Restrictions ??= new Dictionary<AssetAPIType, FieldRestrictionsForType>())[type] = forType;
        }

        /// <summary>
        /// The rule of the field for assets of that type, or null where the service gave none.
        /// </summary>
        public FieldRestriction Get(AssetAPIType type, FieldDef def) =>
            Restrictions != null && Restrictions.TryGetValue(type, out var forType) && forType.TryGetValue(def, out var restriction) ? restriction : null;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Persist(BinaryWriter writer) { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Unpersist(BinaryReader reader) { }
    }
}
