/*
 * Describes one grid command: its enum value, the resource key of its label, and an optional
 * hotkey with modifier. Text looks up the label by TextKey and appends an ellipsis character when
 * AddEllipses is set.
 */
using System;

namespace EldaTro.Shared
{
	//--------------------------------------------------------------------------------------------------
	public class GridCommand
	{
		public Enum Command;
		public int TextKey;
		public bool AddEllipses;
		/// <summary>
		/// Null by default.
		/// </summary>
		public string Hotkey;
		public GridHotkeyModifier HotkeyModifier;
		//--------------------------------------------------------------------------------------------------
		public GridCommand(Enum command, int textKey, bool addEllipses = false, string hotkey = null, GridHotkeyModifier hotkeyModifier = GridHotkeyModifier.None)
		{
			Command = command;
			TextKey = textKey;
			AddEllipses = addEllipses;
			Hotkey = hotkey;
			HotkeyModifier = hotkeyModifier;
		}
		//--------------------------------------------------------------------------------------------------
		public string Text => Rsc.GetString(TextKey) + (AddEllipses ? "…" : "");
	}
}
