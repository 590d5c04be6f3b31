/*
 * One box of keyword suggestions from a single source in the editor's flow panel. SuggestionType
 * picks the title colour resource, the icon, the source of term IDs and the text shown when there
 * is nothing. Term IDs are read from the suggestion data of the macro held by the parent's
 * suggestions pane. Status carries flags about the server exchange. A click either toggles the
 * term in the parent's selection (with Alt) or publishes a new-term event.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
	public abstract class SuggestBoxVM : FlowPanelItemVM<string>
	{
		#region DATA

		/// <summary>
		/// Drives every switch below; Unknown and unlisted values fall to the default branches.
		/// </summary>
		public KeywordSuggestionType SuggestionType;
		/// <summary>
		/// A flags value, so several states can be set at once; each property below tests one bit
		/// with HasFlag.
		/// </summary>
		public SuggestBoxStatus Status;
		protected int EnabledTermCount;
		protected bool DoShowMore;
		protected bool MoreAreShown;

		protected bool IsRealSuggestion => SuggestionType==KeywordSuggestionType.Real;
		protected bool IsColorSuggestion => SuggestionType==KeywordSuggestionType.Color;
		/// <summary>
		/// Textual covers EldaTroCV and Shutterstock, visual covers EldaTroColor and EldaTroImage;
		/// Real and Color are in neither group.
		/// </summary>
		protected bool IsTextualSuggestion => SuggestionType==KeywordSuggestionType.EldaTroCV || SuggestionType==KeywordSuggestionType.Shutterstock;
		protected bool IsVisualSuggestion => SuggestionType==KeywordSuggestionType.EldaTroColor || SuggestionType==KeywordSuggestionType.EldaTroImage;
		/// <summary>
		/// Real gets the realized icon; every other type, Unknown included, gets the AI icon.
		/// </summary>
		protected string IconName => IsRealSuggestion ? "action.realized.png" : "editor.ai.png";
		protected bool ContactingServer => Status.HasFlag(SuggestBoxStatus.ContactingServer);
		protected bool ServerResponseReceived => Status.HasFlag(SuggestBoxStatus.ServerResponseReceived);
		protected bool SuggestionsAvailable => Status.HasFlag(SuggestBoxStatus.SuggestionsAvailable);
		protected bool HasLoginError => Status.HasFlag(SuggestBoxStatus.HasLoginError);

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnRemoveClicked()
		{
			(Parent as SuggestionsBoxVM).RemoveAllActual(this);
		}

		/// <summary>
		/// Real and Color share DM.Rsc_PurpleX. Unknown or unlisted values call DM.Break and return
		/// DM.Rsc_DimgrayX.
		/// </summary>
		protected int TitleRscID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				switch(SuggestionType)
				{
					case KeywordSuggestionType.Unknown:
					default:
						DM.Break();
						return DM.Rsc_DimgrayX;

					case KeywordSuggestionType.Real:
						return DM.Rsc_PurpleX;

					case KeywordSuggestionType.Color:
						return DM.Rsc_PurpleX;

					case KeywordSuggestionType.EldaTroColor:
						return DM.Rsc_GoldenrodX;

					case KeywordSuggestionType.EldaTroCV:
						return DM.Rsc_SteelBlueX;

					case KeywordSuggestionType.EldaTroImage:
						return DM.Rsc_MediumSeaGreenX;

					case KeywordSuggestionType.Shutterstock:
						return DM.Rsc_FireBrickX;
				}
			}
		}

		public override FlowPanelItemType Type => FlowPanelItemType.SuggestBox;

		public bool UIUpdateNeeded => false;

		protected Macro_GetKeywordSuggestions SuggestionsMacro
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				var suggestionsPane=(Parent as SuggestionsBoxVM).SuggestionsPane;

				Debug.Assert(suggestionsPane.SuggestionsMacroNotNull(out var macro));

				return macro;
			}
		}

		/// <summary>
		/// Real and Color read their own lists, while the four service types share the general
		/// Suggestions list. Unknown yields an empty sequence.
		/// </summary>
		protected System.Collections.Generic.IEnumerable<int> TermIDs
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				switch(SuggestionType)
				{
					case KeywordSuggestionType.Unknown:
					default:
						return Enumerable.Empty<int>();

					case KeywordSuggestionType.Real:
						return SuggestionsMacro.KeywordSuggestionData.RealSuggestions.AllTermIDs();

					case KeywordSuggestionType.Color:
						return SuggestionsMacro.KeywordSuggestionData.ColorAssistSuggestions.AllTermIDs();

					case KeywordSuggestionType.EldaTroColor:
					case KeywordSuggestionType.EldaTroCV:
					case KeywordSuggestionType.EldaTroImage:
					case KeywordSuggestionType.Shutterstock:
						return SuggestionsMacro.KeywordSuggestionData.Suggestions.AllTermIDs();
				}
			}
		}

		/// <summary>
		/// Only the four service types have extra terms; Real, Color and Unknown yield an empty
		/// sequence.
		/// </summary>
		protected System.Collections.Generic.IEnumerable<int> MoreTermIDs
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				switch(SuggestionType)
				{
					case KeywordSuggestionType.Unknown:
					case KeywordSuggestionType.Real:
					case KeywordSuggestionType.Color:
					default:
						return Enumerable.Empty<int>();

					case KeywordSuggestionType.EldaTroColor:
					case KeywordSuggestionType.EldaTroCV:
					case KeywordSuggestionType.EldaTroImage:
					case KeywordSuggestionType.Shutterstock:
						return SuggestionsMacro.KeywordSuggestionData.MoreSuggestions.AllTermIDs();
				}
			}
		}

		/// <summary>
		/// The three EldaTro types share one generic text. Unknown calls DM.Break and falls back to
		/// the Shutterstock text.
		/// </summary>
		protected string EmptyResponseTxt
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				switch(SuggestionType)
				{
					case KeywordSuggestionType.Unknown:
					default:
						DM.Break();
						return DM.Localize("_No Shutterstock keywords are available._","EldaTro-2025-07-04-3766");

					case KeywordSuggestionType.Real:
						return DM.Localize("_No real suggestions._","EldaTro-2025-07-04-7769");

					case KeywordSuggestionType.Color:
						return DM.Localize("_No color assist suggestions._","EldaTro-2025-07-04-6214");

					case KeywordSuggestionType.Shutterstock:
						return DM.Localize("_No Shutterstock keywords are available._","EldaTro-2025-07-04-3766");

					case KeywordSuggestionType.EldaTroColor:
					case KeywordSuggestionType.EldaTroCV:
					case KeywordSuggestionType.EldaTroImage:
						return DM.Localize("_No suggestions available._","EldaTro-2025-07-09-2460");
				}
			}
		}

		#endregion

		#region OPERATIONS

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnItemClicked(int termID,bool ctrlKeyPressed,bool altKeyPressed)
		{
			// Alt toggles the term in the parent's entry for the path of DM.LastObject, in the
			// list that matches the type. The default branch serves the four service types and
			// Unknown.
			if(altKeyPressed)
			{
				var APath=DM.Path(DM.LastObject);

				switch(SuggestionType)
				{
					case KeywordSuggestionType.Real:
						((VM_Asset_Editor.SuggestionsBoxVM)Parent)[APath].RealSuggestions.Toggle(termID);
						break;

					case KeywordSuggestionType.Color:
						((VM_Asset_Editor.SuggestionsBoxVM)Parent)[APath].ColorAssistSuggestions.Toggle(termID);
						break;

					default:
						((VM_Asset_Editor.SuggestionsBoxVM)Parent)[APath].Suggestions.Toggle(termID);
						break;
				}
			}
			else
			{
				// Without Alt the click is published as a new-term event, and the parent redraws
				// only when a handler says an update is required.
				var NTE=DM.MessageHub.Publish(new NewTermEvent(termID,NewTermEvent.AttachedEventType.KeywordSuggestionClicked,((VM_Asset_Editor.SuggestionsBoxVM)Parent).Path,DM.LastObject,ctrlKeyPressed));

				if(NTE.UIUpdateRequired)
					((VM_Asset_Editor.SuggestionsBoxVM)Parent).OnUpdateUI();
			}
		}

		#endregion
	}
}
