/*
 * Names twelve brief groups and gathers the briefs of all of them into one list. GetAllBriefs asks
 * CONT.Default for each group in the array's order. It waits for each reply before sending the
 * next request, then merges the results by brief Id.
 */
using System.Net.Http;
using System.Text.Json;
using SkiaSharp;
using EldaTro;

namespace EldaTro.Shared {
    public static class CONTCmd {
        public static readonly string BriefGroup1 = "Brief_1";
        public static readonly string BriefGroup2 = "Brief_2";
        public static readonly string BriefGroup3 = "Brief_3";
        public static readonly string BriefGroup4 = "Brief_4";
        public static readonly string BriefGroup5 = "Brief_5";
        public static readonly string BriefGroup6 = "Brief_6";
        public static readonly string BriefGroup7 = "Brief_7";
        public static readonly string BriefGroup8 = "Brief_8";
        public static readonly string BriefGroup9 = "Brief_9";
        public static readonly string BriefGroup10 = "Brief_10";
        public static readonly string BriefGroup11 = "Brief_11";
        public static readonly string BriefGroup12 = "Brief_12";
        /// <summary>
        /// The array order fixes the fetch order, and so decides which group's copy of a shared Id
        /// is kept.
        /// </summary>
        public static readonly string[] BriefGroups={BriefGroup1, BriefGroup2, BriefGroup3, BriefGroup4, BriefGroup5, BriefGroup6, BriefGroup7, BriefGroup8, BriefGroup9, BriefGroup10, BriefGroup11, BriefGroup12};

        public static void GetAllNeedCategories() {}

        /// <summary>The briefs of every need category; a brief listed under several categories comes once.</summary>
        public static async System.Threading.Tasks.Task<System.Collections.Generic.List<CONT_Brief>> GetAllBriefs(System.Threading.CancellationToken cancellationToken)
        {
            // TryAdd keeps the first brief seen for an Id and ignores later ones. For example, Ids
            // 3 and 5 from Brief_1, then Ids 5 and 7 from Brief_2, give 3, 5 and 7, with Brief_1's
            // copy of 5.
            var all = new System.Collections.Generic.Dictionary<int, CONT_Brief>();
            // A null reply or a null d list counts as no briefs, so one empty group does not stop
            // the others, and the cancellation token is passed to every request.
            foreach (string group in BriefGroups)
                foreach (CONT_Brief brief in (await CONT.Default.GetBriefs(group, cancellationToken).ConfigureAwait(false))?.d ?? new System.Collections.Generic.List<CONT_Brief>())
                    all.TryAdd(brief.Id, brief);
            return System.Linq.Enumerable.ToList(all.Values);
        }
    }
}
