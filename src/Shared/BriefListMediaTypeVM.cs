/*
 * Keeps three media-type choices (still, video, illustration) in step with the ShowStills,
 * ShowVideo and ShowIllustration preferences, in both directions. A user change writes all three
 * preferences. A preference change updates only its own choice and then writes all three back.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
    {
	public class BriefListMediaTypeVM : VM
		{
		public IMultiChoiceVM			type;

		/// <summary>
		/// Positions of the choices in the widget; they must match the order of the choices in the
		/// view.
		/// </summary>
		private const int				idxImage = 0;
		private const int				idxVideo = 1;
		private const int				idxIllustration = 2;

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void			OnLoad()
			{
			type									= widget<IMultiChoiceVM>		("type");

			// The preferences handler is attached in OnLoad. Any other property name falls through
			// all three checks and changes nothing.
			Ctx.Prefs.PropertyChanged	+= delegate (object sender, Shared.PropertyChangedEventArgs e)
				{
				if ("ShowStills".Equals(e.Property))
					{
					type.Choice<IChoiceItemVM>(idxImage).Selected = Ctx.Prefs.ShowStills;
					TypeSelect_SelectionChanged();
					}
				if ("ShowVideo".Equals(e.Property))
					{
					type.Choice<IChoiceItemVM>(idxVideo).Selected = Ctx.Prefs.ShowVideo;
					TypeSelect_SelectionChanged();
					}
				if ("ShowIllustration".Equals(e.Property))
					{
					type.Choice<IChoiceItemVM>(idxIllustration).Selected = Ctx.Prefs.ShowIllustration;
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
			type.LocalizeChoice(idxImage,			LocStr.MediaType_Still);
			type.LocalizeChoice(idxVideo,			LocStr.MediaType_Video);
			type.LocalizeChoice(idxIllustration,	LocStr.MediaType_Illustration);
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void					TypeSelect_SelectionChanged()
			{
			// All three preferences are written every time, even when only one choice changed.
			Ctx.Prefs.ShowStills			= type.Choice<IChoiceItemVM>(idxImage).Selected;
			Ctx.Prefs.ShowVideo				= type.Choice<IChoiceItemVM>(idxVideo).Selected;
			Ctx.Prefs.ShowIllustration		= type.Choice<IChoiceItemVM>(idxIllustration).Selected;
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void						ModelToView()
			{
			type.Choice<IChoiceItemVM>(idxImage).Selected				= Ctx.Prefs.ShowStills;
			type.Choice<IChoiceItemVM>(idxVideo).Selected				= Ctx.Prefs.ShowVideo;
			type.Choice<IChoiceItemVM>(idxIllustration).Selected		= Ctx.Prefs.ShowIllustration;
			// Hooked only after the three choices have been set from the preferences.
			type.SelectionChanged		+= TypeSelect_SelectionChanged;
			}
		}
    }
