#nullable disable warnings
using System;
using System.Collections.Generic;
using Foundation;
using AppKit;

using EldaTro.Shared;

namespace EldaTro
{
	/// <summary>
	/// Base for the panes. AwakeFromNib clears observers, then runs OnAwakeFromNib, then Load, so a
	/// subclass registers its observers once per awake.
	/// </summary>
	public abstract class NSDMViewController : NSViewController
	{
	  public virtual void SelectItem(PersistableObject item)
	  {
			if (item is null)
				return;

			var openItems = Properties.Settings.Default.OpenItemOrFolderDefault;

			// A null setting means ask the user. Open or Folder is saved, so later calls skip the
			// alert. Cancel saves nothing, so the question comes back next time.
			if (openItems is null)
			{
				var alert = new NSAlert { MessageText = item.Name ?? string.Empty };

				alert.AddButton(LocalizationKeys.OpenItems.Localized());
				alert.AddButton(LocalizationKeys.OpenFolder.Localized());
				alert.AddButton(LocalizationKeys.Cancel.Localized());

				var choice = alert.RunModal();

				if (choice == (long) NSAlertButtonReturn.Third)
					return;

				openItems = choice == (long) NSAlertButtonReturn.First;

				Properties.Settings.Default.OpenItemOrFolderDefault = openItems;
				Properties.Settings.Default.     Save();
			}

			// true opens the item itself. false reveals it in Finder.
			if (openItems ?? false)
				item.URL.AsURL().Perform();
			else
				item.URL.AsURL().RevealInFinder();
	  }

	  /// <summary>
	  /// The pane's preview, once the pane has made it.
	  /// </summary>
	  protected IPreviewPane Preview;

	  public virtual void SetPreviewMode(PreviewMode mode) => Preview.Show(mode);

	  /// <summary>
	  /// The main window's search text, which filters the pane's grid.
	  /// </summary>
	  public string SearchText { get; private set; }

	  /// <summary>
	  /// Filters the grid by the words of the text.
	  /// </summary>
	  public void Search(string text)
	  {
			SearchText = text;
			Refresh();
	  }

	  protected FilterData GetFilterData()
	  {
			return new FilterData { RawText = SearchText, FindWholeWordsOnly = App.CUR?.Options?.FilterWholeWordsOnly ?? false };
	  }

	  /// <summary>
	  /// The grid's context menu: one item per command, which runs it on the selection.
	  /// </summary>
	  protected static NSMenu CommandMenu(IEnumerable<GridCommand> commands, Action<Enum> exec)
	  {
			var menu = new NSMenu();
			foreach (GridCommand command in commands)
			{
				var item = new NSMenuItem(command.Text) { Tag = Convert.ToInt32(command.Command) };
				Enum value = command.Command;
				item.Activated += (s, e) => exec(value);
				menu.AddItem(item);
			}
			return menu;
	  }

	  public override void AwakeFromNib()
	  {
			base.AwakeFromNib();

			this.RemoveObservers();									// neccessary installing a handler for AwakeFromNib notification outside its control

			OnAwakeFromNib();

			Load();
		}

	  public void Load() => OnLoad();

		public void Unload() => OnUnload();

		public virtual void Refresh() { }

		protected virtual void OnAwakeFromNib() { }
		
		protected virtual void OnLoad() { }
		
		protected virtual void OnUnload() { this.RemoveObservers(); }
	}
}
