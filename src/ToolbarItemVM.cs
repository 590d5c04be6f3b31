/*
 * Adapts an NSToolbarItem to the button view-model, with the item's Activated action leading to
 * the Clicked event. Text, Name and Path all write the item's Label, so whichever is set last is
 * shown. ToolTip and Placeholder both write its tool tip.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using System.Timers;
using EldaTro.Shared;
using SkiaSharp;

namespace EldaTro
{
	public class ToolbarItemVM : VM, IButtonVM
	{
		protected NSToolbarItem ToolbarItem;

		public event EventHandler Clicked = delegate { };

		public event VM.EventHandler LostFocus = delegate { };

		public ToolbarItemVM (NSToolbarItem toolbarItem)
		{
			this.ToolbarItem = toolbarItem;

			// Subscribed once in the constructor, so each activation raises Clicked exactly once.
			this.ToolbarItem.Activated += this.HandleClick;
		}

		public bool Visible { set{ } }
		public bool Enabled { set{ this.ToolbarItem.Enabled = value; } }
		public string Text { set{ this.ToolbarItem.Label = value; } }
		public string ToolTip { set{ this.ToolbarItem.ToolTip = value; } }
		public string Name { set{ this.ToolbarItem.Label = value; } }

		public string Path { set{ this.ToolbarItem.Label = value; } }

		public string BackgroundColor {
			set {
			}
		}


		public double Width {
			get
			{
				// Width and Height report the item's maximum size, not the size it is drawn at.
				return this.ToolbarItem.MaxSize.Width;
			}
		}

		public double Height {
			get
			{
				return this.ToolbarItem.MaxSize.Height;
			}
		}
		public string Placeholder {
			set {
				this.ToolbarItem.ToolTip = value;
			}
		}

		public string Color {
			set {
			}
		}

		public void SetImage(object image)
		{
		}

		/// <summary>
		/// Raises Clicked.
		/// </summary>
		private void HandleClick(object s, EventArgs e)
		{
			this.Clicked();
		}

	}
}
