namespace EldaTro.Shared {
    /// <summary>
    /// Implicit values follow declaration order; insert new modes at the end only.
    /// </summary>
    public enum PreviewMode {
        Info,
        Stats,
		Charts,
        Edit,
        WaitingForReview,
        LatestReviews,
        LatestViews,
        LatestInteractions,
        PortfolioInfo,
		Uploads,
		Activity,
		GlobalCharts,
    }
}
