/*
 * Adapts an AppKit NSDatePicker to the shared date interface. A user activation reaches Changed
 * through DatePicker_Activated. Value, MinDate and MaxDate all convert through ToNSDate, which
 * treats dates of unspecified kind as local time. A null date or DateTime's default value is shown
 * as 1 January 2000 rather than left empty.
 */
using System;
using System.Runtime.CompilerServices;

using AppKit;
using Foundation;

using EldaTro.Shared;

namespace EldaTro
{
    public class DateVM : VM, IDateVM, IControlVM
    {
        /// <summary>
        /// The wrapped picker, which must not be null because the constructor subscribes to it at
        /// once.
        /// </summary>
        protected NSDatePicker DatePicker;

        public event EventHandler Changed, LostFocus;

        [MethodImpl(MethodImplOptions.NoInlining)]

        public DateVM(NSDatePicker datePicker)
        {
            DatePicker = datePicker;
            // The subscription is made once and is never removed.
            datePicker.Activated += DatePicker_Activated;
        }

        public bool Enabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                DatePicker.Enabled = value;
            }
        }

        public bool Visible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                DatePicker.Hidden = !value;
            }
        }

        public System.Nullable<DateTime> Value
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {

                // Null and default(DateTime) both display as 1 January 2000. Any other date is
                // passed through ToNSDate unchanged.
                DatePicker.DateValue = (!value.HasValue) ||
                    (value.Value == default(System.DateTime)) ? ToNSDate(new DateTime(2000, 1, 1)) :
                    ToNSDate(value.Value);
            }
        }

        public DateTime MinDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {

                // The limits go through the same conversion as Value, so dates of unspecified kind
                // are read as local here too.
                DatePicker.MinDate = ToNSDate(value);
            }
        }

        public DateTime MaxDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                DatePicker.MaxDate = ToNSDate(value);
            }
        }

        public bool MultipleValues
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public DateTime? SilentValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {

                // Null becomes the same fallback date that Value chooses. Both paths therefore
                // agree, and neither raises Changed.
                if (!value.HasValue) Value = new DateTime(2000, 1, 1);
                else Value = value;
            }
        }

        public string BackgroundColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public string Placeholder
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        private static NSDate ToNSDate(DateTime date)
        {
            // NSDate needs a known time zone, so unspecified dates are taken as local
            if (date.Kind == DateTimeKind.Unspecified) date = DateTime.SpecifyKind(date, DateTimeKind.Local);
            // Example: new DateTime(2000, 1, 1) has Kind Unspecified, so it is treated as local
            // midnight before the cast.
            return (NSDate) date;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]

        private void DatePicker_Activated(object s, EventArgs e)
        {
            // Note runs before Changed, and the null-conditional call tolerates having no
            // subscribers.
            Note("", DatePicker, NoteType.EVENT, NoteLevel.INFO, "Changed");
            Changed?.Invoke();
        }
    }
}
