/*
 * Fills the export form when its window loads and closes the window when the form's view model
 * reports Done. The window's code first adds four format names and enables OK only when a desktop
 * folder exists. It then clears the format list down to one blank item, builds the two-segment
 * what choice, and wraps the form's controls in view models. It loads the view model and shows the
 * form for Type and Items. Type and Items are read once at that point, so a caller must set them
 * before the window loads, and VM stays null until then.
 */
using System;
using System.Runtime.CompilerServices;
using AppKit;
using Foundation;
using LocalShared;
using Source;

namespace EldaTro
{
    public partial class ExportFormController : NSWindowController
    {
        #region Public Methods

        #region Customs

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Export_Activated(object s, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ShowWindow(NSObject sender)
        {
            base.ShowWindow(sender);
        }
        #endregion

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void WindowDidLoad()
        {
            base.WindowDidLoad();
            Screen.TransferTo(ok);

            // These four format names stay in the list only until it is cleared further down.
            format.AddItem(Source.Export.Phrases.XML);
            format.AddItem(Source.Export.Phrases.JSON);
            format.AddItem(Source.Export.Phrases.HTML);
            format.AddItem(Source.Export.Phrases.CSV);
            // OK starts enabled only when Folders.Desktop is not null; with no desktop folder it
            // starts disabled.
            if (Folders.Desktop == null)
            {
                ok.Enabled = false;
            }
            else
            {
                ok.Enabled = true;
            }

            // The form's controls are bound to its view model, which fills them for the export asked for.
            // The format choice holds the view model's formats after the placeholder item the
            // dropdown expects.
            format.RemoveAllItems();
            // After clearing, the list holds exactly one blank item, placed ahead of whatever the
            // view model adds.
            format.AddItem("");
            var whatChoice = new SegmentsSingleVM<object>(what);
            // The what choice gets two segments with blank labels, carrying the values 0 and 1.
            whatChoice.AddItem("", 0);
            whatChoice.AddItem("", 1);
            VM = new EldaTro.Shared.ExportFormVM {
                panel = new WindowVM(Window),
                _whatToExport = new BoxVM(_whatToExport),
                filesWritten = new LabelVM(filesWritten),
                cancel = new ButtonVM(cancel),
                ok = new ButtonVM(ok),
                assetExport = new CheckBoxVM(assetExport),
                releaseExport = new CheckBoxVM(releaseExport),
                batchExport = new CheckBoxVM(batchExport),
                termExport = new CheckBoxVM(termExport),
                boardExport = new CheckBoxVM(boardExport),
                statementExport = new CheckBoxVM(statementExport),
                saleExport = new CheckBoxVM(saleExport),
                activityExport = new CheckBoxVM(activityExport),
                assetGeneral = new CheckBoxVM(assetGeneral),
                assetCollections = new CheckBoxVM(assetCollections),
                assetPaths = new CheckBoxVM(assetPaths),
                assetMetrics = new CheckBoxVM(assetMetrics),
                assetVideo = new CheckBoxVM(assetVideo),
                assetIptc = new CheckBoxVM(assetIptc),
                assetStats = new CheckBoxVM(assetStats),
                assetMoreStats = new CheckBoxVM(assetMoreStats),
                assetReleases = new CheckBoxVM(assetReleases),
                assetKeywords = new CheckBoxVM(assetKeywords),
                releaseGeneral = new CheckBoxVM(releaseGeneral),
                releasePaths = new CheckBoxVM(releasePaths),
                batchGeneral = new CheckBoxVM(batchGeneral),
                batchPaths = new CheckBoxVM(batchPaths),
                batchStats = new CheckBoxVM(batchStats),
                batchMoreStats = new CheckBoxVM(batchMoreStats),
                termGeneral = new CheckBoxVM(termGeneral),
                termStats = new CheckBoxVM(termStats),
                termMoreStats = new CheckBoxVM(termMoreStats),
                boardGeneral = new CheckBoxVM(boardGeneral),
                boardStats = new CheckBoxVM(boardStats),
                boardMoreStats = new CheckBoxVM(boardMoreStats),
                statementGeneral = new CheckBoxVM(statementGeneral),
                statementStats = new CheckBoxVM(statementStats),
                statementMoreStats = new CheckBoxVM(statementMoreStats),
                saleGeneral = new CheckBoxVM(saleGeneral),
                salePaths = new CheckBoxVM(salePaths),
                assetIcon = new ImageViewVM(assetIcon),
                releaseIcon = new ImageViewVM(releaseIcon),
                batchIcon = new ImageViewVM(batchIcon),
                termIcon = new ImageViewVM(termIcon),
                boardIcon = new ImageViewVM(boardIcon),
                statementIcon = new ImageViewVM(statementIcon),
                saleIcon = new ImageViewVM(saleIcon),
                what = whatChoice,
                format = new DropDownVM<object>(format),
            };
            // The view model is loaded before ModelToView, which fills the controls for the
            // current Type and Items; if Items is null, every item is exported.
            VM.Load();
            VM.ModelToView(Type, Items);
            // Done is hooked only after the form is filled, so only Done events raised after that
            // point close the window.
            VM.Done += () => Close();
        }

        /// <summary>
        /// What the form exports: set before the window shows.
        /// </summary>
        public EldaTro.Shared.ExportType Type { get; set; }

        /// <summary>
        /// The items to export, null for all of them.
        /// </summary>
        public System.Collections.Generic.IEnumerable<EldaTro.Shared.PersistableObject> Items { get; set; }

        /// <summary>
        /// The form's view model, once the window is loaded.
        /// </summary>
        public EldaTro.Shared.ExportFormVM VM { get; private set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateExportOptions()
        {
        }
    }
}
