/*
 * Adapts an AppKit NSPopUpButton to the shared choice interface. The popup's first item is
 * reserved for the placeholder, so caller indices and native indices differ by one. Index
 * properties, SetText and SetTooltip add or remove that offset, and ItemCount leaves that item
 * out. AddItem appends with no offset, so the mapping holds only while the reserved first item is
 * in place. A native activation raises SelectionChanged. The setters here do not raise it.
 */
using System;
using System.Runtime.CompilerServices;

using AppKit;

using EldaTro.Shared;

namespace EldaTro
{
    public sealed class DropDownVM<T> : ChoiceVM<T>
    {
        /// <summary>
        /// The wrapped popup, which must not be null because the constructor subscribes to it at
        /// once.
        /// </summary>
        private NSPopUpButton DropDown;
        NSComboBox PlaceholderBox;

        public override event EventHandler SelectionChanged, LostFocus;

        [MethodImpl(MethodImplOptions.NoInlining)]

        public DropDownVM(NSPopUpButton dropDown, NSComboBox placeholder = null)
        {
            DropDown = dropDown;
            PlaceholderBox = placeholder;
            // The subscription is made once and is never removed.
            DropDown.Activated += DropDown_Activated;
        }

        public override bool Enabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                DropDown.Enabled = value;
            }
        }

        public override bool Visible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                DropDown.Hidden = !value;
            }
        }

        public override string Placeholder
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public override int SelectedIndex
        {
            // Placeholder box has an index offset of '-1'
            get => (int)DropDown.IndexOfSelectedItem - 1;
            // The getter subtracts one: native index 3 gives caller index 2. If AppKit reports -1
            // for no selection, the result is -2.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {

                // Placeholder box has an index offset of '-1'
                DropDown.SelectItem(value + 1);
            }
        }

        public override int SilentSelectedIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {

                // Silently update the DropDown's internal flag
                SelectedIndex = value;
            }
        }

        public override string BackgroundColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// The count excludes the placeholder item.
        /// </summary>
        public override int ItemCount { [MethodImpl(MethodImplOptions.NoInlining)] get { return Math.Max(0, (int) DropDown.ItemCount - 1); } }

        [MethodImpl(MethodImplOptions.NoInlining)]

        public override void Clear()
        {
            // The native items, including the first one, are removed before the base class clears
            // its own state.
            DropDown.RemoveAllItems();
            base.Clear();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]

        public override void AddItem(string txt)
        {
            // Appended at the end. With the reserved item plus two entries, the new item is native
            // index 3 and caller index 2.
            DropDown.AddItem(txt);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]

        public override void SetText(int idx, string txt)
        {

            // Placeholder box has an index offset of '-1'
            DropDown.ItemAt(idx + 1).Title = txt;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]

        public override void SetTooltip(int idx, string txt)
        {

            // Placeholder box has an index offset of '-1'
            DropDown.ItemAt(idx + 1).ToolTip = txt;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]

        private void DropDown_Activated(object s, EventArgs e)
        {
            // Note runs before SelectionChanged, and the null-conditional call tolerates having no
            // subscribers.
            Note("", DropDown, NoteType.EVENT, NoteLevel.INFO, "SelectionChanged");
            SelectionChanged?.Invoke();
        }
    }
}
