/*
 * A brief keeps all its data in one BriefFields object (_this) and shows it through pass-through
 * properties, so copying a brief means copying that object. BriefFields packs seven yes/no values
 * into one bit field and writes and reads the brief as a fixed-order binary record; Brief's
 * PersistData and UnpersistData forward to it. ReadFromESP overwrites the server-supplied fields
 * from a FIR_Brief and leaves the local ones alone. The remaining members work out display values
 * (status, media type text, Yes/No strings, grid images, thumbnail path) from those fields and the
 * current time. Delete removes the brief together with its batches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

using System.IO;

namespace EldaTro.Shared
    {
    #pragma warning disable 0659

    public partial class Brief : PersistableObject
        {
        /// <summary>
        /// Holds every stored value of a brief. It is nested and protected, so only Brief and types
        /// derived from it can see it.
        /// </summary>
        protected class BriefFields
            {
            /// <summary>
            /// Bit field behind the seven boolean properties below. Each Flag_ constant is a
            /// different power of two (1 to 64), so no two flags share a bit.
            /// </summary>
            protected int Flags;

            protected const int Flag_IsStills			= 1;
            protected const int Flag_IsVideo			= 2;
            protected const int Flag_IsIllustration		= 4;
            protected const int Flag_AlwaysNeeded		= 8;
            protected const int Flag_NegativeDaysRemaining = 16;
            protected const int Flag_ExclusivesOnly		= 32;
            protected const int Flag_Interested			= 64;

            /// <summary>
            /// ID is local to this app: ReadFromESP never sets it, and PersistData writes it as
            /// text.
            /// </summary>
            public Guid ID;
            public string ESPID;
            public int ESPOldID;
            public int ESPParentID;
            public string MEID;
            public BriefType Type;
            public string Title;
            public string TitleInEnglish;
            public string Headline;
            public string Body;
            public string ExampleImages;
            public string Regions;
            public ModelType ModelType;
            public string ThumbUrl;
            public Keywords Keywords;
            public int RewardPoints;

            public DateTime AddedAt;
            /// <summary>
            /// The three nullable dates are written with a variable width in the record (see
            /// ReadVariableWidthDate). AddedAt is not written at all.
            /// </summary>
            public Nullable<DateTime> UpdatedAt;
            public Nullable<DateTime> StartsAt;
            public Nullable<DateTime> ExpiresAt;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void CoreFlagUpdate(bool value, int mask)
                {
                // Sets or clears every bit in mask at once and leaves the other bits as they are.
                // For example, Flags 1 with value true and mask 4 gives 5; Flags 5 with value
                // false and mask 1 gives 4.
                Flags = value ? (Flags | mask) : (Flags & ~mask);
                }
            public bool IsStills					{ [MethodImpl(MethodImplOptions.NoInlining)] get { return (Flags & Flag_IsStills) != 0; } [MethodImpl(MethodImplOptions.NoInlining)] set { CoreFlagUpdate(value, Flag_IsStills); } }
            public bool IsVideo						{ [MethodImpl(MethodImplOptions.NoInlining)] get { return (Flags & Flag_IsVideo) != 0; } [MethodImpl(MethodImplOptions.NoInlining)] set { CoreFlagUpdate(value, Flag_IsVideo); } }
            public bool IsIllustration				{ [MethodImpl(MethodImplOptions.NoInlining)] get { return (Flags & Flag_IsIllustration) != 0; } [MethodImpl(MethodImplOptions.NoInlining)] set { CoreFlagUpdate(value, Flag_IsIllustration); } }
            public bool AlwaysNeeded				{ [MethodImpl(MethodImplOptions.NoInlining)] get { return (Flags & Flag_AlwaysNeeded) != 0; } [MethodImpl(MethodImplOptions.NoInlining)] set { CoreFlagUpdate(value, Flag_AlwaysNeeded); } }
            public bool NegativeDaysRemaining		{ [MethodImpl(MethodImplOptions.NoInlining)] get { return (Flags & Flag_NegativeDaysRemaining) != 0; } [MethodImpl(MethodImplOptions.NoInlining)] set { CoreFlagUpdate(value, Flag_NegativeDaysRemaining); } }
            public bool ExclusivesOnly				{ [MethodImpl(MethodImplOptions.NoInlining)] get { return (Flags & Flag_ExclusivesOnly) != 0; } [MethodImpl(MethodImplOptions.NoInlining)] set { CoreFlagUpdate(value, Flag_ExclusivesOnly); } }
            public bool Interested					{ [MethodImpl(MethodImplOptions.NoInlining)] get { return (Flags & Flag_Interested) != 0; } [MethodImpl(MethodImplOptions.NoInlining)] set { CoreFlagUpdate(value, Flag_Interested); } }

            /// <summary>
            /// Reads true if either the Interested bit or the ExclusivesOnly bit is set. Writing it
            /// sets or clears both bits together. With Flags 32 (ExclusivesOnly only) it reads true
            /// while Interested reads false; setting it false then clears both.
            /// </summary>
            public bool CoreInterested				{ [MethodImpl(MethodImplOptions.NoInlining)] get { return (Flags & (Flag_Interested|Flag_ExclusivesOnly)) != 0; } [MethodImpl(MethodImplOptions.NoInlining)] set { CoreFlagUpdate(value, Flag_Interested|Flag_ExclusivesOnly); } }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public BriefFields()
                {
                // Strings start empty and Keywords exists, since PersistData writes them as they are.
                ESPID = string.Empty;
                MEID = string.Empty;
                Title = string.Empty;
                TitleInEnglish = string.Empty;
                Headline = string.Empty;
                Body = string.Empty;
                ExampleImages = string.Empty;
                Regions = string.Empty;
                ThumbUrl = string.Empty;
                // A fresh Keywords object, so PersistData can call Keywords.ToString on a
                // brand-new brief.
                Keywords = new Keywords();
                }
            [MethodImpl(MethodImplOptions.NoInlining)]
            public BriefFields(BriefFields fields)
                {
                // Flags is copied as a whole, so all seven booleans carry over in one step.
                Flags					= fields.Flags;

                ID						= fields.ID;
                ESPID					= fields.ESPID;
                ESPOldID				= fields.ESPOldID;
                ESPParentID				= fields.ESPParentID;
                MEID					= fields.MEID;
                Type					= fields.Type;
                Title					= fields.Title;
                TitleInEnglish			= fields.TitleInEnglish;
                Headline				= fields.Headline;
                Body					= fields.Body;
                ExampleImages			= fields.ExampleImages;
                Regions					= fields.Regions;
                ModelType				= fields.ModelType;
                ThumbUrl				= fields.ThumbUrl;
                Keywords				= fields.Keywords;
                RewardPoints			= fields.RewardPoints;

                AddedAt					= fields.AddedAt;
                UpdatedAt				= fields.UpdatedAt;
                StartsAt				= fields.StartsAt;
                ExpiresAt				= fields.ExpiresAt;
                }
            /// <summary>
            /// The order of writes is the file format. UnpersistData reads the same sequence, so
            /// adding, removing or moving a write here needs the same change there, or every later
            /// field is read from the wrong bytes.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
			public void PersistData(BinaryWriter writer)
                {
                // Only four flags come first. ExclusivesOnly, NegativeDaysRemaining and Interested
                // are written further down, each at its own fixed position.
                writer.Write(IsStills);
                writer.Write(IsVideo);
                writer.Write(IsIllustration);
                writer.Write(AlwaysNeeded);

                // The Guid is written as text. UnpersistData rejects the record if this text does
                // not parse back.
                writer.Write(ID.ToString());
                writer.Write(ESPID);
                writer.Write(ESPParentID);

                // The type is written as its int value; an unset type is Undefined (0), so a
                // reader always finds an int in this position.
                writer.Write((int)Type);

                writer.Write(Title);

                writer.Write((int)ModelType);

                writer.Write(ThumbUrl);
                writer.Write(MEID);
                writer.Write(Headline);
                writer.Write(Body);
                writer.Write(ExampleImages);
                // The keywords go in as one string. UnpersistData splits it on commas to rebuild
                // the list.
                writer.Write(Keywords.ToString());
                
                // An absent date takes 4 bytes and a present one takes 8, so records have no fixed
                // length and can only be read in sequence.
                if (UpdatedAt != null)
                    writer.Write(((DateTime)UpdatedAt).ToBinary());
                else
                    writer.Write((int)0);

                writer.Write(ExclusivesOnly);
                writer.Write(RewardPoints);
                
                if (StartsAt != null)
                    writer.Write(((DateTime)StartsAt).ToBinary());
                else
                    writer.Write((int)0);

                if (ExpiresAt != null)
                    writer.Write(((DateTime)ExpiresAt).ToBinary());
                else
                    writer.Write((int)0);

                writer.Write(NegativeDaysRemaining);
                writer.Write(Interested);
                }
            /// <summary>
            /// Reads the record PersistData wrote, in the same order. The fields PersistData skips
            /// (TitleInEnglish, Regions, ESPOldID, AddedAt) keep their current values.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
			public bool UnpersistData(BinaryReader reader, int persistID)
                {
                IsStills				= reader.ReadBoolean();
                IsVideo					= reader.ReadBoolean();
                IsIllustration			= reader.ReadBoolean();
                AlwaysNeeded			= reader.ReadBoolean();

                // If the Guid does not parse, the four flags above have already been overwritten,
                // the remaining fields keep their old values, and the caller gets only false.
                if (!Guid.TryParse(reader.ReadString(), out ID))
                    return false;
                ESPID					= reader.ReadString();
                ESPParentID				= reader.ReadInt32();
                Type					= (BriefType)reader.ReadInt32();
                Title					= reader.ReadString();
                ModelType				= (ModelType)reader.ReadInt32();
                ThumbUrl				= reader.ReadString();
                MEID					= reader.ReadString();
                Headline				= reader.ReadString();
                Body					= reader.ReadString();
                ExampleImages			= reader.ReadString();

                // A fresh list replaces the old one, so stored and existing keywords are never
                // merged. An empty stored string still gives one empty entry from Split, and that
                // entry is passed to Add.
                Keywords				= new Keywords();
                foreach (string keyword in reader.ReadString().Split(','))
                    Keywords.Add(keyword);

                // Each date is read through the helper below, in the same place PersistData wrote
                // it.
                UpdatedAt				= ReadVariableWidthDate(reader);
                ExclusivesOnly			= reader.ReadBoolean();
                RewardPoints			= reader.ReadInt32();
                StartsAt				= ReadVariableWidthDate(reader);
                ExpiresAt				= ReadVariableWidthDate(reader);

                NegativeDaysRemaining	= reader.ReadBoolean();
                Interested				= reader.ReadBoolean();
                return true;
                }

            /// <summary>
            /// Counterpart of the date writes above: a missing date is a 4-byte int 0, a present one
            /// an 8-byte ToBinary long. The low 4 bytes of the long come first, so a zero int is
            /// taken as "no date"; a date whose low 32 bits are all zero cannot be told apart
            /// from that and would be misread.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private static Nullable<DateTime> ReadVariableWidthDate(BinaryReader reader)
                {
                // Example: a date whose ToBinary value is 0x0000000100000005 was written as 8
                // little-endian bytes. The first uint read is 5, which is not zero, so the next
                // int (1) is read and (1 << 32) | 5 rebuilds the long.
                uint low = reader.ReadUInt32();
                if (low == 0)
                    return null;
                // high is a long before the shift, so shifting by 32 moves it into the upper half
                // instead of being cut short as an int shift would be.
                long high = reader.ReadInt32();
                return DateTime.FromBinary((high << 32) | low);
                }
            }
        #region Properties

        /// <summary>
        /// Each property in this region reads or writes the member of the same name on _this and
        /// adds no checks or events.
        /// </summary>
        public Guid						ID																{ [MethodImpl(MethodImplOptions.NoInlining)] get { return _this.ID; } [MethodImpl(MethodImplOptions.NoInlining)] set { _this.ID = value; } }
        public string					ESPID															{ [MethodImpl(MethodImplOptions.NoInlining)] get { return _this.ESPID; } [MethodImpl(MethodImplOptions.NoInlining)] set { _this.ESPID = value; } }
        public int						ESPParentID														{ [MethodImpl(MethodImplOptions.NoInlining)] get { return _this.ESPParentID; } [MethodImpl(MethodImplOptions.NoInlining)] set { _this.ESPParentID = value; } }
        public string					MEID															{ [MethodImpl(MethodImplOptions.NoInlining)] get { return _this.MEID; } [MethodImpl(MethodImplOptions.NoInlining)] set { _this.MEID = value; } }

        public BriefType				Type															{ [MethodImpl(MethodImplOptions.NoInlining)] get { return _this.Type; } [MethodImpl(MethodImplOptions.NoInlining)] set { _this.Type = value; } }

        public string					Title															{ [MethodImpl(MethodImplOptions.NoInlining)] get { return _this.Title; } [MethodImpl(MethodImplOptions.NoInlining)] set { _this.Title = value; } }
        public string					TitleInEnglish													{ [MethodImpl(MethodImplOptions.NoInlining)] get { return _this.TitleInEnglish; } [MethodImpl(MethodImplOptions.NoInlining)] set { _this.TitleInEnglish = value; } }
        public string					Headline														{ [MethodImpl(MethodImplOptions.NoInlining)] get { return _this.Headline; } [MethodImpl(MethodImplOptions.NoInlining)] set { _this.Headline = value; } }
        public string					Body															{ [MethodImpl(MethodImplOptions.NoInlining)] get { return _this.Body; } [MethodImpl(MethodImplOptions.NoInlining)] set { _this.Body = value; } }
        public string					ExampleImages													{ [MethodImpl(MethodImplOptions.NoInlining)] get { return _this.ExampleImages; } [MethodImpl(MethodImplOptions.NoInlining)] set { _this.ExampleImages = value; } }
        public string					Regions															{ [MethodImpl(MethodImplOptions.NoInlining)] get { return _this.Regions; } [MethodImpl(MethodImplOptions.NoInlining)] set { _this.Regions = value; } }

        /// <summary>
        /// No setter here: callers change the keywords through the returned object, and a new list
        /// arrives only via UnpersistData or ReadFromESP.
        /// </summary>
        public Keywords					Keywords														{ [MethodImpl(MethodImplOptions.NoInlining)] get { return _this.Keywords; } }

        public ModelType				ModelType														{ [MethodImpl(MethodImplOptions.NoInlining)] get { return _this.ModelType; } [MethodImpl(MethodImplOptions.NoInlining)] set { _this.ModelType = value; } }
        public string					ThumbUrl														{ [MethodImpl(MethodImplOptions.NoInlining)] get { return _this.ThumbUrl; } [MethodImpl(MethodImplOptions.NoInlining)] set { _this.ThumbUrl = value; } }

        public DateTime					AddedAt															{ [MethodImpl(MethodImplOptions.NoInlining)] get { return _this.AddedAt; } [MethodImpl(MethodImplOptions.NoInlining)] set { _this.AddedAt = value; } }
        public Nullable<DateTime>		UpdatedAt														{ [MethodImpl(MethodImplOptions.NoInlining)] get { return _this.UpdatedAt; } [MethodImpl(MethodImplOptions.NoInlining)] set { _this.UpdatedAt = value; } }
        public Nullable<DateTime>		StartsAt														{ [MethodImpl(MethodImplOptions.NoInlining)] get { return _this.StartsAt; } [MethodImpl(MethodImplOptions.NoInlining)] set { _this.StartsAt = value; } }
        public Nullable<DateTime>		ExpiresAt														{ [MethodImpl(MethodImplOptions.NoInlining)] get { return _this.ExpiresAt; } [MethodImpl(MethodImplOptions.NoInlining)] set { _this.ExpiresAt = value; } }

        public bool						IsStills														{ [MethodImpl(MethodImplOptions.NoInlining)] get { return _this.IsStills; } [MethodImpl(MethodImplOptions.NoInlining)] set { _this.IsStills = value; } }
        public bool						IsVideo															{ [MethodImpl(MethodImplOptions.NoInlining)] get { return _this.IsVideo; } [MethodImpl(MethodImplOptions.NoInlining)] set { _this.IsVideo = value; } }
        public bool						IsIllustration													{ [MethodImpl(MethodImplOptions.NoInlining)] get { return _this.IsIllustration; } [MethodImpl(MethodImplOptions.NoInlining)] set { _this.IsIllustration = value; } }
        public bool						AlwaysNeeded													{ [MethodImpl(MethodImplOptions.NoInlining)] get { return _this.AlwaysNeeded; } [MethodImpl(MethodImplOptions.NoInlining)] set { _this.AlwaysNeeded = value; } }
        public bool						NegativeDaysRemaining											{ [MethodImpl(MethodImplOptions.NoInlining)] get { return _this.NegativeDaysRemaining; } [MethodImpl(MethodImplOptions.NoInlining)] set { _this.NegativeDaysRemaining = value; } }
        public bool						ExclusivesOnly													{ [MethodImpl(MethodImplOptions.NoInlining)] get { return _this.ExclusivesOnly; } [MethodImpl(MethodImplOptions.NoInlining)] set { _this.ExclusivesOnly = value; } }
        public bool						Interested														{ [MethodImpl(MethodImplOptions.NoInlining)] get { return _this.Interested; } [MethodImpl(MethodImplOptions.NoInlining)] set { _this.Interested = value; } }
        public int						RewardPoints													{ [MethodImpl(MethodImplOptions.NoInlining)] get { return _this.RewardPoints; } [MethodImpl(MethodImplOptions.NoInlining)] set { _this.RewardPoints = value; } }

        /// <summary>
        /// Writing this also changes Interested and ExclusivesOnly, because both bits are set or
        /// cleared together.
        /// </summary>
        public bool						CoreInterested													{ [MethodImpl(MethodImplOptions.NoInlining)] get { return _this.CoreInterested; } [MethodImpl(MethodImplOptions.NoInlining)] set { _this.CoreInterested = value; } }
        #endregion

        /// <summary>
        /// Created in both constructors, so a constructed Brief always has one.
        /// </summary>
        protected BriefFields			_this;

        public const BriefType			DefaultType = BriefType.Creative;
        public const ModelType			DefaultModelType = Shared.ModelType.Undefined;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void NotifyCoreItemChanged()
            {
            }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Brief()
            {
            _this = new BriefFields();
            }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Brief(Brief srcBrief)
            {
            // Copies the field values into a new BriefFields, so later flag, number, date or
            // string changes on one brief do not show in the other.
            _this = new BriefFields(srcBrief._this);
            }
        /// <summary>
        /// Takes the server copy of the brief. ID, AddedAt, UpdatedAt, Regions, ESPOldID,
        /// NegativeDaysRemaining and Interested are left untouched, so local interest survives a
        /// refresh; Headline, TitleInEnglish, AlwaysNeeded and ESPParentID have no source in
        /// FIR_Brief and are kept too.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadFromESP(FIR_Brief firBrief)
            {
            _this.ESPID						= firBrief.ESPID;
            _this.ExampleImages				= firBrief.ExampleImages;
            _this.ThumbUrl					= firBrief.ThumbUrl;
            // Body takes the server's BodyFallback value.
            _this.Body						= firBrief.BodyFallback;
            _this.Title						= firBrief.Title;
            _this.Type						= firBrief.BriefType;
            _this.ModelType					= firBrief.ModelType;
            _this.MEID						= firBrief.MEID;
            _this.StartsAt					= firBrief.StartsAt;
            _this.ExpiresAt					= firBrief.ExpiresAt;
            // The server's keywords replace the local list as a whole.
            _this.Keywords					= firBrief.Keywords;
            _this.IsStills					= firBrief.IsStills;
            _this.IsVideo					= firBrief.IsVideo;
            _this.IsIllustration			= firBrief.IsIllustration;
            // CoreInterested reads the ExclusivesOnly bit too, so a server value of true here
            // makes CoreInterested true even though Interested is kept.
            _this.ExclusivesOnly			= firBrief.ExclusivesOnly;
            _this.RewardPoints				= firBrief.RewardPoints;

            NotifyCoreItemChanged();
            }

		/// <summary>
		/// With no ExpiresAt, the lifted comparison in NotInPast is false, so such a brief stays
		/// highlighted unless NegativeDaysRemaining is set.
		/// </summary>
		public bool						IsHighlighted													{ [MethodImpl(MethodImplOptions.NoInlining)] get { return NotInPast; } }

		/// <summary>
		/// TypeStr and TypeLongStr both return Type.ToString(), so they always match.
		/// </summary>
		public string					TypeStr															{ [MethodImpl(MethodImplOptions.NoInlining)] get { return Type.ToString(); } }
		public string					TypeLongStr														{ [MethodImpl(MethodImplOptions.NoInlining)] get { return Type.ToString(); } }
		/// <summary>
		/// The three AllowShow checks share one rule: AlwaysNeeded, Interested, or not yet in the
		/// past.
		/// </summary>
		protected bool					AllowShowStatusInList											{ [MethodImpl(MethodImplOptions.NoInlining)] get { return AlwaysNeeded || Interested || NotInPast; } }
		/// <summary>
		/// For example, an expired brief that is neither AlwaysNeeded nor Interested gives null
		/// here instead of Closed.
		/// </summary>
		public string					StatusStr														{ [MethodImpl(MethodImplOptions.NoInlining)] get { return AllowShowStatusInList ? Status.ToString() : null; } }
		protected bool					AllowShowTypeInList												{ [MethodImpl(MethodImplOptions.NoInlining)] get { return AlwaysNeeded || Interested || NotInPast; } }
		protected bool					AllowShowMediaTypeInList										{ [MethodImpl(MethodImplOptions.NoInlining)] get { return AlwaysNeeded || Interested || NotInPast; } }

		/// <summary>
		/// Stills and illustration both count as still. A brief with illustration and video gives
		/// the still and video texts joined by "/", and one with no media flag gives the unknown
		/// text.
		/// </summary>
		public string					MediaTypeStr													{ [MethodImpl(MethodImplOptions.NoInlining)] get
			{
			if (IsStillsAndOrIllustration && IsVideo)
				return string.Format("{0}/{1}", LocStr.MediaType_Still, LocStr.MediaType_Video);
			if (IsStillsAndOrIllustration)
				return LocStr.MediaType_Still;
			if (IsVideo)
				return LocStr.MediaType_Video;

			return LocStr.MediaType_Unknown;
			} }

		/// <summary>
		/// Prefers the local thumbnail file when it exists and otherwise falls back to the remote
		/// ThumbUrl.
		/// </summary>
		public object					Thumb															{ [MethodImpl(MethodImplOptions.NoInlining)] get { return ThumbsExist ? LargeThumbFilePath : ThumbUrl; } }

		/// <summary>
		/// Checks the file system on every read, so a thumbnail saved later is picked up without
		/// refreshing the brief.
		/// </summary>
		public bool						ThumbsExist														{ [MethodImpl(MethodImplOptions.NoInlining)] get { return File.Exists(LargeThumbFilePath); } }
		/// <summary>
		/// Derived from the dates: any brief that is not NotInPast reports Closed, one that has
		/// not started yet Expected, any other Active.
		/// </summary>
		public BriefStatus				Status															{ [MethodImpl(MethodImplOptions.NoInlining)] get { return !NotInPast ? BriefStatus.Closed : StartsAt > DateTime.Now ? BriefStatus.Expected : BriefStatus.Active; } }
		/// <summary>
		/// False once the brief has expired (or is flagged as having negative days remaining).
		/// </summary>
		internal bool					NotInPast														{ [MethodImpl(MethodImplOptions.NoInlining)] get { return !NegativeDaysRemaining && !(ExpiresAt < DateTime.Now); } }
		/// <summary>
		/// Stills and illustration count as one still kind.
		/// </summary>
		public bool						IsStillsAndOrIllustration										{ [MethodImpl(MethodImplOptions.NoInlining)] get { return IsStills || IsIllustration; } }
		/// <summary>
		/// The file name comes from ESPID, so briefs that share an ESPID share one thumbnail. The
		/// thumbnails lie in "Briefs" under the per-user data folder (Env.RootPath).
		/// </summary>
		public string					LargeThumbFilePath												{ [MethodImpl(MethodImplOptions.NoInlining)] get { return Path.Combine(Env.RootPath ?? "", "Briefs", string.Format("{0}.png", ESPID)); } }

		/// <summary>
		/// Shown when one of its media types is wanted in the brief list's media type filter
		/// (Options.BriefListMediaTypeFlags), or when its media type is unknown.
		/// </summary>
		public bool						AllowShowInList													{ [MethodImpl(MethodImplOptions.NoInlining)] get { int f = App.CUR.Options.BriefListMediaTypeFlags; return IsUnknownMediaType || (IsStills && (f & Options.BriefListMediaTypeFlag_Image) != 0) || (IsVideo && (f & Options.BriefListMediaTypeFlag_Video) != 0) || (IsIllustration && (f & Options.BriefListMediaTypeFlag_Illustration) != 0); } }
		/// <summary>
		/// The inverse of AlwaysNeeded: true whenever AlwaysNeeded is false.
		/// </summary>
		public bool						ModelsRequired													{ [MethodImpl(MethodImplOptions.NoInlining)] get { return !AlwaysNeeded; } }

		/// <summary>
		/// True only when none of stills, illustration or video is set. AllowShowInList then shows
		/// the brief whatever the filter holds.
		/// </summary>
		public bool						IsUnknownMediaType												{ [MethodImpl(MethodImplOptions.NoInlining)] get { return !IsStillsAndOrIllustration && ! IsVideo; } }
		/// <summary>
		/// Renaming the batch is allowed only for briefs that are not AlwaysNeeded and are not
		/// custom content.
		/// </summary>
		public bool						AllowBatchNameChange											{ [MethodImpl(MethodImplOptions.NoInlining)] get { return ! AlwaysNeeded && Type != BriefType.CustomContent; } }
		/// <summary>
		/// A new batch's name suggestion is just the brief's Title.
		/// </summary>
		public string					SuggestedBatchName												{ [MethodImpl(MethodImplOptions.NoInlining)] get { return Title; } }

        /// <summary>
        /// Removes the brief from the list before its batches (those whose BriefID is this brief's
        /// ESPID), then saves the brief list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public void						Delete()
			{
			// The brief goes first, then every batch whose BriefID equals this ESPID. Batches are
			// matched by ESPID, not by the Guid ID.
			App.CUR.Briefs.Remove(this);
			foreach (var batch in App.CUR.Batches.AsList.Where(b => b.BriefID == ESPID))
				App.CUR.Batches.Remove(batch);
			App.CUR.Briefs.Persist();
			}

        [MethodImpl(MethodImplOptions.NoInlining)]
		protected override void			PersistData(BinaryWriter writer)
			{
			// Brief adds nothing of its own to the record, so the format is entirely that of
			// BriefFields.
			_this.PersistData(writer);
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override bool UnpersistData(BinaryReader reader, int persistID)
		{
			// Passes on BriefFields' result, so false means the stored Guid text did not parse.
			return _this.UnpersistData(reader, persistID);
		}
		/// <summary>
		/// Each Img property gives a resource name for the grid's check image, and the Str
		/// properties below give the same flags as localized Yes or No.
		/// </summary>
		public object					IsStillsImg 													{ [MethodImpl(MethodImplOptions.NoInlining)] get { return GridCheckedImage(IsStills); } }
		public object					IsVideoImg														{ [MethodImpl(MethodImplOptions.NoInlining)] get { return GridCheckedImage(IsVideo); } }
		public object					IsIllustrationImg												{ [MethodImpl(MethodImplOptions.NoInlining)] get { return GridCheckedImage(IsIllustration); } }
		public object					AlwaysNeededImg	 												{ [MethodImpl(MethodImplOptions.NoInlining)] get { return GridCheckedImage(AlwaysNeeded); } }
		public object					ExclusivesOnlyImg 												{ [MethodImpl(MethodImplOptions.NoInlining)] get { return GridCheckedImage(ExclusivesOnly); } }
		/// <summary>
		/// Shows as checked when AlwaysNeeded is false, because ModelsRequired inverts it.
		/// </summary>
		public object					ModelsRequiredImg 												{ [MethodImpl(MethodImplOptions.NoInlining)] get { return GridCheckedImage(ModelsRequired); } }
		public object					InterestedImg 													{ [MethodImpl(MethodImplOptions.NoInlining)] get { return GridCheckedImage(Interested); } }

		/// <summary>
		/// The grid's checked or unchecked image, given by resource name.
		/// </summary>
		protected static object			GridCheckedImage(bool value)									{ return value ? EldaTro.AppConsts.GridCheckedIconResName : EldaTro.AppConsts.GridUncheckedIconResName; }

		public string					IsStillsStr 													{ [MethodImpl(MethodImplOptions.NoInlining)] get { return IsStills ? LocStr.Yes : LocStr.No; } }
		public string					IsVideoStr 														{ [MethodImpl(MethodImplOptions.NoInlining)] get { return IsVideo ? LocStr.Yes : LocStr.No; } }
		public string					IsIllustrationStr 												{ [MethodImpl(MethodImplOptions.NoInlining)] get { return IsIllustration ? LocStr.Yes : LocStr.No; } }
		public string					AlwaysNeededStr 												{ [MethodImpl(MethodImplOptions.NoInlining)] get { return AlwaysNeeded ? LocStr.Yes : LocStr.No; } }
		public string					ExclusivesOnlyStr 												{ [MethodImpl(MethodImplOptions.NoInlining)] get { return ExclusivesOnly ? LocStr.Yes : LocStr.No; } }
		public string					ModelsRequiredStr 												{ [MethodImpl(MethodImplOptions.NoInlining)] get { return ModelsRequired ? LocStr.Yes : LocStr.No; } }
		public string					InterestedStr 													{ [MethodImpl(MethodImplOptions.NoInlining)] get { return Interested ? LocStr.Yes : LocStr.No; } }
		}
	}
