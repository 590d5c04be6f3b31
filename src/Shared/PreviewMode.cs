namespace EldaTro.Shared {
    /// <summary>
    /// Implicit values follow declaration order; insert new modes at the end only.
    /// </summary>
    public enum PreviewMode {
        Info,
        /// <summary>
        /// The info pane with its stats: the first tab, the same as Info.
        /// </summary>
        InfoAndStats = Info,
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
        /// <summary>
        /// The preview colour modes the mode selector picks: none chosen, light and dark.
        /// </summary>
        Default,
        Light,
        Dark,
        /// <summary>
        /// Video frames: at the slider's position for every selected clip, or while hovering.
        /// </summary>
        Synchronize,
        Hover,
    }
}
