/*
 * NSBox subclass registered under its own class name so it can be created from nibs. It raises a
 * parameterless Clicked event on mouse-up.
 */
using System;

using AppKit;
using Foundation;
using CoreAnimation;
using CoreGraphics;



#region Mac

namespace EldaTro
{

	[Register(nameof(NSDMBox))]
	public class NSDMBox : NSBox
	{

	#region Events

		public event EventHandler Clicked;
		public delegate void EventHandler();

	#endregion Events



	#region Constructors

		public NSDMBox() : base() { }
		public NSDMBox(IntPtr handle) : base(handle) { }
		public NSDMBox(NSCoder coder) : base(coder) { }
		public NSDMBox(NSObjectFlag t) : base(t) { }
		public NSDMBox(CGRect rect) : base(rect) { }

	#endregion Constructors



	#region Event handlers

		public override void MouseUp(NSEvent theEvent)
		{
			// Double and later clicks are ignored. If reading ClickCount throws, the event still
			// fires.
			try
			{
				if (theEvent.ClickCount > 1)
					return;
			}
			catch { }

			Clicked?.Invoke();
		}

	#endregion Event handlers

	}

}

#endregion Mac
