/*
 * Exposes an NSScrollView through the shared panel interface: Width and Height read its bounds,
 * Visible toggles Hidden, Text and Placeholder both set the tooltip, and Enabled is ignored. The
 * constructor enables layer backing with MasksToBounds off so layer content can draw past the
 * view's edges.
 */
using System;

using AppKit;
using CoreAnimation;
using CoreGraphics;

using EldaTro.Shared;


namespace EldaTro
{

	public class ScrollViewVM : IPanelVM
	{

	#region Events

		public event Shared.VM.EventHandler LostFocus;

	#endregion Events



	#region Protected fields

		protected NSScrollView ScrollView;

	#endregion Protected fields



	#region Public properties

		public double Width => ScrollView.Bounds.Width;
		public double Height => ScrollView.Bounds.Height;

		public bool Visible { set => ScrollView.Hidden = !value; }

		public string Text { set => ScrollView.ToolTip = value; }
		public bool Enabled { set { } }
		public string BackgroundColor { set => ScrollView.BackgroundColor = Extensions.ToNSColor_(value); }

		public string Placeholder
		{
			set
			{
				Text = value;
			}
		}

	#endregion Public properties



	#region Constructors

		public ScrollViewVM(NSScrollView scrollView)
		{
			ScrollView = scrollView;

			ScrollView.WantsLayer = true;
			ScrollView.Layer.MasksToBounds = false;
		}

	#endregion Constructors

	}

}
