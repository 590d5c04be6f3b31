/*
 * Adapts an AppKit NSButton used as a checkbox, mapping between its On, Off and Mixed states and
 * bool or bool? values. A user activation reaches Changed through CheckBox_Activated. None of the
 * setters here raise Changed. SilentCheckedState can first switch on AllowsMixedState and then
 * writes through CheckedState, so both setters share one mapping.
 */
using System;
using System.Runtime.CompilerServices;

using AppKit;

using EldaTro.Shared;

namespace EldaTro
{
    public class CheckBoxVM : VM, ICheckBoxVM, IControlVM
    {
        protected NSButton CheckBox;
        /// <summary>
        /// When true, SilentCheckedState never turns on AllowsMixedState.
        /// </summary>
        protected bool DisallowClickToIndeterminate;

        public event EventHandler Changed, LostFocus;

        [MethodImpl(MethodImplOptions.NoInlining)]

        public CheckBoxVM(NSButton checkBox, bool disallowClickToIndeterminate = false)
        {
            CheckBox = checkBox;
            DisallowClickToIndeterminate = disallowClickToIndeterminate;

            // The subscription is made once and is never removed, so each native activation raises
            // Changed.
            CheckBox.Activated += CheckBox_Activated;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]

        private void CheckBox_Activated(object sender, EventArgs e)
        {
            Note("", CheckBox, NoteType.EVENT, NoteLevel.INFO, "Activated");
            Changed?.Invoke();
        }

        public string Text
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                CheckBox.Title = value;
            }
        }

        public bool Enabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                CheckBox.Enabled = value;
            }
        }

        public bool Checked
        {
            // Mixed reads as false here, the same as Off. Use CheckedState to tell the two apart.
            get => CheckBox.State == NSCellStateValue.On;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                CheckBox.State = (value ? NSCellStateValue.On : NSCellStateValue.Off);
            }
        }

        public System.Nullable<bool> CheckedState
        {
            // Traced: Mixed gives null, On gives true and Off gives false.
            get => CheckBox.State == NSCellStateValue.Mixed ? (bool?)null : CheckBox.State == NSCellStateValue.On;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {

                // This is the reverse of the getter: null gives Mixed, true gives On and false
                // gives Off.
                CheckBox.State = value.HasValue
                    ? (value.Value ? NSCellStateValue.On : NSCellStateValue.Off)
                    : NSCellStateValue.Mixed;
            }
        }

        public System.Nullable<bool> SilentCheckedState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {

                // Silently update the CheckBox's internal flag
                if ((!DisallowClickToIndeterminate) && ((!value.HasValue) || value.Value))
                    CheckBox.AllowsMixedState = true;

                // AllowsMixedState is set before the state, and it is only ever switched on here,
                // never off. For example, false leaves the flag unchanged and sets Off, while null
                // with the flag allowed enables it and sets Mixed.
                CheckedState = value;
            }
        }

        public bool Visible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Visible is the inverse of the Hidden flag.
                CheckBox.Hidden = !value;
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
    }
}
