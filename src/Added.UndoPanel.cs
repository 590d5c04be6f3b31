using System;
using System.Linq;
using AppKit;
using EldaTro.Shared;

namespace EldaTro.Shared
{
	public abstract partial class VM
	{
		/// <summary>
		/// The view that holds the view model's controls; null where it has none, or once it is gone.
		/// </summary>
		public NSView View { get; set; }

		/// <summary>
		/// What the view model shows, as its colours are keyed: by default the view model itself,
		/// named by its type.
		/// </summary>
		protected VMItem Item => new VMItem { ID = GetType().Name };
	}

	/// <summary>
	/// The key of what a view model shows.
	/// </summary>
	public class VMItem
	{
		public string ID;
	}
}

namespace EldaTro
{
	/// <summary>
	/// The undo history of the program, as the undo panels show it.
	/// </summary>
	public static partial class Meta
	{
		public static MetaState Active { get; } = new MetaState();
	}

	public partial class MetaState
	{
		/// <summary>
		/// The edits that can be undone, and those that can be redone, the latest on top.
		/// </summary>
		public System.Collections.Generic.Stack<UndoEntry> Undoes => UndoHandler.Default.Undoes;
		public System.Collections.Generic.Stack<UndoEntry> Redoes => UndoHandler.Default.Redoes;
	}

	/// <summary>
	/// The undo button's command: undoes the last edit.
	/// </summary>
	public class Undo
	{
		/// <summary>
		/// Raised when the history changes: the change's text and how many edits can be undone and
		/// redone.
		/// </summary>
		public static event UndoHandler.StatusChangedHandler StatusChanged
		{
			add => UndoHandler.Default.StatusChanged += value;
			remove => UndoHandler.Default.StatusChanged -= value;
		}

		/// <summary>
		/// Carries the command out on the main thread, for the window's program.
		/// </summary>
		public void Confirm(NSWindow window) => NSApplication.SharedApplication.InvokeOnMainThread(Do);

		protected virtual void Do()
		{
			if (UndoHandler.Default.UndoIsPossible)
				UndoHandler.Default.Undo();
		}
	}

	/// <summary>
	/// The redo button's command: redoes the last undone edit.
	/// </summary>
	public class Redo : Undo
	{
		protected override void Do()
		{
			if (UndoHandler.Default.RedoIsPossible)
				UndoHandler.Default.Redo();
		}
	}

	/// <summary>
	/// The sizes the panels are laid out by, in points.
	/// </summary>
	public partial class Layout
	{
		public static Layout Instance { get; } = new Layout();
		public nfloat OutlineWidth = 180;
		public nfloat OuterViewMargin = 8;
		public nfloat OuterTitleBar = 38;
		public nfloat UndoMargin = 4;
		public nfloat ActionWidth = 200;
		public nfloat IconSize = 24;
		public nfloat UndoActionHeight = 24;
	}

	/// <summary>
	/// The colours and sizes of the panels.
	/// </summary>
	public static partial class Styles
	{
		public static partial class Colors
		{
			/// <summary>
			/// The colour of an item: its hue from the key's characters, at the panels' saturation
			/// and lightness.
			/// </summary>
			public static HslColor HSLUIString(string key) =>
				new HslColor((key ?? "").Aggregate(0, (hash, c) => (hash * 31 + c) % 360), 0.55, 0.55);
		}

		public static partial class UIStates
		{
			/// <summary>
			/// The panels' text size.
			/// </summary>
			public static float FontSize = (float)NSFont.SystemFontSize;
		}
	}

	/// <summary>
	/// A colour by hue (degrees), saturation and lightness (0 to 1).
	/// </summary>
	public record HslColor(double H, double S, double L)
	{
		/// <summary>
		/// The same colour, a fifth darker.
		/// </summary>
		public HslColor Darker() => this with { L = L * 0.8 };

		public NSColor ToNSColor()
		{
			double c = (1 - Math.Abs(2 * L - 1)) * S, x = c * (1 - Math.Abs(H / 60 % 2 - 1)), m = L - c / 2;
			(double r, double g, double b) = H < 60 ? (c, x, 0.0) : H < 120 ? (x, c, 0.0) : H < 180 ? (0.0, c, x) : H < 240 ? (0.0, x, c) : H < 300 ? (x, 0.0, c) : (c, 0.0, x);
			return NSColor.FromRgba((nfloat)(r + m), (nfloat)(g + m), (nfloat)(b + m), 1);
		}
	}

	/// <summary>
	/// Texts of the panels.
	/// </summary>
	public static class PanelTextExtensions
	{
		/// <summary>
		/// The text in the user's language: the text itself (the program holds no translations),
		/// with the arguments put in its {0}, {1}... places.
		/// </summary>
		public static string T(this string text, params object[] args) => args.Length == 0 ? text : string.Format(text, args);

		/// <summary>
		/// The text on one line: line breaks and runs of spaces become one space.
		/// </summary>
		public static string Scrub(this string text) => string.Join(" ", (text ?? "").Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
	}
}
