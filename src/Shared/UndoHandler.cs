/*
 * Keeps the program's undo and redo stacks of edit entries and raises StatusChanged with a message
 * and both stack sizes after every change. PushAndDo applies the entry first. It then either
 * merges the entry into the top entry, when that entry accepts it, or pushes it, and it always
 * empties the redo stack. Undo and Redo each move one entry between the stacks and apply its
 * effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EldaTro.Shared
{
	public class UndoHandler
	{
		public delegate void StatusChangedHandler(string change, int undoCount, int redoCount);

		public event StatusChangedHandler StatusChanged;

		#region Event calling

		public void OnChanged(string change="")
		{
			if (StatusChanged != null)
				StatusChanged(change, UndoStack.Count(), RedoStack.Count());
		}

		#endregion

		#region Accessors

		/// <summary>
		/// The program's history of metadata edits.
		/// </summary>
		public static UndoHandler Default { get; } = NewHandler();

		static UndoHandler NewHandler()
		{
			var handler = new UndoHandler();
			handler.Clear();
			return handler;
		}

		public bool UndoIsPossible { get { return UndoStack.Any(); } }
		public bool RedoIsPossible { get { return RedoStack.Any(); } }
		public string TopUndoDescription { get { return UndoStack.Any() ? UndoStack.Peek().Description : null; } }
		public string TopRedoDescription { get { return RedoStack.Any() ? RedoStack.Peek().Description : null; } }

		/// <summary>
		/// The edits that can be undone, and those that can be redone, the latest on top.
		/// </summary>
		public Stack<UndoEntry> Undoes => UndoStack;
		public Stack<UndoEntry> Redoes => RedoStack;

		#endregion

		#region Properties

		Stack<UndoEntry> UndoStack;
		Stack<UndoEntry> RedoStack;

		#endregion

		public void Clear()
		{
			// Rebuilds both stacks on first use and whenever undo entries exist. When the undo
			// stack is already empty, the redo stack is kept and no event fires.
			if (UndoStack == null || UndoStack.Any()) {
				UndoStack = new Stack<UndoEntry>();
				RedoStack = new Stack<UndoEntry>();
				OnChanged();
			}
		}

		public void PushAndDo(UndoEntry entry, Guid? token = null)
		{
			entry.Do(token);

			if (UndoStack.Any()) {
				UndoEntry top = UndoStack.Peek();
				// The top entry returns null when the entries differ. Otherwise it takes the new
				// value and applies it again, so no new entry is pushed.
				string mergeDesc = top.UpdateAndDo(entry);
				if (mergeDesc != null)
					top.Description = mergeDesc;
				else
					UndoStack.Push(entry);
			}
			else
				UndoStack.Push(entry);

			RedoStack.Clear();
			OnChanged(Rsc.GetString(7512));
		}

		public void Undo()
		{
			// Pop throws on an empty stack, so callers check UndoIsPossible first; Redo below
			// likewise needs RedoIsPossible.
			UndoEntry entry = UndoStack.Pop();
			entry.Undo();
			RedoStack.Push(entry);
			OnChanged(Rsc.GetString(7512));
		}

		public void Redo()
		{
			UndoEntry entry = RedoStack.Pop();
			entry.Redo();
			UndoStack.Push(entry);
			OnChanged(Rsc.GetString(7512));
		}
	}
}
