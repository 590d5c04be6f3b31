namespace EldaTro.Shared {
    public enum MediaType {
        Undefined,
        Still,
        Illustration,
		Video,
		/// <summary>A still image (the brief commands' name for Still).</summary>
		Image = Still,
		/// <summary>Images and illustrations together.</summary>
		ImageAndIllustration = 10,
		/// <summary>Every media type.</summary>
		AllMediaCustomOnly = 11,
    }

    /// <summary>
    /// Explicit spaced values keep stored numbers stable; new levels can go between them without
    /// renumbering.
    /// </summary>
    public enum ModelType {
        Undefined				= 0,
		NotRequired				= 10,
		Optional				= 20,
		Required				= 30,
		/// <summary>The contributor hub's brief kinds (CONT_Brief.BriefType codes 1 to 7).</summary>
		Portrait				= 101,
		Illustration			= 102,
		Stills					= 103,
		Video					= 104,
		ASR						= 105,
		Custom					= 107,
    }

    public enum ReleaseEnhanced {
        /// <summary>
        /// Undefined is -1 so that Yes takes the value zero.
        /// </summary>
        Undefined				= -1,
		Yes						= 0,
		No						= 1,
    }

    /// <summary>
    /// Undefined is -1, keeping Female at zero and the others numbered from there.
    /// </summary>
    public enum ReleaseGender {
        Undefined				= -1,
		Female					= 0,
		Male					= 1,
		Transgender				= 2,
		NonBinary				= 3,
		Nonconforming			= 4,
		Intersex				= 5,
		NoneStated				= 6,
		Other					= 7,
    }

	public enum ReleaseType {
		Model, Property
	}

    /// <summary>
    /// Spaced explicit values; persisted numbers must not change when members are added.
    /// </summary>
    public enum ReviewStatus {
        Undefined				= 0,
		Approved				= 10,
		Revise					= 20,
		Review					= 30,
		Rejected				= 40,
	}
}
