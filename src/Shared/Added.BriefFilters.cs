using System;
using System.Linq;

namespace EldaTro.Shared
{
	/// <summary>The name of a preference that changed.</summary>
	public class PropertyChangedEventArgs : System.ComponentModel.PropertyChangedEventArgs
	{
		public string Property => PropertyName;
		public PropertyChangedEventArgs(string property) : base(property) { }
	}

	/// <summary>
	/// The brief list's filter preferences, kept in Options' brief list flags; a change raises
	/// PropertyChanged with the preference's name.
	/// </summary>
	public class BriefListPrefs
	{
		public event EventHandler<PropertyChangedEventArgs> PropertyChanged;

		static Options Options => App.CUR.Options;

		public bool ShowCreativeBriefs { get => Has(Options.BriefListTypeFlags, Options.BriefListTypeFlag_Creative); set => SetType(nameof(ShowCreativeBriefs), value, Options.BriefListTypeFlag_Creative); }
		public bool ShowCustomContent { get => Has(Options.BriefListTypeFlags, Options.BriefListTypeFlag_CustomContent); set => SetType(nameof(ShowCustomContent), value, Options.BriefListTypeFlag_CustomContent); }
		public bool ShowStills { get => Has(Options.BriefListMediaTypeFlags, Options.BriefListMediaTypeFlag_Image); set => SetMedia(nameof(ShowStills), value, Options.BriefListMediaTypeFlag_Image); }
		public bool ShowVideo { get => Has(Options.BriefListMediaTypeFlags, Options.BriefListMediaTypeFlag_Video); set => SetMedia(nameof(ShowVideo), value, Options.BriefListMediaTypeFlag_Video); }
		public bool ShowIllustration { get => Has(Options.BriefListMediaTypeFlags, Options.BriefListMediaTypeFlag_Illustration); set => SetMedia(nameof(ShowIllustration), value, Options.BriefListMediaTypeFlag_Illustration); }

		static bool Has(int flags, int flag) => (flags & flag) != 0;

		void SetType(string name, bool value, int flag)
		{
			if (Has(Options.BriefListTypeFlags, flag) == value)
				return;
			Options.SetBriefListTypeFlag(value, flag);
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		}

		void SetMedia(string name, bool value, int flag)
		{
			if (Has(Options.BriefListMediaTypeFlags, flag) == value)
				return;
			Options.SetBriefListMediaTypeFlag(value, flag);
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		}
	}

	public static partial class Ctx
	{
		/// <summary>The preferences the brief list's filters show.</summary>
		public static BriefListPrefs Prefs { get; } = new BriefListPrefs();
	}

	/// <summary>One item of a multiple choice: on or off.</summary>
	public class MultiChoiceItemVM : IChoiceItemVM
	{
		readonly IMultiChoiceVM Choice;
		readonly int Index;

		public MultiChoiceItemVM(IMultiChoiceVM choice, int index) { Choice = choice; Index = index; }

		public bool Selected { get => Choice.Selection.Contains(Index); set => Choice.SetState(Index, value); }
	}

	public static class MultiChoiceExtensions
	{
		/// <summary>One item of the choice, to turn on or off.</summary>
		public static TItem Choice<TItem>(this IMultiChoiceVM choice, int idx) where TItem : class, IChoiceItemVM => new MultiChoiceItemVM(choice, idx) as TItem;

		/// <summary>Relabels an item.</summary>
		public static void LocalizeChoice(this IMultiChoiceVM choice, int idx, string txt) => choice.SetItemText(idx, txt);

		extension(BriefType type)
		{
			/// <summary>The brief type's display name.</summary>
			public string Str => Phrases.Lookup(type.ToString());
		}
	}
}
