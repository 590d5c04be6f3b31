/*
 * Keeps a user's roles as bits of one long, one bit per known role name, and answers questions
 * about them. ReadFromESP rebuilds Flags from the role names the service sends, matching each
 * against the names of the Role_ constants found by reflection. The CanHave properties and
 * UserIsExclusiveToIStock then test groups of bits with a single mask each. SetRoleFlag changes
 * bits directly for callers that adjust roles by hand.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
    public class Roles
    {
        /// <summary>
        /// The roles use bits 0 to 57 in order, one bit each, leaving bits 58 to 63 free. Bit 0 is
        /// written as 1 and the rest as shifts.
        /// </summary>
        protected const long Role_login = 1;
        protected const long Role_istock_creative_still_uploader = 1 << 1;
        protected const long Role_istock_creative_illustration_uploader = 1 << 2;
        protected const long Role_istock_creative_video_uploader = 1 << 3;
        protected const long Role_istock_editorial_still_uploader = 1 << 4;
        protected const long Role_istock_creative_still_exclusive_uploader = 1 << 5;
        protected const long Role_istock_creative_illustration_exclusive_uploader = 1 << 6;
        protected const long Role_istock_creative_video_exclusive_uploader = 1 << 7;
        protected const long Role_istock_editorial_still_exclusive_uploader = 1 << 8;
        protected const long Role_needs_istock_creative_still_review = 1 << 9;
        protected const long Role_needs_istock_creative_illustration_review = 1 << 10;
        protected const long Role_needs_istock_creative_video_review = 1 << 11;
        protected const long Role_needs_istock_editorial_still_review = 1 << 12;
        protected const long Role_istock_basic_reviewer = 1 << 13;
        protected const long Role_istock_creative_still_reviewer = 1 << 14;
        protected const long Role_istock_creative_illustration_reviewer = 1 << 15;
        protected const long Role_istock_creative_video_reviewer = 1 << 16;
        protected const long Role_istock_editorial_still_reviewer = 1 << 17;
        protected const long Role_istock_creative_still_non_exclusive_queue = 1 << 18;
        protected const long Role_istock_creative_illustration_non_exclusive_queue = 1 << 19;
        protected const long Role_istock_creative_video_non_exclusive_queue = 1 << 20;
        protected const long Role_istock_editorial_still_non_exclusive_queue = 1 << 21;
        protected const long Role_getty_creative_still_uploader = 1 << 22;
        protected const long Role_getty_editorial_video_uploader = 1 << 23;
        protected const long Role_getty_creative_video_uploader = 1 << 24;
        protected const long Role_getty_editorial_still_uploader = 1 << 25;
        protected const long Role_getty_creative_still_exclusive_uploader = 1 << 26;
        protected const long Role_getty_editorial_video_exclusive_uploader = 1 << 27;
        protected const long Role_getty_creative_video_exclusive_uploader = 1 << 28;
        protected const long Role_getty_editorial_still_exclusive_uploader = 1 << 29;
        protected const long Role_needs_getty_creative_still_review = 1 << 30;
        /// <summary>
        /// From bit 31 on, the shift must be done on a long. In int arithmetic, 1 &lt;&lt; 31 is
        /// int.MinValue, which widens to a long with bits 31 through 63 all set and would overlap
        /// every higher role. Bit 30 and below still fit a positive int.
        /// </summary>
        protected const long Role_needs_getty_editorial_video_review = 1L << 31;
        protected const long Role_needs_getty_creative_video_review = 1L << 32;
        protected const long Role_needs_getty_editorial_still_review = 1L << 33;
        protected const long Role_contributor_stats_viewer = 1L << 34;
        protected const long Role_mobile_review_queue = 1L << 35;
        protected const long Role_istock_creative_still_exclusive_queue = 1L << 36;
        protected const long Role_getty_trusted_reviewer = 1L << 37;
        protected const long Role_istock_trusted_reviewer = 1L << 38;
        protected const long Role_getty_creative_still_reviewer = 1L << 39;
        protected const long Role_getty_creative_still_house_queue = 1L << 40;
        protected const long Role_getty_creative_still_moment_queue = 1L << 41;
        protected const long Role_getty_creative_still_lonely_planet_queue = 1L << 42;
        protected const long Role_getty_creative_still_photographers_choice_queue = 1L << 43;
        protected const long Role_getty_creative_still_image_partner_queue = 1L << 44;
        protected const long Role_admin = 1L << 45;
        protected const long Role_istock_admin_reviewer = 1L << 46;
        protected const long Role_admin_payment_processor = 1L << 47;
        protected const long Role_istock_regional_japan_queue = 1L << 48;
        protected const long Role_istock_creative_still_exclusive_queue_nominated = 1L << 49;
        protected const long Role_istock_regional_brazil_queue = 1L << 50;
        protected const long Role_istock_creative_bulk_reviewer = 1L << 51;
        protected const long Role_trusted_releases = 1L << 52;
        protected const long Role_istock_creative_illustration_exclusive_queue = 1L << 53;
        protected const long Role_getty_admin_reviewer = 1L << 54;
        protected const long Role_istock_editorial_still_exclusive_queue = 1L << 55;
        protected const long Role_contribute_advisory = 1L << 56;
        protected const long Role_demographics_advisory = 1L << 57;

        /// <summary>
        /// Zero means no roles. ReadFromESP overwrites this value entirely rather than merging into
        /// it.
        /// </summary>
        public long Flags;

        /// <summary>
        /// True when any Getty still uploader role (creative or editorial, exclusive or not) is held;
        /// CanHaveGTYVideos likewise for the Getty video uploader roles.
        /// </summary>
        public bool CanHaveGTYImages { [MethodImpl(MethodImplOptions.NoInlining)] get => (Flags & (Role_getty_creative_still_uploader | Role_getty_editorial_still_uploader | Role_getty_creative_still_exclusive_uploader | Role_getty_editorial_still_exclusive_uploader)) != 0; }
        /// <summary>
        /// Example: Flags holding only Role_getty_editorial_still_exclusive_uploader (1 &lt;&lt;
        /// 29) makes CanHaveGTYImages true and this property false. The image and video masks share
        /// no bit.
        /// </summary>
        public bool CanHaveGTYVideos { [MethodImpl(MethodImplOptions.NoInlining)] get => (Flags & (Role_getty_creative_video_uploader | Role_getty_editorial_video_uploader | Role_getty_creative_video_exclusive_uploader | Role_getty_editorial_video_exclusive_uploader)) != 0; }

        /// <summary>
        /// Name-to-bit table, built once per instance on the first ReadFromESP and reused after
        /// that.
        /// </summary>
        protected Dictionary<string, long> RoleDefs;

		/// <summary>
		/// Sets the flag's bits when condition is true, clears them otherwise; other bits are kept.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public void SetRoleFlag(bool condition, long flag) { if (condition) Flags |= flag; else Flags &= ~flag; }
        /// <summary>
        /// Replaces Flags with the roles named in the list. A role name is its constant's name
        /// without the "Role_" prefix (e.g. "istock_creative_still_uploader"); unknown names are
        /// ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadFromESP(List<string> roles)
        {
            // Only const fields declared on Roles and named with the prefix are picked up. Private
            // and protected statics are both NonPublic, IsLiteral excludes static readonly fields,
            // and the properties above are not fields at all. Every matching constant is a long,
            // so the unboxing cast holds.
            RoleDefs ??= typeof(Roles).GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                .Where(field => field.IsLiteral && field.Name.StartsWith("Role_"))
                .ToDictionary(field => field.Name.Substring("Role_".Length), field => (long)field.GetRawConstantValue());

            // Clearing first makes the result depend only on this list, so a null list leaves no
            // roles. Null entries are skipped before the lookup, which would otherwise throw.
            // Example: ["login", "admin", "Admin"] gives 1 | 1L << 45 = 35184372088833, and
            // "Admin" is dropped because the dictionary lookup is case-sensitive.
            Flags = 0;
            foreach (string role in roles ?? new List<string>())
                if (role != null && RoleDefs.TryGetValue(role, out long flag))
                    SetRoleFlag(true, flag);
        }

		/// <summary>
		/// True when any iStock exclusive uploader role is held.
		/// </summary>
		public bool UserIsExclusiveToIStock { [MethodImpl(MethodImplOptions.NoInlining)] get => (Flags & (Role_istock_creative_still_exclusive_uploader | Role_istock_creative_illustration_exclusive_uploader | Role_istock_creative_video_exclusive_uploader | Role_istock_editorial_still_exclusive_uploader)) != 0; }
	}
}
