using AppKit;
using Foundation;

namespace EldaTro
{
	public partial class MoveForm
	{
		/// <summary>
		/// The controller of the form's window, which the window's awake hands on to.
		/// </summary>
		NSObject viewController => WindowController ?? new NSObject();
	}
}

namespace EldaTro
{
	using System;
	using System.Collections.Generic;
	using System.Collections.Specialized;
	using EldaTro.Shared;

	/// <summary>
	/// What the statements, sales and terms sections share: loading their type segments and
	/// preview, and following their collection.
	/// </summary>
	public static class SectionPaneExtensions
	{
		static readonly Dictionary<Action, NotifyCollectionChangedEventHandler> Handlers = new();

		public static void LoadSection<T>(this NSDMViewController pane, dynamic typeVM, PreviewVM<T> preview, INotifyCollectionChanged items, Action refresh) where T : class
		{
			typeVM.Load();
			typeVM.Localize();
			typeVM.ModelToView();
			preview.Load();
			preview.OnActivate();
			if (items == null)
				return;
			NotifyCollectionChangedEventHandler handler = (s, e) => pane.BeginInvokeOnMainThread(refresh);
			Handlers[refresh] = handler;
			items.CollectionChanged += handler;
		}

		public static void UnloadSection<T>(this NSDMViewController pane, dynamic typeVM, PreviewVM<T> preview, INotifyCollectionChanged items, Action refresh) where T : class
		{
			if (items != null && Handlers.Remove(refresh, out var handler))
				items.CollectionChanged -= handler;
			typeVM.Unload();
			preview.OnDeactivate();
			preview.Unload();
		}

		/// <summary>
		/// Fills a grid with the items, sorted as the grid is.
		/// </summary>
		public static void ReloadFrom<T>(this GridVM<T> grid, IEnumerable<T> items) where T : class => grid.ReloadItems(items);
	}
}
