using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
    /// <summary>
    /// Per-field rule for one asset type: required, hidden, read-only and an optional default
    /// value, packed as bits plus a default string.
    /// </summary>
    public class FieldRestriction
    {
        /// <summary>
        /// Bits are the Flag_ constants below; for example Required with a default is 0b1001 = 9.
        /// </summary>
        private int Flags;
        private string Default;

        /// <summary>
        /// Four single-bit flags; a fifth would need 0b10000.
        /// </summary>
        private const int Flag_Required = 0b0001;
        private const int Flag_Hidden = 0b0010;
        private const int Flag_ReadOnly = 0b0100;
        private const int Flag_HasDefault = 0b1000;

        /// <summary>
        /// Maps each field to a label index. The numbers are not unique (SensAndSens and
        /// ReleaseType both use 40) and are not in order (HomeState 1024 comes before IPTCScene
        /// 1022), so nothing may assume a one-to-one or sorted mapping. Adding a field with a
        /// duplicate key throws when the type is first used.
        /// </summary>
        private static readonly Dictionary<FieldDef, int> LabelIndexes = new Dictionary<FieldDef, int>()
        {
            { FieldDef.Title, 0 },
            { FieldDef.TitleFrench, 2 },
            { FieldDef.TitleGerman, 3 },
            { FieldDef.TitleSpanish, 4 },
            { FieldDef.TitleItalian, 5 },
            { FieldDef.TitleJapanese, 6 },
            { FieldDef.ShootCountry, 8 },
            { FieldDef.ShootDate, 10 },
            { FieldDef.ShootState, 12 },
            { FieldDef.ShootCity, 14 },
            { FieldDef.Description, 20 },
            { FieldDef.DescriptionFrench, 22 },
            { FieldDef.DescriptionGerman, 23 },
            { FieldDef.DescriptionSpanish, 24 },
            { FieldDef.DescriptionItalian, 25 },
            { FieldDef.DescriptionJapanese, 26 },
            { FieldDef.Keyword, 30 },
            { FieldDef.KeywordFrench, 32 },
            { FieldDef.KeywordGerman, 33 },
            { FieldDef.KeywordSpanish, 34 },
            { FieldDef.KeywordItalian, 35 },
            { FieldDef.KeywordJapanese, 36 },
            { FieldDef.SensAndSens, 40 },
            { FieldDef.Release, 45 },
            { FieldDef.ReleaseType, 40 },
            { FieldDef.HasUnreleasedProperty, 50 },
            { FieldDef.MediaEditAuthorization, 55 },
            { FieldDef.MEURL, 56 },
            { FieldDef.EventID, 60 },
            { FieldDef.Age, 65 },
            { FieldDef.AgeTime, 66 },
            { FieldDef.Weight, 67 },
            { FieldDef.HeightInMM, 68 },
            { FieldDef.Beauts, 69 },
            { FieldDef.WardrobeAndProps, 70 },
            { FieldDef.PhotoLocation, 71 },
            { FieldDef.CameraSetting, 72 },
            { FieldDef.PhotographyNotesAndTips, 73 },
            { FieldDef.PostProductionNotesAndTips, 74 },
            { FieldDef.StyleNotesAndTips, 75 },
            { FieldDef.ModelReleaseSelected, 80 },
            { FieldDef.PropertyReleaseSelected, 81 },
            { FieldDef.MajorReleaseID, 82 },
            { FieldDef.Gender, 90 },
            { FieldDef.Ethnicity, 91 },
            { FieldDef.Era, 92 },
            { FieldDef.EthnicGroups, 93 },
            { FieldDef.ShotType, 94 },
            { FieldDef.CameraAngle, 95 },
            { FieldDef.HairColor, 96 },
            { FieldDef.EyeColor, 97 },
            { FieldDef.Composition, 98 },
            { FieldDef.Locale, 99 },
            { FieldDef.BridgeID, 999},
            { FieldDef.ModelIsMinor, 1000 },
            { FieldDef.ShowModelInfo, 1001 },
            { FieldDef.ShowMobileInfo, 1002 },
            { FieldDef.ShowEventInfo, 1003 },
            { FieldDef.ShowPhotoInfo, 1004 },
            { FieldDef.ShowReleaseEndorsement, 1005 },
            { FieldDef.ShowCaptureMethod, 1006 },
            { FieldDef.ShowCastingDate, 1007 },
            { FieldDef.IsESPImage, 1008 },
            { FieldDef.Source, 1009 },
            { FieldDef.LocalPath, 1010 },
            { FieldDef.LalitudeLongitude, 1011 },
            { FieldDef.NonEquity, 1014 },
            { FieldDef.CommercialUse, 1015 },
            { FieldDef.EditorialUse, 1016 },
            { FieldDef.ShowVideoInfo, 1017 },
            { FieldDef.UnregisteredCaptureDevice, 1018 },
            { FieldDef.Orientation, 1019 },
            { FieldDef.Location, 1020 },
            { FieldDef.IPTCSubjectCode, 1021 },
            { FieldDef.HomeState, 1024 },
            { FieldDef.HomeCity, 1026 },
            { FieldDef.IPTCScene, 1022 },
            { FieldDef.VideoExplicitness, 1023 },
            { FieldDef.UpcomingStatus, 1025 },
            { FieldDef.CreatedDate, 1027 },

            { FieldDef.IdentityKeyVector, 5000 },
            { FieldDef.HasHumanSkin, 5001 },
            { FieldDef.VideoProgramName, 5002 },
            { FieldDef.VideoProgramNumber, 5003 },
            { FieldDef.VideoEpisodeName, 5004 },
            { FieldDef.VideoEpisodeNumber, 5005 },
            { FieldDef.VideoEpisodeEditor, 5006 },
            { FieldDef.VideoEpisodeCreator, 5007 },
            { FieldDef.VideoBrandAndProduct, 5008 },
            { FieldDef.PrimaryMaturityRating, 5009 },
            { FieldDef.SlideShowShotDate, 5010 },
            { FieldDef.MaturityRatings, 5011 },
            { FieldDef.MobileReleaseInfos, 5012 },
            { FieldDef.ModelReleaseInfos, 5013 },
            { FieldDef.PropertyReleaseInfos, 5014 },
            { FieldDef.DuplicateFullPath, 5015 },
            { FieldDef.DuplicateContainerPath, 5016 },
            { FieldDef.StyleVector, 5017 },
            { FieldDef.PeopleCount, 5018 },
            { FieldDef.AttentionGrid, 5019 },
            { FieldDef.FocalLength, 5020 },
            { FieldDef.ZoomLensStepping, 5021 },
            { FieldDef.ImageCaptureCount, 5022 },
            { FieldDef.PhotoButtonDepression, 5023 },
            { FieldDef.MergedMetadataJson, 5024 },
            { FieldDef.MobileFilePath, 5025 },
            { FieldDef.LalitudeLongitudeRef, 5026 },
            { FieldDef.CudaErrorCount, 5027 },
            { FieldDef.UploaderReviewer, 5028 },
            { FieldDef.VideoSoundRecord, 5029 },
            { FieldDef.GPano, 5030 },
            { FieldDef.ESPName, 5031 },
            { FieldDef.CaptureDevice, 5032 },
            { FieldDef.ShowCameraInfo, 5033 },
            { FieldDef.ShowMethodInfo, 5034 },
            { FieldDef.ParseCaptureDevice, 5035 },
            { FieldDef.SlideShowCount, 5036 },
            { FieldDef.MediaEditUploadReason, 5037 },
            { FieldDef.MediaEditRejectReason, 5038 },
            { FieldDef.AutoKeywords, 5039 },
            { FieldDef.AutoKeywords_DateTime, 5040 },
            { FieldDef.PrimaryBrand, 5041 },
            { FieldDef.PrimaryCountry, 5042 },
            { FieldDef.PrimaryFood, 5043 },
            { FieldDef.PrimaryPerson, 5044 },
            { FieldDef.ESPOriginalCaption, 5045 },
            { FieldDef.ESPOriginalKeywords, 5046 },
            { FieldDef.AyezRights, 5047 },
            { FieldDef.AyezRightsOther, 5048 },
            { FieldDef.Disclaimers, 5049 },
        };

        public string DefaultAsString
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Default;
            }
        }
        /// <summary>
        /// True only for the exact string "1"; "true", " 1" and null all give false.
        /// </summary>
        public bool DefaultAsBool
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Default == "1";
            }
        }
        /// <summary>
        /// Splits the default on commas and trims each item, so "a, b" gives ["a","b"]. Null or
        /// empty gives an empty list rather than one empty item; ",," still gives three empty
        /// strings.
        /// </summary>
        public List<string> DefaultAsStrings
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return string.IsNullOrEmpty(Default) ?
                    new List<string>() :
                    Default.Split(',').Select(s => s.Trim()).ToList();
            }
        }
        /// <summary>
        /// Null when the default is null, empty, not a whole number or outside int range.
        /// </summary>
        public int? DefaultAsInt
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (int.TryParse(Default, out int result)) { return result; }
                else { return null; }
            }
        }

        public bool IsUIAllowed { [MethodImpl(MethodImplOptions.NoInlining)] get; }
		public bool IsUIRequired  { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		/// <summary>
		/// Not initialised here; DefsMissingUI throws a NullReferenceException if this set is still
		/// null when it is read.
		/// </summary>
		public static HashSet<FieldDef> DefsHavingUISupport;
        /// <summary>
        /// Fields whose errors are shown to the user; SensAndSens and the IPTC fields are included
        /// even though they are not among the core text fields.
        /// </summary>
        public static readonly List<FieldDef> FieldsNeedingRevealErrors = new List<FieldDef>()
        {
            FieldDef.Title, FieldDef.Description, FieldDef.Keyword, FieldDef.SensAndSens, FieldDef.ShootDate, FieldDef.ShootCountry, FieldDef.EventID, FieldDef.CameraAngle,
            FieldDef.ShotType, FieldDef.Era, FieldDef.EthnicGroups, FieldDef.Gender, FieldDef.ModelIsMinor, FieldDef.Age, FieldDef.Locale, FieldDef.MediaEditAuthorization,
			FieldDef.IPTCScene,FieldDef.IPTCSubjectCode,
        };

        /// <summary>
        /// These setters have empty bodies in the code shown, so they do not change Flags.
        /// </summary>
        public bool Required { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        public bool Hidden { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        public bool ReadOnly { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        public bool HasDefault { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadFromESP(ESP_FieldRestriction restriction, AssetAPIType assetAPIType, FieldDef fieldDef) { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Persist(BinaryWriter writer) { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Unpersist(BinaryReader reader) { }
    }

    /// <summary>
    /// Restrictions for one asset type, keyed by field, plus the largest batch size allowed for
    /// that type.
    /// </summary>
    public class FieldRestrictionsForType : Dictionary<FieldDef, FieldRestriction>
    {
        public int MaxBatchSize;
        /// <summary>
        /// Lazily evaluated: it re-reads the dictionary on every enumeration, so changing the
        /// dictionary while enumerating throws.
        /// </summary>
        public IEnumerable<FieldDef> DefsRequiringUI { [MethodImpl(MethodImplOptions.NoInlining)] get { return Keys.Where(key => this[key].IsUIRequired); } }
        /// <summary>
        /// Fields that need UI but have no UI support; depends on DefsHavingUISupport being set
        /// first.
        /// </summary>
        public IEnumerable<FieldDef> DefsMissingUI { [MethodImpl(MethodImplOptions.NoInlining)] get { return DefsRequiringUI.Where(def => !FieldRestriction.DefsHavingUISupport.Contains(def)); } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Persist(BinaryWriter writer) { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Unpersist(BinaryReader reader) { }
    }

    /// <summary>
    /// Top-level container with one FieldRestrictionsForType per asset API type.
    /// </summary>
    public class FieldRestrictions
    {
        protected Dictionary<AssetAPIType, FieldRestrictionsForType> Restrictions;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Persist(BinaryWriter writer) { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Unpersist(BinaryReader reader) { }
    }
}
