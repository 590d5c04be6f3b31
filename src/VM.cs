/*
 * Wraps AppKit controls (a text field, a text view, a status image, a tab item and a window)
 * behind the shared view-model interfaces. Common code can then set text, visibility and
 * enablement and receive change events. The text wrappers subscribe to the native control's
 * notifications and forward them as Changed or Entered through DoEvent. SilentText writes through
 * DoSilent instead of a plain assignment. Setters that the native control has no counterpart for
 * are accepted and discarded, so each wrapper still satisfies its interfaces. FieldStatusVM keeps
 * its flags in fields and recomputes the image view's state after each flag or error assignment.
 */
using AppKit;
using EldaTro.Shared;
using System;

namespace EldaTro
{
	/// <summary>
	/// Ein einfaches Textfeld, das Text anzeigt und bei Eingabe ein Ereignis auslöst.
	/// </summary>
	public class TextFieldVM : VM, ITextBoxVM, IPanelVM
	{
		/// <summary>
		/// The wrapped control is taken as given by the constructor, and every member reads or
		/// writes it directly.
		/// </summary>
		protected NSTextField TextField;

		public event EventHandler Changed;
		public event EventHandler Entered;
		public event EventHandler LostFocus;

		/// <summary>
		/// Accepted and ignored so the class fulfils its interfaces; the native field keeps its own
		/// colours.
		/// </summary>
		public string BackgroundColor { set { } }
		public string Color { set { } }


		/// <summary>
		/// Null becomes an empty string. The write is wrapped in DoSilent, inherited from VM, while
		/// Text performs the same write without it.
		/// </summary>
		public string SilentText { set { DoSilent(() => TextField.StringValue = value ?? ""); } }
		public string Placeholder { set { TextField.PlaceholderString = value; } }

		/// <summary>
		/// Breite des Textfeldes in px zurück.
		/// </summary>
		public double Width => TextField.Frame.Width;

		/// <summary>
		/// Höhe des Textfeldes in px zurück.
		/// </summary>
		public double Height => TextField.Frame.Height;

		public TextFieldVM(NSTextField textField)
		{
			TextField = textField;
			// Changed fires for each edit. EditingEnded fires when editing of the field finishes,
			// which includes losing focus after an edit, and it is surfaced as Entered.
			TextField.Changed += TextField_Changed;
			TextField.EditingEnded += TextField_Entered;
		}

		/// <summary>
		/// Both directions coalesce null to an empty string, so callers never read null from Text.
		/// </summary>
		public string Text { get => TextField.StringValue ?? ""; set => TextField.StringValue = value ?? ""; }

		public bool Visible { set => TextField.Hidden = !value; }

		/// <summary>
		/// Selects the field's text.
		/// </summary>
		public void SelectAll() => TextField.SelectText(null);

		public bool Enabled { set => TextField.Enabled = value; }

		/// <summary>
		/// Both handlers pass through DoEvent, inherited from VM, rather than invoking the events
		/// directly.
		/// </summary>
		private void TextField_Changed(object s, EventArgs e)
		{
			DoEvent(() => Changed?.Invoke());
		}

		private void TextField_Entered(object s, EventArgs e)
		{
			DoEvent(() => Entered?.Invoke());
		}
	}

	/// <summary>
	/// Ein einfaches Textfeld, das Text anzeigt und bei Eingabe ein Ereignis auslöst.
	/// </summary>
	public class TextViewVM : NSTextViewDelegate, ITextBoxVM
	{
		protected NSTextView TextView;


		/// <summary>
		/// True while DoSilent runs an action; DoEvent drops handlers while it is set.
		/// </summary>
		protected bool Silent;

		public event VM.EventHandler Changed;
		public event VM.EventHandler Entered;
		public event VM.EventHandler LostFocus;

		public bool Enabled { set { TextView.Editable = value; } }

		public string Text { get => TextView.Value; set => TextView.Value = value ?? ""; }

		public string SilentText { set { DoSilent(() => TextView.Value = value ?? ""); } }
		public string Placeholder { set { } }
		public string BackgroundColor { set { } }
		public bool Visible { set { TextView.Hidden = !value; } }
		public string Color { set { } }

		/// <summary>
		/// AppKit calls this delegate method because the constructor installs this object as the
		/// view's delegate; it reaches callers only as Changed.
		/// </summary>
		public override void TextDidChange(Foundation.NSNotification notification)
		{
			DoEvent(() => Changed?.Invoke());
		}

		public TextViewVM(NSTextView textView, NSTextAlignment alignment = NSTextAlignment.Left, float fontSize = 12)
		{
			TextView = textView;
			// Registering this object as delegate is what makes TextDidChange arrive; replacing
			// the view's delegate elsewhere would stop Changed.
			TextView.Delegate = this;
		}

		/// <summary>
		/// Saves and restores the previous flag rather than clearing it, so nested calls stay
		/// silent until the outermost one ends, and finally restores it even if the action throws.
		/// Example: outer call sets true, inner saves true and restores true, outer restores false.
		/// </summary>
		protected void DoSilent(Action action)
		{
			bool wasSilent = Silent;
			Silent = true;
			try
			{
				action();
			}
			finally
			{
				Silent = wasSilent;
			}
		}

		/// <summary>
		/// Runs the handler only outside DoSilent; anything raised inside is dropped, not deferred.
		/// </summary>
		protected void DoEvent(VM.EventHandler handler)
		{
			if (!Silent)
				handler();
		}
	}

	public class FieldStatusVM : VM, IFieldStatusVM
	{
		public event EventHandler LostFocus;
		public event EventHandler Clicked;

		protected NSDMImageView ImageView;

		public bool Visible { set { ImageView.Hidden = !value; } }

		/// <summary>
		/// Reports the reveal flag, not whether an error text is set: an Error with RevealError
		/// false reads as no error.
		/// </summary>
		public bool HasError => _RevealError;

		protected bool _Enabled;
		public bool Enabled { set { _Enabled = value; UpdateImage(); } }

		protected bool _Obliged;
		public bool Obliged { set { _Obliged = value; UpdateImage(); } }

		protected bool _Copy;
		public bool Copy { set { _Copy = value; UpdateImage(); } }


		protected bool _RevealError;
		public bool RevealError { set { _RevealError = value; UpdateImage(); } }


		protected string _Error;
		public string Error { set { _Error = value; UpdateImage(); } }

		public string BackgroundColor { set { } }

		public string Placeholder { set { } }


		public FieldStatusVM(NSDMImageView imageView)
		{
			ImageView = imageView;
			// Enabled starts true while the other flags start false and the error null, so until
			// RevealError is set the tooltip stays empty.
			_Enabled = true;
		}

		protected void UpdateImage()
		{
			// The images are the bundle's, which this build does not hold; the error shows as the
			// status's tooltip.
			ImageView.Enabled = _Enabled;
			// Null clears the tooltip; with _RevealError true and _Error null it is cleared as
			// well.
			ImageView.ToolTip = _RevealError ? _Error : null;
		}

		protected void ImageView_Clicked()
		{
		}

		private void Task_ContinueWith(System.Threading.Tasks.Task task)
		{

		}
	}

	public class TabViewItemVM : VM, ILabelVM
	{
		public event EventHandler LostFocus;


		protected NSTabViewItem TabViewItem;

		/// <summary>
		/// Writes straight to the tab label, with null becoming empty; there is no getter, so the
		/// label cannot be read back here.
		/// </summary>
		public string Text { set => TabViewItem.Label = value ?? ""; }

		public bool Enabled { set { } }

		public bool Visible { set { } }

		public string BackgroundColor { set { } }

		public string Placeholder { set { } }

		public string Color { set { } }

		public TabViewItemVM(NSTabViewItem tabViewItem)
		{
			TabViewItem = tabViewItem;
		}
	}

	/// <summary>
	/// Ein Fenster. Das Fenster muss existieren, sodass WindowVM direkt daran gebunden wird.
	/// </summary>
	public class WindowVM : VM, ILabelVM, IPanelVM
	{
		public event EventHandler LostFocus;

		protected NSWindow Window;

		/// <summary>
		/// Sets the window title, with null becoming empty; the other label and panel setters do
		/// nothing.
		/// </summary>
		public string Text { set => Window.Title = value ?? ""; }

		public bool Enabled { set { } }

		public bool Visible { set { } }

		public string BackgroundColor { set { } }

		/// <summary>
		/// Breite des Fensters in px zurück.
		/// </summary>
		public double Width { get; }

		public double Height { get; }

		public string Placeholder { set { } }

		public string Color { set { } }

		public WindowVM(NSWindow window)
		{
			Window = window;
		}
	}
}
