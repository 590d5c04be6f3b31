/*
 * Shared enums and two delegates. Several enums reserve -1 for no value, step their stored numbers
 * by ten, or give one value two names, so callers should compare a member's number, not its place
 * in the list.
 */
namespace EldaTro.Shared {
    public enum ImgSize {
        FullRes,
        LargeThumb,
        SmallThumb,
        Releases,
        Statements,
        Temp,
    }

    public enum ImgType {
        jpg,
        png,
        eps,
        mov,
        pdf,
        txt_gz,
    }

    public enum PreviewSizeID {
        InfoSingle, InfoMulti,
        StatsSingle, StatsMulti,
        Charts,
        Edit,
    }

	public enum ReasonType {
		Revision, Rejection
	}

    public enum RuntimeExe {
        ffmpeg, ffprobe
    }

	/// <summary>
	/// Counting up from Other at 0, None lands on 17, so an unset field (0) reads as Other, not
	/// None.
	/// </summary>
	public enum SaleCollection {
		Other, iStockphoto, EPlus, iStockSignature, iStockSignaturePlus, Vetta, VettaVideo, iStockEssentials, DigitalVisionVectors,
		CreatasVideo, CreatasVideoPlus, iStockEditorial, iStockUnreleased,
		MomentOpen, MomentRF, SoundEffectsByGettyImages, SoundExpress,
		None, Photodisc, TAXI, DigitalVision, TheImageBank,
		Photolibrary, PhotogsChoiceRF, Stone, OxfordScientific, DigitalVisionFootage,
		PhotodiscFootage, ImageBankFilm, MomentRM, PhotographersChoice, MomentSelect,
	}

	/// <summary>
	/// A member after an explicit number counts on from it: the four after 85 take 86 to 89, and
	/// after 95 None gets 97. Other is 0, so it is the default.
	/// </summary>
	public enum SaleProductType {
		Other,
		CreditPack, iStockSubscription, PremiumAccessTimeLimited, PremiumPackStills, RFImage, CostPerView, PricePerImage,
		ThinkstockImagePack1 = 9, ThinkstockImagePack5 = 10, ThinkstockImagePack25 = 15, ThinkstockImagePack100 = 20, ThinkstockImagePack250 = 25,
		ThinkstockImagePack500 = 30, ThinkstockImagePack1000 = 35, ThinkstockImagePack2500 = 37, ThinkstockSubscriptionTP = 40,
		ThinkstockSubscriptionSUBTHINK = 45, ThinkstockSubscriptionSUBTHINK50 = 50, ThinkstockSubscriptionSUBTHINK100 = 55, ThinkstockSubscriptionSUBTHINK250 = 60,
		ThinkstockSubscriptionSUBTHINKELP = 65, ThinkstockSubscriptionSUBTHINKEX50 = 70, ThinkstockSubscriptionSUBTHINKEX100 = 75, ThinkstockSubscriptionSUBTHINKEX250 = 80,
		ThinkstockExtendedLicenseImagePack1 = 85, ThinkstockExtendedLicenseImagePack2, ThinkstockExtendedLicenseImagePack5,
		ThinkstockExtendedLicenseImagePack10, ThinkstockExtendedLicenseImagePack25,
		RFClip = 95, XCulledRF, None, XAUDIO, XClipRF, XImageRF, RevShareAdBased, FixedUsageFee, LicensedImage, RRClip, CustomContent, XCulledLic
	}

	public enum SaleRegion {
		Other, US, NonUS
	}

	public enum SaleSite {
		Other, iStock, Getty, Thinkstock, PartnerPortal, PhotosCom, MMS
	}

	public enum SaleType {
		Regular
	}

    /// <summary>
    /// The numbers step by ten; Last, at 0, is what an unset field holds.
    /// </summary>
    public enum ShootCountryMode {
        Last					= 0,
        None					= 10,
        Fixed					= 20,
    }

    public enum StatementStatus {
        Added					= 0,
        Processed				= 10,
    }

    public enum StatementType {
        Regular, Connect
    }

    public enum StatsOptionType {
        sales, assets
    }

    public enum ToastType {
        Information,
        Success,
        Warning,
		Error,
    }

    /// <summary>
    /// None is -1, so Batches is 0 and History is 12. The main window controller adds one
    /// source-list row for each member except None, titled with the member's name, and maps each
    /// member to a pane controller. A new member therefore needs a name fit to show and an entry in
    /// that map.
    /// </summary>
    public enum UISection {
		None =-1,
        Batches, Assets, Releases, Reviews, Briefs, Terms, Boards, Sync, Upload, Statements, Sales, Stats, History
    }

    /// <summary>
    /// Batch and Asset are second names, not new values: Batches and Batch are both 0, Assets and
    /// Asset are both 1, and Releases goes on at 2, counting up from the alias.
    /// </summary>
    public enum ViewSectionID {
		Unknown = -1,
        Batches,
		/// <summary>
		/// The batch view, the same section as Batches.
		/// </summary>
		Batch = Batches,
		Assets,
		/// <summary>
		/// The asset view, the same section as Assets.
		/// </summary>
		Asset = Assets,
		Releases,
        UploadsNew,
        UploadsQueue,
        History,
		AssetsWindow,
        Upload,
        Reviews,
        Sales,
        Statements,
        Terms,
        Statistics,
        Boards,
        Sync,
		AssetsForm,
		MoveForm,
        Briefs,
		/// <summary>
		/// The batches' preview pane and the batch view selector.
		/// </summary>
		PreviewBatches,
		/// <summary>
		/// The assets' preview pane.
		/// </summary>
		PreviewAssets,
		BatchesSelector,
		/// <summary>
		/// The previews of the statements, sales and terms sections, and the stats page.
		/// </summary>
		PreviewStatements,
		PreviewSales,
		PreviewTerms,
		stats_preview,

		/// <summary>
		/// The reviews' preview pane and the sync pane's preview.
		/// </summary>
		PreviewReviews,
		PreviewSynchMeta,
		/// <summary>
		/// The boards' preview pane and the board view selector.
		/// </summary>
		PreviewBoards,
		BoardsSelector,
    }

	public delegate void WebBrowserNavigation(string action);

	/// <summary>
	/// Carries an action and its param, the same two strings that IWebBrowserVM.InvokeScript takes.
	/// </summary>
	public delegate void WebBrowserScriptEvent(string action, string param);
}
