/*
 * Binds a date view-model to two text fields: the editable Date field and ReflectedDate, which
 * copies Date's text when the base class calls ShowReflectedDate. Ending an edit in Date raises
 * LostFocus.
 */
using System;
using AppKit;
using Foundation;
using EldaTro.Shared;

namespace EldaTro
{
	public class DateExtVM : DateBaseVM, IDateVM
	{
		protected NSTextField Date;
		protected NSTextField ReflectedDate;

		public event VM.EventHandler LostFocus = delegate { };

		public DateExtVM (NSTextField date, NSTextField reflectedDate)
		{
			this.Date = date;
			this.ReflectedDate = reflectedDate;

			this.Date.EditingEnded += Date_EditingEnded;
		}

		public DateTime MinDate { set {
			}
		}

		public DateTime MaxDate { set {
			}
		}

		public bool Visible { set {
				this.Date.Hidden = !value;
				this.ReflectedDate.Hidden = !value;
			}
		}

		public bool MultipleValues { set {
			}
		}

		public string BackgroundColor { set {
			}
		}

		public string Placeholder { set {
				this.Date.PlaceholderString = value;
			}
		}

		protected override void ShowDate(string date)
		{
			// A null date shows as an empty field.
			this.Date.StringValue = date ?? string.Empty;
		}

		protected override void ShowPlaceholder(bool show)
		{
			// Showing the placeholder means emptying the field so that PlaceholderString appears.
			// Hiding it leaves the current text as it is.
			if (show)
				this.Date.StringValue = string.Empty;
		}

		public bool Enabled { set {
				this.Date.Enabled = value;
			}
		}

		protected override void ShowReflectedDate()
		{
			this.ReflectedDate.StringValue = this.Date.StringValue;
		}

		void Date_EditingEnded(object s, EventArgs e)
		{
			this.LostFocus();
		}
	}
}
