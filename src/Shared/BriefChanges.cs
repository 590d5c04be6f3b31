using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
    /// <summary>
    /// Snapshot of a brief's editable values next to their proposed new values, used to report what
    /// changed.
    /// </summary>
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
        /// <summary>
        /// Both IsNew and MEID help tell a new brief from one that already exists.
        /// </summary>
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

        public BriefChanges(Brief brief) { }
        /// <summary>
        /// Returns an empty string in the code shown, whatever the fields hold.
        /// </summary>
        public string WhatHasChanged { [MethodImpl(MethodImplOptions.NoInlining)] get { return ""; } }
    }
}
