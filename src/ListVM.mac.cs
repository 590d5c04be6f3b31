/*
 * Wraps an ImageKit image browser view as the Mac asset list view model. Visible toggles the
 * view's Hidden flag, setting Items ignores the value and only asks the browser to reload, and
 * Enabled has no effect.
 */
using System;
using System.Collections.Generic;

using AppKit;
using ImageKit;

using EldaTro.Shared;


namespace EldaTro
{

	public class ListVM : VM, IListVM<Asset>
	{

	#region Events

		public new event Shared.VM.EventHandler LostFocus;

	#endregion Events


	#region Public fields

		public IKImageBrowserView BrowserView;

	#endregion Public fields


	#region Public properties

		public bool Visible { set => BrowserView.Hidden = !value; }
		public bool Enabled { set { } }

		public IEnumerable<Asset> Items { set => BrowserView.ReloadData(); }

	#endregion Public properties


	#region Constructors

		public ListVM(IKImageBrowserView browserView)
		{
			BrowserView = browserView;
		}

	#endregion Constructors

	}

}
