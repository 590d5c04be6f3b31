/*
 * Exposes any NSView through the shared panel interface: Text and Placeholder set its tooltip,
 * Visible toggles Hidden, and Width and Height read its bounds. Enabled takes effect only when the
 * view is an NSControl.
 */
using System;

using AppKit;
using CoreAnimation;
using CoreGraphics;

using EldaTro.Shared;


namespace EldaTro
{

	public class ViewVM : IPanelVM
	{

	#region Events

		public event Shared.VM.EventHandler LostFocus;

	#endregion Events


	#region Protected fields

		protected NSView View;

	#endregion Protected fields


	#region Public properties

		public string Text { set => View.ToolTip = value; }
		public bool Enabled
		{
			set
			{
				if (View is NSControl control)
					control.Enabled = value;
			}
		}
		public bool Visible { set => View.Hidden = !value; }
		/// <summary>
		/// The colour is set on the layer, which the constructor ensures exists by turning on
		/// WantsLayer.
		/// </summary>
		public string BackgroundColor { set => View.Layer.BackgroundColor = Extensions.ToNSColor_(value).CGColor; }

		public double Width => View.Bounds.Width;
		public double Height => View.Bounds.Height;

		public string Placeholder
		{
			set
			{
				Text = value;
			}
		}

	#endregion Public properties


	#region Constructors

		public ViewVM(NSView view)
		{
			View = view;

			View.WantsLayer = true;
			View.Layer.MasksToBounds = false;
		}

	#endregion Constructors

	}

}
