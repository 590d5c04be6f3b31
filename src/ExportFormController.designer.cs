using Foundation;

namespace EldaTro
{
	[Register ("ExportFormController")]
	partial class ExportFormController
	{
		[Outlet]
		AppKit.NSBox _whatToExport { get; set; }

		[Outlet]
		AppKit.NSButton activityExport { get; set; }

		[Outlet]
		AppKit.NSBox assetBox { get; set; }

		[Outlet]
		AppKit.NSButton assetCollections { get; set; }

		[Outlet]
		AppKit.NSButton assetExport { get; set; }

		[Outlet]
		AppKit.NSButton assetGeneral { get; set; }

		[Outlet]
		AppKit.NSImageView assetIcon { get; set; }

		[Outlet]
		AppKit.NSButton assetIptc { get; set; }

		[Outlet]
		AppKit.NSButton assetKeywords { get; set; }

		[Outlet]
		AppKit.NSButton assetMetrics { get; set; }

		[Outlet]
		AppKit.NSButton assetMoreStats { get; set; }

		[Outlet]
		AppKit.NSButton assetPaths { get; set; }

		[Outlet]
		AppKit.NSButton assetReleases { get; set; }

		[Outlet]
		AppKit.NSButton assetStats { get; set; }

		[Outlet]
		AppKit.NSButton assetVideo { get; set; }

		[Outlet]
		AppKit.NSBox batchBox { get; set; }

		[Outlet]
		AppKit.NSButton batchExport { get; set; }

		[Outlet]
		AppKit.NSButton batchGeneral { get; set; }

		[Outlet]
		AppKit.NSImageView batchIcon { get; set; }

		[Outlet]
		AppKit.NSButton batchMoreStats { get; set; }

		[Outlet]
		AppKit.NSButton batchPaths { get; set; }

		[Outlet]
		AppKit.NSButton batchStats { get; set; }

		[Outlet]
		AppKit.NSBox boardBox { get; set; }

		[Outlet]
		AppKit.NSButton boardExport { get; set; }

		[Outlet]
		AppKit.NSButton boardGeneral { get; set; }

		[Outlet]
		AppKit.NSImageView boardIcon { get; set; }

		[Outlet]
		AppKit.NSButton boardMoreStats { get; set; }

		[Outlet]
		AppKit.NSButton boardStats { get; set; }

		[Outlet]
		AppKit.NSButton cancel { get; set; }

		[Outlet]
		AppKit.NSTextField filesWritten { get; set; }

		[Outlet]
		AppKit.NSPopUpButton format { get; set; }

		[Outlet]
		AppKit.NSButton ok { get; set; }

		[Outlet]
		AppKit.NSBox releaseBox { get; set; }

		[Outlet]
		AppKit.NSButton releaseExport { get; set; }

		[Outlet]
		AppKit.NSButton releaseGeneral { get; set; }

		[Outlet]
		AppKit.NSImageView releaseIcon { get; set; }

		[Outlet]
		AppKit.NSButton releasePaths { get; set; }

		[Outlet]
		AppKit.NSBox saleBox { get; set; }

		[Outlet]
		AppKit.NSButton saleExport { get; set; }

		[Outlet]
		AppKit.NSButton saleGeneral { get; set; }

		[Outlet]
		AppKit.NSImageView saleIcon { get; set; }

		[Outlet]
		AppKit.NSButton salePaths { get; set; }

		[Outlet]
		AppKit.NSBox statementBox { get; set; }

		[Outlet]
		AppKit.NSButton statementExport { get; set; }

		[Outlet]
		AppKit.NSButton statementGeneral { get; set; }

		[Outlet]
		AppKit.NSImageView statementIcon { get; set; }

		[Outlet]
		AppKit.NSButton statementMoreStats { get; set; }

		[Outlet]
		AppKit.NSButton statementStats { get; set; }

		[Outlet]
		AppKit.NSBox termBox { get; set; }

		[Outlet]
		AppKit.NSButton termExport { get; set; }

		[Outlet]
		AppKit.NSButton termGeneral { get; set; }

		[Outlet]
		AppKit.NSImageView termIcon { get; set; }

		[Outlet]
		AppKit.NSButton termMoreStats { get; set; }

		[Outlet]
		AppKit.NSButton termStats { get; set; }

		[Outlet]
		AppKit.NSSegmentedControl what { get; set; }
        
        void ReleaseDesignerOutlets ()
        {
            if (_whatToExport != null) {
                _whatToExport.Dispose ();
                _whatToExport = null;
            }

            if (activityExport != null) {
                activityExport.Dispose ();
                activityExport = null;
            }

            if (assetBox != null) {
                assetBox.Dispose ();
                assetBox = null;
            }

            if (assetCollections != null) {
                assetCollections.Dispose ();
                assetCollections = null;
            }

            if (assetExport != null) {
                assetExport.Dispose ();
                assetExport = null;
            }

            if (assetGeneral != null) {
                assetGeneral.Dispose ();
                assetGeneral = null;
            }

            if (assetIcon != null) {
                assetIcon.Dispose ();
                assetIcon = null;
            }

            if (assetIptc != null) {
                assetIptc.Dispose ();
                assetIptc = null;
            }

            if (assetKeywords != null) {
                assetKeywords.Dispose ();
                assetKeywords = null;
            }

            if (assetMetrics != null) {
                assetMetrics.Dispose ();
                assetMetrics = null;
            }

            if (assetMoreStats != null) {
                assetMoreStats.Dispose ();
                assetMoreStats = null;
            }

            if (assetPaths != null) {
                assetPaths.Dispose ();
                assetPaths = null;
            }

            if (assetReleases != null) {
                assetReleases.Dispose ();
                assetReleases = null;
            }

            if (assetStats != null) {
                assetStats.Dispose ();
                assetStats = null;
            }

            if (assetVideo != null) {
                assetVideo.Dispose ();
                assetVideo = null;
            }

            if (batchBox != null) {
                batchBox.Dispose ();
                batchBox = null;
            }

            if (batchExport != null) {
                batchExport.Dispose ();
                batchExport = null;
            }

            if (batchGeneral != null) {
                batchGeneral.Dispose ();
                batchGeneral = null;
            }

            if (batchIcon != null) {
                batchIcon.Dispose ();
                batchIcon = null;
            }

            if (batchMoreStats != null) {
                batchMoreStats.Dispose ();
                batchMoreStats = null;
            }

            if (batchPaths != null) {
                batchPaths.Dispose ();
                batchPaths = null;
            }

            if (batchStats != null) {
                batchStats.Dispose ();
                batchStats = null;
            }

            if (boardBox != null) {
                boardBox.Dispose ();
                boardBox = null;
            }

            if (boardExport != null) {
                boardExport.Dispose ();
                boardExport = null;
            }

            if (boardGeneral != null) {
                boardGeneral.Dispose ();
                boardGeneral = null;
            }

            if (boardIcon != null) {
                boardIcon.Dispose ();
                boardIcon = null;
            }

            if (boardMoreStats != null) {
                boardMoreStats.Dispose ();
                boardMoreStats = null;
            }

            if (boardStats != null) {
                boardStats.Dispose ();
                boardStats = null;
            }

            if (cancel != null) {
                cancel.Dispose ();
                cancel = null;
            }

            if (filesWritten != null) {
                filesWritten.Dispose ();
                filesWritten = null;
            }

            if (format != null) {
                format.Dispose ();
                format = null;
            }

            if (ok != null) {
                ok.Dispose ();
                ok = null;
            }

            if (releaseBox != null) {
                releaseBox.Dispose ();
                releaseBox = null;
            }

            if (releaseExport != null) {
                releaseExport.Dispose ();
                releaseExport = null;
            }

            if (releaseGeneral != null) {
                releaseGeneral.Dispose ();
                releaseGeneral = null;
            }

            if (releaseIcon != null) {
                releaseIcon.Dispose ();
                releaseIcon = null;
            }

            if (releasePaths != null) {
                releasePaths.Dispose ();
                releasePaths = null;
            }

            if (saleBox != null) {
                saleBox.Dispose ();
                saleBox = null;
            }

            if (saleExport != null) {
                saleExport.Dispose ();
                saleExport = null;
            }

            if (saleGeneral != null) {
                saleGeneral.Dispose ();
                saleGeneral = null;
            }

            if (saleIcon != null) {
                saleIcon.Dispose ();
                saleIcon = null;
            }

            if (salePaths != null) {
                salePaths.Dispose ();
                salePaths = null;
            }

            if (statementBox != null) {
                statementBox.Dispose ();
                statementBox = null;
            }

            if (statementExport != null) {
                statementExport.Dispose ();
                statementExport = null;
            }

            if (statementGeneral != null) {
                statementGeneral.Dispose ();
                statementGeneral = null;
            }

            if (statementIcon != null) {
                statementIcon.Dispose ();
                statementIcon = null;
            }

            if (statementMoreStats != null) {
                statementMoreStats.Dispose ();
                statementMoreStats = null;
            }

            if (statementStats != null) {
                statementStats.Dispose ();
                statementStats = null;
            }

            if (termBox != null) {
                termBox.Dispose ();
                termBox = null;
            }

            if (termExport != null) {
                termExport.Dispose ();
                termExport = null;
            }

            if (termGeneral != null) {
                termGeneral.Dispose ();
                termGeneral = null;
            }

            if (termIcon != null) {
                termIcon.Dispose ();
                termIcon = null;
            }

            if (termMoreStats != null) {
                termMoreStats.Dispose ();
                termMoreStats = null;
            }

            if (termStats != null) {
                termStats.Dispose ();
                termStats = null;
            }

            if (what != null) {
                what.Dispose ();
                what = null;
            }
        }
	}
}
