/*
 * Lists the columns a brief grid may offer, as a lazily built sequence of nullable column IDs.
 */
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
    {
    public static partial class BriefGrid
        {
        /// <summary>
        /// Yields 39 items: 19 columns with a null entry before and after each one. Nulls are at
        /// every even position from 0 to 38 and columns at the odd positions. The sequence is built
        /// again on each enumeration.
        /// </summary>
        public static IEnumerable<ColumnID?> PossibleColumns
            {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
                {
                yield return null;
                yield return ColumnID.NeedsContributions;
                yield return null;
                yield return ColumnID.SignedUp;
                yield return null;
                yield return ColumnID.AddedAt;
                yield return null;
                yield return ColumnID.StartsAt;
                yield return null;
                yield return ColumnID.ExpiresAt;
                yield return null;
                yield return ColumnID.TypeLong;
                yield return null;
                yield return ColumnID.Status;
                yield return null;
                yield return ColumnID.Title;
                yield return null;
                yield return ColumnID.Headline;
                yield return null;
                yield return ColumnID.Body;
                yield return null;
                yield return ColumnID.Description;
                yield return null;
                yield return ColumnID.ExclusivesOnly;
                yield return null;
                yield return ColumnID.RewardPoints;
                yield return null;
                yield return ColumnID.Models;
                yield return null;
                yield return ColumnID.MediaType;
                yield return null;
				yield return ColumnID.Web;
                yield return null;
                yield return ColumnID.Observations;
                yield return null;
                yield return ColumnID.Identification1;
                yield return null;
                yield return ColumnID.Identification2;
                // The sequence ends on a null, just as it starts on one.
                yield return null;
                }
            }
        }
    }
