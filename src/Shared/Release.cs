/*
 * Holds one release's persisted data and everything the UI derives from it. The persisted values
 * sit together in a nested field record, and that record writes and reads them in one fixed binary
 * order. Thin properties pass through to the record, while computed properties turn it into
 * display strings, icon names, a thumb path and validation results. Delete cleans up the thumb
 * file and the empty folders under it. A static ethnicity table supplies the meaning of the
 * integers stored in the Ethnicities list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using static EldaTro.AppConsts;
using static EldaTro.MiscUtils;

namespace EldaTro.Shared
{
    /// <summary>
    /// All persisted state lives in _this, and every data property below reads or writes it
    /// directly. Errors and StorageUrl sit outside that record, so PersistData never writes them.
    /// </summary>
    public class Release : PersistableObject, IReleaseErrors  // Class with pure release info which will be persisted (in memory and file)
    {
        /// <summary>
        /// Whether every asset the editor edits refers to the release.
        /// </summary>
        public bool IsSelected => AssetSelection.Assets.Count > 0 && AssetSelection.Assets.All(a => a.ReleaseIDs.Contains(ID));

        /// <summary>
        /// PersistData and UnpersistData here define the on-disk layout of a release. Any field
        /// added, removed or reordered must change both methods in the same way, or every later
        /// field is read from the wrong bytes.
        /// </summary>
        protected class ReleaseFields
        {
            /// <summary>
            /// Each new instance gets a fresh ID. UnpersistData overwrites it with the stored one,
            /// so a loaded release keeps its identity across runs.
            /// </summary>
            public Guid ID = Guid.NewGuid();
            public ReleaseType Type = Release.DefaultType;
            public string FileOrigPath;
            public string Name;
            public ReleaseEnhanced Enhanced = Release.DefaultEnhanced;
            public ReleaseGender Gender = Release.DefaultGender;
            /// <summary>
            /// The creation time is stamped when the record is built, in local time.
            /// </summary>
            public DateTime AddedAt = DateTime.Now;
            public DateTime? UpdatedAt;
            public DateTime? BirthDate;
            public DateTime? ShootDate;
            public byte[] FileHash;
            public byte[] ScaledFileHash;
            /// <summary>
            /// Each entry is an index into Release.EthnicityEntries, not an identifier of its own.
            /// </summary>
            public List<int> Ethnicities = new List<int>();
            public int UseCount;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public ReleaseFields() { }
            /// <summary>
            /// This is a shallow copy. The FileHash and ScaledFileHash arrays and the Ethnicities
            /// list stay shared, so changing one list's contents in place changes it for both
            /// records.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public ReleaseFields(ReleaseFields fields)
            {
                ID = fields.ID;
                Type = fields.Type;
                FileOrigPath = fields.FileOrigPath;
                Name = fields.Name;
                Enhanced = fields.Enhanced;
                Gender = fields.Gender;
                AddedAt = fields.AddedAt;
                UpdatedAt = fields.UpdatedAt;
                BirthDate = fields.BirthDate;
                ShootDate = fields.ShootDate;
                FileHash = fields.FileHash;
                ScaledFileHash = fields.ScaledFileHash;
                Ethnicities = fields.Ethnicities;
                UseCount = fields.UseCount;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void PersistData(BinaryWriter writer)
            {
                // Writes the GUID as its 16 raw bytes, which UnpersistData reads back with
                // ReadBytes(16).
                writer.Write(ID.ToByteArray());
                // Type is stored as one byte and read back without a sign cast, so only values 0
                // to 255 survive the round trip.
                writer.Write((byte)Type);
                writer.WriteString(FileOrigPath);
                writer.WriteString(Name);
                writer.Write((byte)Enhanced);
                writer.Write((byte)Gender);
                // ToBinary keeps the DateTimeKind, and DateTime.FromBinary on load restores both
                // the ticks and the kind.
                writer.Write(AddedAt.ToBinary());
                // An unset date is written as the long 0. A set date whose ToBinary is also 0
                // (DateTime.MinValue with Unspecified kind) is therefore indistinguishable from an
                // unset one and comes back as null.
                if (UpdatedAt.HasValue)
                    writer.Write(UpdatedAt.Value.ToBinary());
                else
                    writer.Write((long)0);
                if (BirthDate.HasValue)
                    writer.Write(BirthDate.Value.ToBinary());
                else
                    writer.Write((long)0);
                if (ShootDate.HasValue)
                    writer.Write(ShootDate.Value.ToBinary());
                else
                    writer.Write((long)0);
                // Hashes go through WriteByteArray and come back through ReadByteArray, so both
                // helpers must agree on how the length and an absent array are encoded.
                writer.WriteByteArray(FileHash);
                writer.WriteByteArray(ScaledFileHash);
                // The list is written as a count followed by that many ints. Ethnicities must not
                // be null here; the Ethnicity setter always stores a list, never null.
                writer.Write(Ethnicities.Count);
                for (int i = 0; i < Ethnicities.Count; i++)
                    writer.Write(Ethnicities[i]);
                writer.Write(UseCount);
            }

            /// <summary>
            /// Reads the fields in PersistData's order; a 0 date long comes back as null.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool UnpersistData(BinaryReader reader, int persistID)
            {
                ID = new Guid(reader.ReadBytes(16));
                Type = (ReleaseType)reader.ReadByte();
                FileOrigPath = reader.ReadNullableString();
                Name = reader.ReadNullableString();
                // Enhanced and Gender use -1 for Undefined, which went out as the byte 255.
                Enhanced = (ReleaseEnhanced)(sbyte)reader.ReadByte();
                Gender = (ReleaseGender)(sbyte)reader.ReadByte();
                AddedAt = DateTime.FromBinary(reader.ReadInt64());
                UpdatedAt = reader.ReadZeroNullableDateTime();
                BirthDate = reader.ReadZeroNullableDateTime();
                ShootDate = reader.ReadZeroNullableDateTime();
                FileHash = reader.ReadByteArray();
                ScaledFileHash = reader.ReadByteArray();
                int count = reader.ReadInt32();
                // A negative count can only mean damaged or misaligned data, so loading stops with
                // false. The fields read before this point have already been overwritten by then.
                if (count < 0)
                    return false;
                // The list is rebuilt with the stored count as its capacity, then filled entry by
                // entry.
                Ethnicities = new List<int>(count);
                for (int i = 0; i < count; i++)
                    Ethnicities.Add(reader.ReadInt32());
                UseCount = reader.ReadInt32();
                return true;
            }
        }

        /// <summary>
        /// Each Release owns exactly one field record. The copy constructor fills this record in
        /// place rather than replacing it.
        /// </summary>
        protected ReleaseFields _this = new ReleaseFields();
        /// <summary>
        /// May be null. ErrorCount treats null as zero errors.
        /// </summary>
        public ReleaseErrors Errors;

        public const ReleaseType DefaultType = ReleaseType.Model;
        public const ReleaseEnhanced DefaultEnhanced = ReleaseEnhanced.Undefined;
        public const ReleaseGender DefaultGender = ReleaseGender.Undefined;

        /// <summary>
        /// This value lives only in memory; PersistData never writes it.
        /// </summary>
        public string StorageUrl;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Release() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Release(Release srcRelease)
        {
            // The ID is copied too, so the copy counts as the same release in any collection keyed
            // by ID. As in the ReleaseFields copy, the hash arrays and the Ethnicities list are
            // shared by reference. Errors and StorageUrl are left at their defaults.
            _this.ID = srcRelease._this.ID;
            _this.Type = srcRelease._this.Type;
            _this.FileOrigPath = srcRelease._this.FileOrigPath;
            _this.Name = srcRelease._this.Name;
            _this.Enhanced = srcRelease._this.Enhanced;
            _this.Gender = srcRelease._this.Gender;
            _this.AddedAt = srcRelease._this.AddedAt;
            _this.UpdatedAt = srcRelease._this.UpdatedAt;
            _this.BirthDate = srcRelease._this.BirthDate;
            _this.ShootDate = srcRelease._this.ShootDate;
            _this.FileHash = srcRelease._this.FileHash;
            _this.ScaledFileHash = srcRelease._this.ScaledFileHash;
            _this.Ethnicities = srcRelease._this.Ethnicities;
            _this.UseCount = srcRelease._this.UseCount;
        }

        public Guid ID { [MethodImpl(MethodImplOptions.NoInlining)] get => _this.ID; [MethodImpl(MethodImplOptions.NoInlining)] set => _this.ID = value; }
        public ReleaseType Type { [MethodImpl(MethodImplOptions.NoInlining)] get => _this.Type; [MethodImpl(MethodImplOptions.NoInlining)] set => _this.Type = value; }
        /// <summary>
        /// FilePath is the public name for the stored FileOrigPath, which is also what URL returns.
        /// </summary>
        public string FilePath { [MethodImpl(MethodImplOptions.NoInlining)] get => _this.FileOrigPath; [MethodImpl(MethodImplOptions.NoInlining)] set => _this.FileOrigPath = value; }
        public string Name { [MethodImpl(MethodImplOptions.NoInlining)] get => _this.Name; [MethodImpl(MethodImplOptions.NoInlining)] set => _this.Name = value; }
        public ReleaseGender Gender { [MethodImpl(MethodImplOptions.NoInlining)] get => _this.Gender; [MethodImpl(MethodImplOptions.NoInlining)] set => _this.Gender = value; }
        public ReleaseEnhanced Enhanced { [MethodImpl(MethodImplOptions.NoInlining)] get => _this.Enhanced; [MethodImpl(MethodImplOptions.NoInlining)] set => _this.Enhanced = value; }
        public DateTime AddedAt { [MethodImpl(MethodImplOptions.NoInlining)] get => _this.AddedAt; [MethodImpl(MethodImplOptions.NoInlining)] set => _this.AddedAt = value; }
        public DateTime? UpdatedAt { [MethodImpl(MethodImplOptions.NoInlining)] get => _this.UpdatedAt; [MethodImpl(MethodImplOptions.NoInlining)] set => _this.UpdatedAt = value; }
        public DateTime? BirthDate { [MethodImpl(MethodImplOptions.NoInlining)] get => _this.BirthDate; [MethodImpl(MethodImplOptions.NoInlining)] set => _this.BirthDate = value; }
        public DateTime? ShootDate { [MethodImpl(MethodImplOptions.NoInlining)] get => _this.ShootDate; [MethodImpl(MethodImplOptions.NoInlining)] set => _this.ShootDate = value; }
        public byte[] FileHash { [MethodImpl(MethodImplOptions.NoInlining)] get => _this.FileHash; [MethodImpl(MethodImplOptions.NoInlining)] set => _this.FileHash = value; }
        public byte[] ScaledFileHash { [MethodImpl(MethodImplOptions.NoInlining)] get => _this.ScaledFileHash; [MethodImpl(MethodImplOptions.NoInlining)] set => _this.ScaledFileHash = value; }
        public List<int> Ethnicities { [MethodImpl(MethodImplOptions.NoInlining)] get => _this.Ethnicities; [MethodImpl(MethodImplOptions.NoInlining)] set => _this.Ethnicities = value; }
        public int UseCount { [MethodImpl(MethodImplOptions.NoInlining)] get => _this.UseCount; [MethodImpl(MethodImplOptions.NoInlining)] set => _this.UseCount = value; }
        /// <summary>
        /// Counts the assets that reference this release now. Any exception is logged and yields
        /// 0, so a failure shows as 0 and is not passed to the UI.
        /// </summary>
        public int LiveUseCount
        {
            // The count comes from a full pass over all assets on every read. An asset counts when
            // its ReleaseRefs holds an entry for this ID, and an asset whose ReleaseRefs is null
            // does not count. The stored UseCount field is never consulted.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                int liveUseCount = 0;
                try
                {
                    // AsList is a snapshot, so a concurrent write cannot change it during the Count.
                    liveUseCount = App.CUR.Assets.AsList.Count(u => u.ReleaseRefs?[ID] != null);
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"Error when calculating Release.LiveUseCount: {ex.Message}");
                }
                return liveUseCount;
            }
        }

        /// <summary>
        /// No asset in this model is highlighted, so no release is either.
        /// </summary>
        public bool IsHighlighted { [MethodImpl(MethodImplOptions.NoInlining)] get => false; }

        /// <summary>
        /// Returns the thumb path string even when no file exists there; ThumbsExist is the check
        /// for that.
        /// </summary>
        public object Thumb { [MethodImpl(MethodImplOptions.NoInlining)] get => LargeThumbFilePath; }
        /// <summary>
        /// Any type other than Model is shown as "Property".
        /// </summary>
        public string TypeStr { [MethodImpl(MethodImplOptions.NoInlining)] get => _this.Type == ReleaseType.Model ? "Model" : "Property"; }
        /// <summary>
        /// Takes the first character of the enum member's name, and gives an empty string for
        /// Undefined.
        /// </summary>
        public string GenderStr { [MethodImpl(MethodImplOptions.NoInlining)] get => _this.Gender == ReleaseGender.Undefined ? "" : _this.Gender.ToString().Substring(0, 1); }
        /// <summary>
        /// Yes maps to "Enhanced", No to "Not Enhanced", and Undefined to an empty string.
        /// </summary>
        public string EnhancedStr { [MethodImpl(MethodImplOptions.NoInlining)] get => _this.Enhanced == ReleaseEnhanced.Yes ? "Enhanced" : _this.Enhanced == ReleaseEnhanced.No ? "Not Enhanced" : ""; }
        public int ErrorCount { [MethodImpl(MethodImplOptions.NoInlining)] get => this.Errors?.ErrorCount ?? 0; }
        public string ErrorCountStr { [MethodImpl(MethodImplOptions.NoInlining)] get => ErrorCount == 0 ? "" : ErrorCount.ToString(); }
        /// <summary>
        /// When there are no errors the image is null, so no icon shows for a release without
        /// errors.
        /// </summary>
        public object ErrorCountImg { [MethodImpl(MethodImplOptions.NoInlining)] get => ErrorCount == 0 ? null : AppConsts.ErrorIconResName; }
        /// <summary>
        /// The MIME type is looked up from the extension of the stored file path.
        /// </summary>
        public string MimeType { [MethodImpl(MethodImplOptions.NoInlining)] get => GetMimeTypeForFileExtension(_this.FileOrigPath); }
        public object TypeImg { [MethodImpl(MethodImplOptions.NoInlining)] get => _this.Type == ReleaseType.Model ? ModelIconResName : PropertyIconResName; }
        /// <summary>
        /// IsHighlighted is always false, so this always yields the dimmed icon and SelectedStr
        /// always yields the second text.
        /// </summary>
        public object SelectedImg { [MethodImpl(MethodImplOptions.NoInlining)] get => IsHighlighted ? SelectedIconGreenResName : SelectedIconDimmedResName; }
        public object SelectedStr { [MethodImpl(MethodImplOptions.NoInlining)] get => IsHighlighted ? "Model assigned to all checked Media assets" : "Models not assigned to any checked Media asset"; }
        /// <summary>
        /// File.Exists also returns false for a path it cannot check, so a missing thumb and an
        /// unusable path look the same here.
        /// </summary>
        public bool ThumbsExist { [MethodImpl(MethodImplOptions.NoInlining)] get => File.Exists(LargeThumbFilePath); }
        public string FileName { [MethodImpl(MethodImplOptions.NoInlining)] get => Path.GetFileName(_this.FileOrigPath); }

        /// <summary>
        /// A release's place is its file.
        /// </summary>
        public override string URL => FilePath;

        /// <summary>
        /// The large thumb path is built from the per-user data folder (Env.RootPath) plus the
        /// release ID, so it stays the same for as long as the ID does.
        /// </summary>
        public string LargeThumbFilePath
        {
            // The path is built by plain string formatting, with a '/' before the ID. Its
            // directory part, RootPath plus ReleaseDataFolderSuffix, is the folder that Delete
            // cleans and that Releases.Add creates.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => $"{Env.RootPath}{ReleaseDataFolderSuffix}/{ID}{LargeThumbFileSuffix}";
        }

        /// <summary>
        /// Only Yes counts as true; both No and Undefined give false.
        /// </summary>
        public bool EnhancedAsBool { [MethodImpl(MethodImplOptions.NoInlining)] get => Enhanced == ReleaseEnhanced.Yes; }
        public object EnhancedImg { [MethodImpl(MethodImplOptions.NoInlining)] get => EnhancedAsBool ? EnhancedIconOnResName : EnhancedIconOffResName; }

        /// <summary>
        /// Removes this release's thumb file, then deletes every empty directory under the release
        /// thumbs folder, including ones left by other releases.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Delete()
        {
            // Delete thumb file:
            if (File.Exists(LargeThumbFilePath))
                File.Delete(LargeThumbFilePath);

            // Delete nested empty dirs too:
            string baseFolderPath = Path.GetDirectoryName(LargeThumbFilePath);
            // If the thumbs folder does not exist, there is nothing to clean.
            if (!Directory.Exists(baseFolderPath))
                return;
            // Every nested directory is listed up front, at any depth. The thumbs folder itself is
            // never deleted, only directories beneath it.
            string[] dirs = Directory.GetDirectories(baseFolderPath, "*", SearchOption.AllDirectories);
            foreach (string dir in dirs)
            {
                // A directory is removed only when it holds neither files nor subdirectories at
                // the moment it is visited.
                string[] files = Directory.GetFiles(dir);
                string[] subDirs = Directory.GetDirectories(dir);
                if (files.Length == 0 && subDirs.Length == 0)
                    Directory.Delete(dir);
            }
        }

        /// <summary>
        /// The whole binary layout is delegated to the field record so that writing and reading
        /// stay in one place.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void PersistData(BinaryWriter writer) => _this.PersistData(writer);

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override bool UnpersistData(BinaryReader reader, int persistID)
        {
            return _this.UnpersistData(reader, persistID);
        }

        #region IReleaseErrors
        /// <summary>
        /// The error checker refers to a release by its Name.
        /// </summary>
        string IReleaseErrors.ModelName { [MethodImpl(MethodImplOptions.NoInlining)] get => Name; }

        /// <summary>
        /// Only a model release needs a birth date; a property release has none.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IReleaseErrors.BirthDate_NullError() => Type == ReleaseType.Model && !BirthDate.HasValue;

        /// <summary>
        /// True when the birth date falls on or after the shooting date (or after today when no
        /// shooting date is set).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IReleaseErrors.BirthDate_InPastOrFuture() => Type == ReleaseType.Model && BirthDate.HasValue && BirthDate.Value.Date >= (ShootDate ?? DateTime.Now).Date;

        /// <summary>
        /// This check applies to every release type, unlike the birth date checks, which apply to
        /// model releases only.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IReleaseErrors.Enhanced_UndefinedError() => Enhanced == ReleaseEnhanced.Undefined;

        /// <summary>
        /// Dates are formatted as yyyy-MM-dd, and an unset date gives an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        string IReleaseErrors.GetBirthdateString() => BirthDate?.ToString("yyyy-MM-dd") ?? "";

        [MethodImpl(MethodImplOptions.NoInlining)]
        string IReleaseErrors.GetShootingDateString() => ShootDate?.ToString("yyyy-MM-dd") ?? "";

        /// <summary>
        /// Counts at most one birth date error (missing wins over misplaced, as in ReleaseErrors)
        /// plus the enhanced error.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        int IReleaseErrors.ErrorCount()
        {
            // The checks are explicit interface members, so they can only be called through an
            // IReleaseErrors reference.
            IReleaseErrors model = this;
            int count = 0;
            // Worked example: a model release with no birth date and Enhanced set to Undefined
            // gives 1 + 1 = 2. The same release with a valid birth date gives 1.
            if (model.BirthDate_NullError() || model.BirthDate_InPastOrFuture())
                count++;
            if (model.Enhanced_UndefinedError())
                count++;
            return count;
        }
        #endregion IReleaseErrors

        /// <summary>
        /// The values the release form offers for each choice; an ethnicity is its index in
        /// EthnicityEntries.
        /// </summary>
        public static System.Collections.IList TypeValues => Enum.GetValues<ReleaseType>();
        /// <summary>
        /// Each list holds the enum's defined values in the order Enum.GetValues returns them.
        /// </summary>
        public static System.Collections.IList EnhancedValues => Enum.GetValues<ReleaseEnhanced>();
        public static System.Collections.IList GenderValues => Enum.GetValues<ReleaseGender>();
        /// <summary>
        /// With the 23 entries below this is the list 0 through 22, one int per table row.
        /// </summary>
        public static System.Collections.IList EthnicityValues => Enumerable.Range(0, EthnicityEntries.Count).ToList();

        /// <summary>
        /// The release's first ethnicity (an index in EthnicityEntries), or null; setting makes it
        /// the only one.
        /// </summary>
        public int? Ethnicity
        {
            // Only the first stored index is shown. Any further entries are ignored here, and an
            // empty or null list reads as null.
            get => Ethnicities != null && Ethnicities.Count > 0 ? Ethnicities[0] : null;
            // Setting replaces the list object rather than changing it. Another release still
            // sharing the old list through the copy constructor keeps its previous value.
            set => Ethnicities = value == null ? new List<int>() : new List<int> { value.Value };
        }

        /// <summary>
        /// Names come out in table order, so position i matches the stored index i.
        /// </summary>
        public static IEnumerable<string> EthnicityUINames { [MethodImpl(MethodImplOptions.NoInlining)] get => EthnicityEntries.Select(e => e.NameForUI); }
        /// <summary>
        /// Stored Ethnicities hold positions in this list. New rows may only be appended;
        /// inserting, reordering or removing rows changes what data already saved means. Some rows
        /// share a color or a short code.
        /// </summary>
        public static List<EthnicityEntry> EthnicityEntries = new List<EthnicityEntry>
        {
            new EthnicityEntry("Warm White", "Whi", "W", new ColorMine.ColorSpaces.Rgb() { R = 238, G = 203, B = 173 }),
            new EthnicityEntry("Cool White", "Whi", "C", new ColorMine.ColorSpaces.Rgb() { R = 245, G = 214, B = 202 }),
            new EthnicityEntry("Light Asian", "Asi", "L", new ColorMine.ColorSpaces.Rgb() { R = 245, G = 214, B = 202 }),
            new EthnicityEntry("Asian", "Asi", "", new ColorMine.ColorSpaces.Rgb() { R = 240, G = 184, B = 160 }),
            new EthnicityEntry("Tanned Asian", "Asi", "T", new ColorMine.ColorSpaces.Rgb() { R = 240, G = 184, B = 160 }),
            new EthnicityEntry("Svelte", "Sve", "", new ColorMine.ColorSpaces.Rgb() { R = 191, G = 140, B = 108 }),
            new EthnicityEntry("Tan", "Tan", "", new ColorMine.ColorSpaces.Rgb() { R = 191, G = 140, B = 108 }),
            new EthnicityEntry("Mediterranean", "Med", "", new ColorMine.ColorSpaces.Rgb() { R = 166, G = 117, B = 79 }),
            new EthnicityEntry("Ebony", "Ebo", "", new ColorMine.ColorSpaces.Rgb() { R = 146, G = 103, B = 67 }),
            new EthnicityEntry("Black Nubian", "Bla", "N", new ColorMine.ColorSpaces.Rgb() { R = 146, G = 103, B = 67 }),
            new EthnicityEntry("Black Venezuelan", "Bla", "V", new ColorMine.ColorSpaces.Rgb() { R = 161, G = 109, B = 63 }),
            new EthnicityEntry("Black Tanned", "Bla", "T", new ColorMine.ColorSpaces.Rgb() { R = 191, G = 140, B = 108 }),
            new EthnicityEntry("Black Danned Right", "Dar", "T", new ColorMine.ColorSpaces.Rgb() { R = 108, G = 68, B = 35 }),
            new EthnicityEntry("Indigenous Indian", "Ind", "", new ColorMine.ColorSpaces.Rgb() { R = 136, G = 98, B = 61 }),
            new EthnicityEntry("Canadian Indian", "Ind", "C", new ColorMine.ColorSpaces.Rgb() { R = 216, G = 187, B = 164 }),
            new EthnicityEntry("Arabian", "Ara", "", new ColorMine.ColorSpaces.Rgb() { R = 128, G = 90, B = 58 }),
            new EthnicityEntry("North Indian", "Ind", "N", new ColorMine.ColorSpaces.Rgb() { R = 136, G = 98, B = 61 }),
            new EthnicityEntry("Bengali Indian", "Ind", "B", new ColorMine.ColorSpaces.Rgb() { R = 174, G = 124, B = 83 }),
            new EthnicityEntry("White", "Whi", "", new ColorMine.ColorSpaces.Rgb() { R = 223, G = 187, B = 158 }),
            new EthnicityEntry("Regular White", "Whi", "", new ColorMine.ColorSpaces.Rgb() { R = 223, G = 187, B = 158 }),
            new EthnicityEntry("European", "Eur", "", new ColorMine.ColorSpaces.Rgb() { R = 224, G = 182, B = 149 }),
            new EthnicityEntry("Russian", "Rus", "", new ColorMine.ColorSpaces.Rgb() { R = 227, G = 215, B = 217 }),
            new EthnicityEntry("Ukraine", "Ukr", "", new ColorMine.ColorSpaces.Rgb() { R = 211, G = 156, B = 104 }),
        };
    }
}
