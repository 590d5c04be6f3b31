using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using Foundation;
using AppKit;
using CoreGraphics;

using EldaTro.Shared;
using static EldaTro.Shared.IMultiPanelItemVM;


namespace EldaTro
{

	/// <summary>
	/// The Mac half of FlowPanelVM: the paging and box bookkeeping a scrolling panel keeps next to
	/// its items.
	/// </summary>
	public abstract class FlowPanelVM<T> : Shared.FlowPanelVM<T> where T : IComparable<T>
	{
		/// <summary>
		/// Where boxes added next are placed.
		/// </summary>
		public Place BringPosition { get; set; } = Place.Pre;
		/// <summary>
		/// Where boxes removed next are taken from.
		/// </summary>
		public Place TerminatePosition { get; set; } = Place.Pre;

		/// <summary>
		/// Height of the visible part of the panel.
		/// </summary>
		protected nfloat MultiPanelViewHeight { get; set; }
		/// <summary>
		/// Gap between two boxes.
		/// </summary>
		protected float MarginSize { get; set; } = 8;
		/// <summary>
		/// Space inside the panel's edges.
		/// </summary>
		protected float PaddingSize { get; set; } = 4;
		/// <summary>
		/// Lowest y the boxes may reach; no limit until set.
		/// </summary>
		protected nfloat MaximumY { get; set; } = nfloat.MaxValue;

		/// <summary>
		/// Every item of the panel gets a box.
		/// </summary>
		protected int ItemsToShow => Items.Count;

		/// <summary>
		/// Boxes waiting for a UI entry, keyed by the UI index they will take.
		/// </summary>
		protected FlowItemsByIndex UniqueItems = new FlowItemsByIndex();
		/// <summary>
		/// The boxes shown, by UI index.
		/// </summary>
		protected Dictionary<int, List<IFlowItem<T>>> UniqueUIItems = new Dictionary<int, List<IFlowItem<T>>>();
		/// <summary>
		/// The boxes shown with the value each shows, in the order they were added.
		/// </summary>
		protected FlowItemsByValue<T> UIItemsByValue = new FlowItemsByValue<T>();

		/// <summary>
		/// The pages the boxes are split into, with the size of each box.
		/// </summary>
		protected List<FlowPage> Pages = new List<FlowPage>();
		/// <summary>
		/// The page shown; null before paging starts.
		/// </summary>
		protected int? Page { get; set; }

		/// <summary>
		/// True when a box shows value.
		/// </summary>
		protected static bool ContainsKey(FlowItemsByValue<T> items, T value) => items.ContainsKey(value);

		/// <summary>
		/// The nfloat overloads of System.Math that the layout uses.
		/// </summary>
		protected static class Math
		{
			public static nfloat Min(nfloat a, nfloat b) => (a < b) ? a : b;
		}
	}

	/// <summary>
	/// Boxes queued by the UI index they will take; each is added at the next free index.
	/// </summary>
	public class FlowItemsByIndex : IEnumerable<KeyValuePair<int, List<object>>>
	{
		private readonly SortedDictionary<int, List<object>> ByIndex = new SortedDictionary<int, List<object>>();

		/// <summary>
		/// Queues item at the next free index.
		/// </summary>
		public void Add(object item) => ByIndex.Add(ByIndex.Count, new List<object> { item });

		public IEnumerator<KeyValuePair<int, List<object>>> GetEnumerator() => ByIndex.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	/// <summary>
	/// Boxes in the order they were added, each with the value it shows.
	/// </summary>
	public class FlowItemsByValue<T> : List<IFlowItem<T>> where T : IComparable<T>
	{
		private readonly List<T> Values = new List<T>();

		/// <summary>
		/// Adds item, showing value, at the end.
		/// </summary>
		public void Add(T value, IFlowItem<T> item)
		{
			Values.Add(value);
			Add(item);
		}

		public new void RemoveAt(int index)
		{
			Values.RemoveAt(index);
			base.RemoveAt(index);
		}

		public new void Clear()
		{
			Values.Clear();
			base.Clear();
		}

		/// <summary>
		/// True when a box shows value.
		/// </summary>
		public bool ContainsKey(T value) => Values.Contains(value);
	}

	/// <summary>
	/// One page of boxes: the size of each box, in order.
	/// </summary>
	public class FlowPage
	{
		public List<FlowPageItem> Items { get; } = new List<FlowPageItem>();

		/// <summary>
		/// The boxes' heights added up.
		/// </summary>
		public float Height => Items.Sum(i => i.Height);
	}

	/// <summary>
	/// The size of one box on a page.
	/// </summary>
	public class FlowPageItem
	{
		public float Width { get; set; }
		public float Height { get; set; }
	}

	/// <summary>
	/// A view that stacks the boxes of a panel from the top down.
	/// </summary>
	public partial class MultiPanelVM<T> : NSDMView
	{
		/// <summary>
		/// Space above the first box.
		/// </summary>
		public float YMargin { get; set; }

		/// <summary>
		/// Lays the subviews out one under the other at the view's width, starting at YMargin.
		/// </summary>
		public virtual void ResizeItems()
		{
			nfloat y = YMargin;
			foreach (var view in Subviews)
			{
				view.Frame = new CGRect(0, y, Frame.Width, view.Frame.Height);
				y += view.Frame.Height;
			}
		}
	}

	/// <summary>
	/// The top-level view of one box in a scrolling panel; boxes placed after it nest inside.
	/// </summary>
	public class FlowItemVM<T> : MultiPanelVM<T>
	{
	}

	/// <summary>
	/// Sizes shared by the boxes of all panels.
	/// </summary>
	public static class MultiPanel
	{
		/// <summary>
		/// The size of the largest rating label.
		/// </summary>
		public static SizeF MaximumRatingLabelSize { get; set; }
	}

	/// <summary>
	/// Application-wide state the panels ask about.
	/// </summary>
	public static partial class AppManager
	{
		/// <summary>
		/// True on the main (UI) thread.
		/// </summary>
		public static bool IsMainThread => NSThread.IsMain;
	}

	/// <summary>
	/// Text lookups by key.
	/// </summary>
	public static class NSStringExtensions
	{
		/// <summary>
		/// The text stored under key.
		/// </summary>
		public static string Localize(string key) => Loc.Localize(key, null);
	}

	/// <summary>
	/// Layout helpers on views and sizes.
	/// </summary>
	public static class ScrollPanelExtensions
	{
		/// <summary>
		/// The value of a layout attribute of the view's frame, in its superview's coordinates
		/// (Top and Bottom follow whether the superview is flipped).
		/// </summary>
		public static nfloat AT(this NSView view, NSLayoutAttribute attribute)
		{
			var f = view.Frame;
			var flipped = view.Superview?.IsFlipped ?? false;
			switch (attribute)
			{
				case NSLayoutAttribute.Left:
				case NSLayoutAttribute.Leading: return f.X;
				case NSLayoutAttribute.Right:
				case NSLayoutAttribute.Trailing: return f.X + f.Width;
				case NSLayoutAttribute.Top: return flipped ? f.Y : f.Y + f.Height;
				case NSLayoutAttribute.Bottom: return flipped ? f.Y + f.Height : f.Y;
				case NSLayoutAttribute.Width: return f.Width;
				case NSLayoutAttribute.Height: return f.Height;
				case NSLayoutAttribute.CenterX: return f.X + (f.Width / 2);
				case NSLayoutAttribute.CenterY: return f.Y + (f.Height / 2);
				default: return 0;
			}
		}

		/// <summary>
		/// Tells the view its subviews changed size, so it is laid out again.
		/// </summary>
		public static void SubviewsDidResize(this NSView view)
		{
			view.NeedsLayout = true;
		}

		/// <summary>
		/// A size in points, unchanged: Mac and iOS points are the same.
		/// </summary>
		public static nfloat ToIOS(this nfloat value) => value;

		/// <summary>
		/// Runs action on each element of array.
		/// </summary>
		public static void ForEach<T>(this T[] array, Action<T> action) => Array.ForEach(array, action);
	}

	/// <summary>
	/// The scroll-panel half of NSDMView: named colours a panel's background can be set to.
	/// </summary>
	public partial class NSDMView
	{
		/// <summary>
		/// "indigo" and "purple" share one colour.
		/// </summary>
		public static readonly Dictionary<string, NSColor> Colors = new Dictionary<string, NSColor>()
		{
			{ "red", NSColor.Red },
			{ "orange", NSColor.Orange },
			{ "yellow", NSColor.Yellow },
			{ "green", NSColor.Green },
			{ "blue", NSColor.Blue },
			{ "indigo", NSColor.Purple },
			{ "purple", NSColor.Purple },
		};
	}

}
