/*
 * Packs a set of administrative switches into one int, Flags, with one bit per switch and a bool
 * property over each bit. Every setter goes through SetFlag, which changes only its own bit, so
 * properties can be set in any order without disturbing one another. Most properties are true
 * while their bit is set. SyncStatistics and SyncPortfolio are inverted, so a zero Flags turns
 * both of them on and every other switch off.
 */
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
    public class AdminFlags
    {
        /// <summary>
        /// The whole mask, readable and writable as one int. Assigning it directly replaces every
        /// switch at once without going through SetFlag. Example: Flags = 257 (256 + 1) turns on
        /// AllowV2Import and SyncToESP, and both inverted syncs stay on.
        /// </summary>
        public int Flags;

        /// <summary>
        /// Each constant is a single distinct bit, from bit 0 (1) up to bit 14 (16384), so no two
        /// properties share a bit. A new switch must take an unused bit, such as 32768, to keep
        /// that true.
        /// </summary>
        protected const int Flag_AllowV2Import = 0b0000_0000_0001;          // 1
        protected const int Flag_FullSyncRequested = 0b0000_0000_0010;      // 2
        protected const int Flag_ImportFullPortfolio = 0b0000_0000_0100;    // 4
        protected const int Flag_V2DatesImported = 0b0000_0000_1000;        // 8
        protected const int Flag_SkipSyncRoyalties = 0b0000_0001_0000;      // 16
        protected const int Flag_SyncBoards = 0b0000_0010_0000;             // 32
        protected const int Flag_SkipSyncPortfolio = 0b0000_0100_0000;      // 64
        protected const int Flag_ResetNominations = 0b0000_1000_0000;       // 128
        protected const int Flag_SyncToESP = 0b0001_0000_0000;              // 256
        protected const int Flag_ShutdownAfterUpload = 0b0010_0000_0000;    // 512
        protected const int Flag_AutoSync = 0b0100_0000_0000;               // 1024
        protected const int Flag_RecalcStatements = 0b1000_0000_0000;       // 2048
        protected const int Flag_SyncBriefs = 0b0001_0000_0000_0000;        // 4096
        protected const int Flag_NeedsEnrollment = 0b0010_0000_0000_0000;   // 8192
        protected const int Flag_Terminated = 0b0100_0000_0000_0000;        // 16384

        protected const int Flag_Default = 0;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AdminFlags() { }

        /// <summary>
        /// Sets or clears one bit of Flags, leaving the other bits as they are.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SetFlag(int flag, bool condition)
        {
            // Setting ORs the bit in and clearing ANDs with its complement. Example: with Flags =
            // 5 (bits 1 and 4), SetFlag(4, false) gives 5 & ~4 = 1, and SetFlag(2, true) then
            // gives 3. Setting a bit that is already set, or clearing one already clear, leaves
            // Flags unchanged.
            if (condition)
                Flags |= flag;
            else
                Flags &= ~flag;
        }

        /// <summary>
        /// Each property reads and writes its own bit of Flags.
        /// </summary>
        public bool AllowV2Import { [MethodImpl(MethodImplOptions.NoInlining)] get => (Flags & Flag_AllowV2Import) != 0; [MethodImpl(MethodImplOptions.NoInlining)] set => SetFlag(Flag_AllowV2Import, value); }
        public bool FullSyncRequested { [MethodImpl(MethodImplOptions.NoInlining)] get => (Flags & Flag_FullSyncRequested) != 0; [MethodImpl(MethodImplOptions.NoInlining)] set => SetFlag(Flag_FullSyncRequested, value); }
        public bool ImportFullPortfolio { [MethodImpl(MethodImplOptions.NoInlining)] get => (Flags & Flag_ImportFullPortfolio) != 0; [MethodImpl(MethodImplOptions.NoInlining)] set => SetFlag(Flag_ImportFullPortfolio, value); }
        public bool V2DatesImported { [MethodImpl(MethodImplOptions.NoInlining)] get => (Flags & Flag_V2DatesImported) != 0; [MethodImpl(MethodImplOptions.NoInlining)] set => SetFlag(Flag_V2DatesImported, value); }
        /// <summary>
        /// The property names here differ from the constant names: SyncStatistics owns
        /// Flag_SkipSyncRoyalties and SyncPortfolio owns Flag_SkipSyncPortfolio. These are skip
        /// bits, so the property is true while its bit is clear (on by default).
        /// </summary>
        public bool SyncStatistics { [MethodImpl(MethodImplOptions.NoInlining)] get => (Flags & Flag_SkipSyncRoyalties) == 0; [MethodImpl(MethodImplOptions.NoInlining)] set => SetFlag(Flag_SkipSyncRoyalties, !value); }
        /// <summary>
        /// SyncBoards is a plain positive bit even though it sits between the two inverted skip
        /// properties, so it is off on a zero mask.
        /// </summary>
        public bool SyncBoards { [MethodImpl(MethodImplOptions.NoInlining)] get => (Flags & Flag_SyncBoards) != 0; [MethodImpl(MethodImplOptions.NoInlining)] set => SetFlag(Flag_SyncBoards, value); }
        /// <summary>
        /// Inverted like SyncStatistics: setting SyncPortfolio to false sets bit 64, turning Flags
        /// = 0 into 64, and setting it back to true clears that bit again.
        /// </summary>
        public bool SyncPortfolio { [MethodImpl(MethodImplOptions.NoInlining)] get => (Flags & Flag_SkipSyncPortfolio) == 0; [MethodImpl(MethodImplOptions.NoInlining)] set => SetFlag(Flag_SkipSyncPortfolio, !value); }
        public bool SyncToESP { [MethodImpl(MethodImplOptions.NoInlining)] get => (Flags & Flag_SyncToESP) != 0; [MethodImpl(MethodImplOptions.NoInlining)] set => SetFlag(Flag_SyncToESP, value); }
        public bool ResetNominations { [MethodImpl(MethodImplOptions.NoInlining)] get => (Flags & Flag_ResetNominations) != 0; [MethodImpl(MethodImplOptions.NoInlining)] set => SetFlag(Flag_ResetNominations, value); }
        public bool ShutdownAfterUpload { [MethodImpl(MethodImplOptions.NoInlining)] get => (Flags & Flag_ShutdownAfterUpload) != 0; [MethodImpl(MethodImplOptions.NoInlining)] set => SetFlag(Flag_ShutdownAfterUpload, value); }
        public bool AutoSync { [MethodImpl(MethodImplOptions.NoInlining)] get => (Flags & Flag_AutoSync) != 0; [MethodImpl(MethodImplOptions.NoInlining)] set => SetFlag(Flag_AutoSync, value); }
        public bool RecalcStatements { [MethodImpl(MethodImplOptions.NoInlining)] get => (Flags & Flag_RecalcStatements) != 0; [MethodImpl(MethodImplOptions.NoInlining)] set => SetFlag(Flag_RecalcStatements, value); }
        public bool SyncBriefs { [MethodImpl(MethodImplOptions.NoInlining)] get => (Flags & Flag_SyncBriefs) != 0; [MethodImpl(MethodImplOptions.NoInlining)] set => SetFlag(Flag_SyncBriefs, value); }
        public bool NeedsEnrollment { [MethodImpl(MethodImplOptions.NoInlining)] get => (Flags & Flag_NeedsEnrollment) != 0; [MethodImpl(MethodImplOptions.NoInlining)] set => SetFlag(Flag_NeedsEnrollment, value); }
        public bool Terminated { [MethodImpl(MethodImplOptions.NoInlining)] get => (Flags & Flag_Terminated) != 0; [MethodImpl(MethodImplOptions.NoInlining)] set => SetFlag(Flag_Terminated, value); }
    }
}
