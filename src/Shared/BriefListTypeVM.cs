/*
 * Keeps the creative and custom content choices in step with the ShowCreativeBriefs and
 * ShowCustomContent preferences. A user change writes both preferences, and a preference change
 * updates its own choice and then writes both back.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
    {
	public class BriefListTypeVM : VM
		{
		public IMultiChoiceVM			type;

		/// <summary>
		/// Positions of the choices in the widget; they must match the order in the view.
		/// </summary>
		private const int				idxCreative = 0;
		private const int				idxCustomContent = 1;

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void			OnLoad()
			{
			type									= widget<IMultiChoiceVM>		("type");

			Ctx.Prefs.PropertyChanged	+= delegate (object sender, Shared.PropertyChangedEventArgs e)
				{
				if ("ShowCreativeBriefs".Equals(e.Property))
					{
					type.Choice<IChoiceItemVM>(idxCreative).Selected = Ctx.Prefs.ShowCreativeBriefs;
					TypeSelect_SelectionChanged();
					}
				if ("ShowCustomContent".Equals(e.Property))
					{
					type.Choice<IChoiceItemVM>(idxCustomContent).Selected = Ctx.Prefs.ShowCustomContent;
					TypeSelect_SelectionChanged();
					}
				};
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void			OnUnload()
			{
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void						Localize()
			{
			// The two choices are labelled in different ways: creative through
			// BatchForm.LocalizeEng, custom content from BriefType.CustomContent.Str.
			BatchForm.LocalizeEng(type, idxCreative);
			type.LocalizeChoice(idxCustomContent,	BriefType.CustomContent.Str);
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void					TypeSelect_SelectionChanged()
			{
			Ctx.Prefs.ShowCreativeBriefs	= type.Choice<IChoiceItemVM>(idxCreative).Selected;
			Ctx.Prefs.ShowCustomContent		= type.Choice<IChoiceItemVM>(idxCustomContent).Selected;
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void						ModelToView()
			{
			type.Choice<IChoiceItemVM>(idxCreative).Selected				= Ctx.Prefs.ShowCreativeBriefs;
			type.Choice<IChoiceItemVM>(idxCustomContent).Selected			= Ctx.Prefs.ShowCustomContent;
			// Hooked after both choices have been set from the preferences.
			type.SelectionChanged		+= TypeSelect_SelectionChanged;
			}
		}
    }
