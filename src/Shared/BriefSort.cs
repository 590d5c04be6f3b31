/*
 * Supplies column comparers for sorting briefs: the constructor fills the base FastSort's columns
 * map with one delegate per column name. Each delegate captures dir. A dir of 0 compares obj1 with
 * obj2 (ascending), and any other value swaps the operands to reverse the order. Text keys treat
 * null as an empty string, nullable dates use Nullable.Compare, and booleans put false before
 * true.
 */
using System;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
	{
	public class BriefSort : FastSort<Brief>
		{
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BriefSort(int dir, string sortProperty) : base(dir, sortProperty)
			{
			columns["ID"] = delegate(Brief obj1, Brief obj2)
				{
				switch (dir)
					{
					case 0:
						return obj1.ID.CompareTo(obj2.ID);
					default:
						return obj2.ID.CompareTo(obj1.ID);
					}
				};
			columns["Type"] = delegate(Brief obj1, Brief obj2)
				{
				switch (dir)
					{
					case 0:
						// Sorts by the TypeStr text, not by the Type value itself; a null Type
						// counts as "".
						return (obj1.Type == null ? "" : obj1.TypeStr).CompareTo(obj2.Type == null ? "" : obj2.TypeStr);
					default:
						return (obj2.Type == null ? "" : obj2.TypeStr).CompareTo(obj1.Type == null ? "" : obj1.TypeStr);
					}
				};
			columns["TitleInEnglish"] = delegate(Brief obj1, Brief obj2)
				{
				switch (dir)
					{
					case 0:
						// The key is Title, then " / ", then TitleInEnglish, so titles lead and
						// TitleInEnglish separates equal titles. For example, "Beach / Playa"
						// comes before "Beach / Strand".
						return string.Concat(obj1.Title ?? "", " / ", obj1.TitleInEnglish ?? "").CompareTo(string.Concat(obj2.Title ?? "", " / ", obj2.TitleInEnglish ?? ""));
					default:
						return string.Concat(obj2.Title ?? "", " / ", obj2.TitleInEnglish ?? "").CompareTo(string.Concat(obj1.Title ?? "", " / ", obj1.TitleInEnglish ?? ""));
					}
				};
			columns["Headline"] = delegate(Brief obj1, Brief obj2)
				{
				switch (dir)
					{
					case 0:
						return (obj1.Headline ?? "").CompareTo(obj2.Headline ?? "");
					default:
						return (obj2.Headline ?? "").CompareTo(obj1.Headline ?? "");
					}
				};
			columns["Title"] = delegate(Brief obj1, Brief obj2)
				{
				switch (dir)
					{
					case 0:
						return (obj1.Title ?? "").CompareTo(obj2.Title ?? "");
					default:
						return (obj2.Title ?? "").CompareTo(obj1.Title ?? "");
					}
				};
			columns["ExampleImages"] = delegate(Brief obj1, Brief obj2)
				{
				switch (dir)
					{
					case 0:
						return (obj1.ExampleImages ?? "").CompareTo(obj2.ExampleImages ?? "");
					default:
						return (obj2.ExampleImages ?? "").CompareTo(obj1.ExampleImages ?? "");
					}
				};
			columns["ModelsRequired"] = delegate(Brief obj1, Brief obj2)
				{
				switch (dir)
					{
					case 0:
						// ModelsRequired is the inverse of AlwaysNeeded, so this column and the
						// AlwaysNeeded column give opposite orders.
						return obj1.ModelsRequired.CompareTo(obj2.ModelsRequired);
					default:
						return obj2.ModelsRequired.CompareTo(obj1.ModelsRequired);
					}
				};
			columns["IsStills"] = delegate(Brief obj1, Brief obj2)
				{
				switch (dir)
					{
					case 0:
						// bool.CompareTo ranks false below true, so an ascending sort lists unset
						// flags first.
						return obj1.IsStills.CompareTo(obj2.IsStills);
					default:
						return obj2.IsStills.CompareTo(obj1.IsStills);
					}
				};
			columns["IsVideo"] = delegate(Brief obj1, Brief obj2)
				{
				switch (dir)
					{
					case 0:
						return obj1.IsVideo.CompareTo(obj2.IsVideo);
					default:
						return obj2.IsVideo.CompareTo(obj1.IsVideo);
					}
				};
			columns["IsIllustration"] = delegate(Brief obj1, Brief obj2)
				{
				switch (dir)
					{
					case 0:
						return obj1.IsIllustration.CompareTo(obj2.IsIllustration);
					default:
						return obj2.IsIllustration.CompareTo(obj1.IsIllustration);
					}
				};
			columns["AlwaysNeeded"] = delegate(Brief obj1, Brief obj2)
				{
				switch (dir)
					{
					case 0:
						return obj1.AlwaysNeeded.CompareTo(obj2.AlwaysNeeded);
					default:
						return obj2.AlwaysNeeded.CompareTo(obj1.AlwaysNeeded);
					}
				};
			columns["ExclusivesOnly"] = delegate(Brief obj1, Brief obj2)
				{
				switch (dir)
					{
					case 0:
						return obj1.ExclusivesOnly.CompareTo(obj2.ExclusivesOnly);
					default:
						return obj2.ExclusivesOnly.CompareTo(obj1.ExclusivesOnly);
					}
				};
			columns["RewardPoints"] = delegate(Brief obj1, Brief obj2)
				{
				switch (dir)
					{
					case 0:
						return obj1.RewardPoints.CompareTo(obj2.RewardPoints);
					default:
						return obj2.RewardPoints.CompareTo(obj1.RewardPoints);
					}
				};
			columns["StartsAt"] = delegate(Brief obj1, Brief obj2)
				{
				switch (dir)
					{
					case 0:
						// Nullable.Compare ranks null below any date, so briefs with no date come
						// first in ascending order.
						return Nullable.Compare(obj1.StartsAt, obj2.StartsAt);
					default:
						return Nullable.Compare(obj2.StartsAt, obj1.StartsAt);
					}
				};
			columns["ExpiresAt"] = delegate(Brief obj1, Brief obj2)
				{
				switch (dir)
					{
					case 0:
						return Nullable.Compare(obj1.ExpiresAt, obj2.ExpiresAt);
					default:
						return Nullable.Compare(obj2.ExpiresAt, obj1.ExpiresAt);
					}
				};
			columns["Status"] = delegate(Brief obj1, Brief obj2)
				{
				switch (dir)
					{
					case 0:
						// Status is worked out again from the clock on every comparison, so a
						// brief that reaches its start or expiry during a sort can compare
						// differently within that sort.
						return obj1.Status.CompareTo(obj2.Status);
					default:
						return obj2.Status.CompareTo(obj1.Status);
					}
				};
			columns["AddedAt"] = delegate(Brief obj1, Brief obj2)
				{
				switch (dir)
					{
					case 0:
						return obj1.AddedAt.CompareTo(obj2.AddedAt);
					default:
						return obj2.AddedAt.CompareTo(obj1.AddedAt);
					}
				};
			columns["Interested"] = delegate(Brief obj1, Brief obj2)
				{
				// Two-level key: CoreInterested decides first, and ESPInterested counts only when
				// CoreInterested is not set. For example, A (core), B (not core, ESP interested)
				// and C (neither) sort ascending as C, B, A. Two core briefs compare equal.
				int obj1CoreInterested = obj1.CoreInterested ? 1 : 0;
				int obj2CoreInterested = obj2.CoreInterested ? 1 : 0;

				bool obj1Interested = (obj1CoreInterested == 0) && obj1.ESPInterested;
				bool obj2Interested = (obj2CoreInterested == 0) && obj2.ESPInterested;

				switch (dir)
					{
					case 0:
						return (obj1CoreInterested != obj2CoreInterested) ? obj1CoreInterested.CompareTo(obj2CoreInterested) : obj1Interested.CompareTo(obj2Interested);
					default:
						return (obj1CoreInterested != obj2CoreInterested) ? obj2CoreInterested.CompareTo(obj1CoreInterested) : obj2Interested.CompareTo(obj1Interested);
					}
				};
			columns["Models"] = delegate(Brief obj1, Brief obj2)
				{
				switch (dir)
					{
					case 0:
						return obj1.NumModels.CompareTo(obj2.NumModels);
					default:
						return obj2.NumModels.CompareTo(obj1.NumModels);
					}
				};
			}
		}
	}
