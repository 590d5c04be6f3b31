namespace EldaTro.Shared
{
    /// <summary>
    /// Flag values, so types combine with bitwise OR; bits 10 to 15 are left unused between Corona
    /// and VideoImageTechnique.
    /// </summary>
    public enum KeywordSuggestionType {
        None					= 0,
		TextualKeywords			= 1 << 0,
		VisualKeywords			= 1 << 1,
        Age						= 1 << 2,
        FemaleGender			= 1 << 3,
        MaleGender				= 1 << 4,
        NumberOfPeople			= 1 << 5,
		Composition				= 1 << 6,
		Viewpoint				= 1 << 7,
		Colors					= 1 << 8,
		Corona					= 1 << 9,
		/// <summary>
		/// Keep these at their fixed bit positions; changing a shift alters every stored
		/// combination of flags.
		/// </summary>
		VideoImageTechnique		= 1 << 16,
		ImageTechnique			= 1 << 17,
		PositiveEmotions		= 1 << 18,
		NegativeEmotions		= 1 << 19,
		/// <summary>
		/// The suggestion boxes' kinds: an unknown one, suggestions already realized, colour
		/// assist, and the textual (EldaTroCV, Shutterstock) and visual (EldaTroColor,
		/// EldaTroImage) services.
		/// </summary>
		Unknown					= 1 << 20,
		Real					= 1 << 21,
		Color					= 1 << 22,
		EldaTroCV				= 1 << 23,
		Shutterstock			= 1 << 24,
		EldaTroColor			= 1 << 25,
		EldaTroImage			= 1 << 26,
    }

    /// <summary>
    /// Also flags, but with no zero member, so "no options" has no named value.
    /// </summary>
    public enum KeywordSuggestionOption {
		ShowPopularity			= 1 << 0,
		UseShowMoreButtons		= 1 << 1,
    }

    public enum KeywordRefineType {
		Keywords,
		Suggestions,
        CueCards,
		/// <summary>
		/// Refining the keywords and title; with a sample, enhancing them from it too.
		/// </summary>
		Specific,
		Specific_WithSample,
		/// <summary>
		/// Refining by emotions: the keyword field keeps one word.
		/// </summary>
		Emotions,
    }

    public enum KeywordAction {
        Render,
		Resize,
        RemoveItem,
        RemoveAll,
        AddItem,
        /// <summary>
        /// The user asked for more of the panel (e.g. a show-more button).
        /// </summary>
        OnActivated,
    }

    public enum KeywordSuggestBoxType {
        Keyword,
        RefineKeywords,
        RefineSuggestions,
        RefineCueCards
    }

    public enum SuggestBoxStatus {
		Uninitialized,
        ServerError,
        ContactingServer,
        NoItemsPresent,
        ItemsPresent,
		/// <summary>
		/// Flags a box adds to its status.
		/// </summary>
		ServerResponseReceived = 1 << 4,
		SuggestionsAvailable = 1 << 5,
		HasLoginError = 1 << 6,
    }

    public enum TagsBoxStatus {
		Uninitialized,
        ServerError,
        ContactingServer,
		ItemsPresent,
		/// <summary>
		/// Flags a box adds to its status.
		/// </summary>
		HasServerError = 1 << 4,
		HasLoginError = 1 << 5,
    }

    public enum TermCategory {
		Unknown,
        Composition,
		Concept,
		Location,
		NumberOfPeople,
		Gender,
		Entertainment,
		ImageTechnique,
		Viewpoint,
		Ethnicity,
		Age,
		SpecificPeople,
		Color,
    }

    public enum TermForKeywords {
		All,
		AllWithKeyword,
		Some,
		None
    }
}
