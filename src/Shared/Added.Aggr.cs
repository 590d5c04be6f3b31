using System;
using System.Collections.Generic;

namespace EldaTro.Shared
{
	/// <summary>
	/// What changed in an aggregation, as its Changed event tells.
	/// </summary>
	public enum NotificationType
	{
		AddReleaseToReleaseAggr,
		AddReleaseToReleaseAggrInRange,
		RemoveReleaseFromReleaseAggr,
	}

	/// <summary>
	/// The one item added to or removed from an aggregation.
	/// </summary>
	public class AggrItemEventArgs : EventArgs
	{
		public object Item { get; }

		public AggrItemEventArgs(object item)
		{
			Item = item;
		}
	}

	/// <summary>
	/// The items added to an aggregation at once.
	/// </summary>
	public class AggrRangeChangedEventArgs : EventArgs
	{
		public List<object> ItemsChanged { get; set; }
	}

	/// <summary>
	/// Coordinates the changes of asset uses (release and term counts) so one user action makes one
	/// undo step.
	/// </summary>
	public class AssetUseCoordinator
	{
		public UndoGroups UndoManager { get; } = new UndoGroups();
	}

	/// <summary>
	/// Counts the nested undo groups that are open; changes made while one is open belong to one
	/// step.
	/// </summary>
	public class UndoGroups
	{
		int level;

		public bool IsGrouping => level > 0;

		public void BeginUndoGrouping() => System.Threading.Interlocked.Increment(ref level);

		public void EndUndoGrouping() => System.Threading.Interlocked.Decrement(ref level);
	}

	/// <summary>
	/// Opens an undo group for as long as it lives (a using block).
	/// </summary>
	public sealed class UndoManagerGrouping : IDisposable
	{
		readonly UndoGroups Groups;

		public UndoManagerGrouping(UndoGroups groups)
		{
			Groups = groups;
			Groups?.BeginUndoGrouping();
		}

		public void Dispose() => Groups?.EndUndoGrouping();
	}
}
