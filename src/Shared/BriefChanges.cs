/*
 * Records which fields of a brief change across a fetch. The constructor copies the brief's
 * current values, TakeNew copies the values after the fetch into the matching New fields, and
 * WhatHasChanged lists the names whose pair differs. The constructor must run before the brief is
 * overwritten and TakeNew after, since each copies only what the brief holds at that moment. Until
 * TakeNew runs, the New fields hold their defaults, so WhatHasChanged compares against null, zero
 * and false.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
    public class BriefChanges
    {
        // ones that can be changed at the brief level
        public bool IsNew;
        public string ESPID;
        public string Title;
        public string TitleInEnglish;
        public string Body;
        public string ExampleImages;
        public DateTime? StartsAt;
        public DateTime? ExpiresAt;
        public int RewardPoints;
        public bool IsStills;
        public bool IsVideo;
        public bool IsIllustration;
        public bool ExclusivesOnly;
        public string MEID;  // from ESPDataContext.GUID

        public BriefType Type;
        public string Regions;
        public ModelType ModelType;

        // hold the new values end of the spread
        public string NewESPID;
        public string NewTitle;
        public string NewTitleInEnglish;
        public string NewBody;
        public string NewExampleImages;
        public DateTime? NewStartsAt;
        public DateTime? NewExpiresAt;
        public int NewRewardPoints;
        public bool NewIsStills;
        public bool NewIsVideo;
        public bool NewIsIllustration;
        public bool NewExclusivesOnly;
        public string NewMEID;
        public BriefType NewType;
        public string NewRegions;
        public ModelType NewModelType;

        /// <summary>
        /// A null brief throws on its first read. The brief is only read here, never changed.
        /// </summary>
        public BriefChanges(Brief brief)
        {
            // A brief with a null or empty ESPID counts as new. IsNew is set only here, and
            // TakeNew does not update it.
            IsNew = string.IsNullOrEmpty(brief.ESPID);
            ESPID = brief.ESPID; Title = brief.Title; TitleInEnglish = brief.TitleInEnglish; Body = brief.Body; ExampleImages = brief.ExampleImages;
            StartsAt = brief.StartsAt; ExpiresAt = brief.ExpiresAt; RewardPoints = brief.RewardPoints; IsStills = brief.IsStills; IsVideo = brief.IsVideo;
            IsIllustration = brief.IsIllustration; ExclusivesOnly = brief.ExclusivesOnly; MEID = brief.MEID; Type = brief.Type; Regions = brief.Regions; ModelType = brief.ModelType;
        }

        /// <summary>
        /// Takes the brief's values after a fetch as the new values.
        /// </summary>
        public void TakeNew(Brief brief)
        {
            NewESPID = brief.ESPID; NewTitle = brief.Title; NewTitleInEnglish = brief.TitleInEnglish; NewBody = brief.Body; NewExampleImages = brief.ExampleImages;
            NewStartsAt = brief.StartsAt; NewExpiresAt = brief.ExpiresAt; NewRewardPoints = brief.RewardPoints; NewIsStills = brief.IsStills; NewIsVideo = brief.IsVideo;
            NewIsIllustration = brief.IsIllustration; NewExclusivesOnly = brief.ExclusivesOnly; NewMEID = brief.MEID; NewType = brief.Type; NewRegions = brief.Regions; NewModelType = brief.ModelType;
        }

        /// <summary>
        /// The names of the values that differ from their new values, comma separated; "" when none does.
        /// </summary>
        public string WhatHasChanged { [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                // Strings compare by value, and nullable dates are equal when both are null.
                // Example: Title "Spring" to "Summer", RewardPoints 10 to 10 and StartsAt null to
                // null gives "Title". If Body also differs, the result is "Title, Body", since
                // names always follow this array's order.
                var changed = new (string name, bool differs)[]
                {
                    (nameof(ESPID), ESPID != NewESPID), (nameof(Title), Title != NewTitle), (nameof(TitleInEnglish), TitleInEnglish != NewTitleInEnglish),
                    (nameof(Body), Body != NewBody), (nameof(ExampleImages), ExampleImages != NewExampleImages), (nameof(StartsAt), StartsAt != NewStartsAt),
                    (nameof(ExpiresAt), ExpiresAt != NewExpiresAt), (nameof(RewardPoints), RewardPoints != NewRewardPoints), (nameof(IsStills), IsStills != NewIsStills),
                    (nameof(IsVideo), IsVideo != NewIsVideo), (nameof(IsIllustration), IsIllustration != NewIsIllustration), (nameof(ExclusivesOnly), ExclusivesOnly != NewExclusivesOnly),
                    (nameof(MEID), MEID != NewMEID), (nameof(Type), Type != NewType), (nameof(Regions), Regions != NewRegions), (nameof(ModelType), ModelType != NewModelType),
                };
                return string.Join(", ", changed.Where(c => c.differs).Select(c => c.name));
            } }
    }
}
