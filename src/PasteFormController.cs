/*
 * Drives a window for choosing which fields of one source asset are pasted onto a list of target
 * assets. Callers set SourceFile and TargetFiles before the window loads, because WindowDidLoad
 * hands those stored values to the view model. WindowDidLoad wraps each outlet in a matching
 * view-model type, builds PasteFormVM, and then fills it. When the view model raises Done,
 * PasteSelectedFields saves the chosen flags and runs the paste through the default undo handler.
 * Cancel only closes the window.
 */
using Foundation;
using System;


using AppKit;
using System.Net.Http;

using System.Collections.Generic;
using System.Runtime.CompilerServices;
using EldaTro.Shared;
namespace EldaTro
{
	[Register ("PasteFormController")]
	public class PasteFormController : NSWindowController
	{
		/// <summary>
		/// Write-only and stored as-is; WindowDidLoad reads it, so a value set after the window has
		/// loaded never reaches the view model.
		/// </summary>
		public Asset SourceFile { 
 			set {
				sourceFile = value;
			}
		}
		public IList<Asset> TargetFiles  { 
 			set {
				targetFiles = value;
			}
		}

		Asset sourceFile;
		IList<Asset> targetFiles;

		/// <summary>
		/// The form's view model, once the window loaded.
		/// </summary>
		public PasteFormVM VM { get; private set; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ShowWindow (NSObject sender)
		{
			base.ShowWindow(sender);
		}
		
		private void OnSelectionChanged(object s, EventArgs e)
		{ }
		[MethodImpl(MethodImplOptions.NoInlining)]
		
		public override void WindowDidLoad ()
		{
			base.WindowDidLoad();
			// Most view-model members share their outlet's name, except pasteShootCountry, which
			// wraps pasteCountry, and pasteEventID, which wraps pasteBriefOrEventID.
			VM = new PasteFormVM {
				_copyFrom = new LabelVM(_copyFrom), _copyTo = new LabelVM(_copyTo), _whatToCopy = new BoxVM(_whatToCopy),
				sourceImage = new ImageViewVM(sourceImage), targetImage = new ImageViewVM(targetImage),
				sourceID = new LabelVM(sourceID), targetID = new LabelVM(targetID),
				sourceTitle = new LabelVM(sourceTitle), targetTitle = new LabelVM(targetTitle),
				pasteTitle = new CheckBoxVM(pasteTitle), pasteDescription = new CheckBoxVM(pasteDescription),
				pasteKeywords = new CheckBoxVM(pasteKeywords), pasteReleases = new CheckBoxVM(pasteReleases),
				pasteShootCountry = new CheckBoxVM(pasteCountry), pasteShootDate = new CheckBoxVM(pasteShootDate),
				pasteEventID = new CheckBoxVM(pasteBriefOrEventID), pasteColor = new CheckBoxVM(pasteColor),
				pasteCopyright = new CheckBoxVM(pasteCopyright), pasteProvinceState = new CheckBoxVM(pasteProvinceState),
				pasteCity = new CheckBoxVM(pasteCity), pasteCategory = new CheckBoxVM(pasteCategory),
				pasteShotSpeed = new CheckBoxVM(pasteShotSpeed), clearDescription = new CheckBoxVM(clearDescription),
				clearKeywords = new CheckBoxVM(clearKeywords), clearReleases = new CheckBoxVM(clearReleases),
				progress = new ProgressBarVM(progress), ok = new ButtonVM(ok), cancel = new ButtonVM(cancel),
			};
			// The view model is loaded, localized, and then given the source and target assets
			// kept by the property setters.
			VM.Load();
			VM.Localize();
			VM.ModelToView(sourceFile, targetFiles);
			// The handlers are attached only after the view model is filled. Cancel closes the
			// window without touching the options or the undo stack.
			VM.Done += PasteSelectedFields;
			cancel.Activated += (s, e) => Window.Close();
		}

		[Outlet]
		AppKit.NSTextField _copyFrom { get; set; }

		[Outlet]
		AppKit.NSTextField _copyTo { get; set; }

		[Outlet]
		AppKit.NSBox _whatToCopy { get; set; }

		[Outlet]
		AppKit.NSButton cancel { get; set; }

		[Outlet]
		AppKit.NSButton clearDescription { get; set; }

		[Outlet]
		AppKit.NSButton clearKeywords { get; set; }

		[Outlet]
		AppKit.NSButton clearReleases { get; set; }

		[Outlet]
		AppKit.NSButton ok { get; set; }

		[Outlet]
		AppKit.NSButton pasteBriefOrEventID { get; set; }

		[Outlet]
		AppKit.NSButton pasteCategory { get; set; }

		[Outlet]
		AppKit.NSButton pasteCity { get; set; }

		[Outlet]
		AppKit.NSButton pasteColor { get; set; }

		[Outlet]
		AppKit.NSButton pasteCopyright { get; set; }

		[Outlet]
		AppKit.NSButton pasteCountry { get; set; }

		[Outlet]
		AppKit.NSButton pasteDescription { get; set; }

		[Outlet]
		AppKit.NSButton pasteKeywords { get; set; }

		[Outlet]
		AppKit.NSButton pasteProvinceState { get; set; }

		[Outlet]
		AppKit.NSButton pasteReleases { get; set; }

		[Outlet]
		AppKit.NSButton pasteShootDate { get; set; }

		[Outlet]
		AppKit.NSButton pasteShotSpeed { get; set; }

		[Outlet]
		AppKit.NSButton pasteTitle { get; set; }

		[Outlet]
		AppKit.NSProgressIndicator progress { get; set; }

		[Outlet]
		AppKit.NSTextField sourceID { get; set; }

		[Outlet]
		AppKit.NSImageView sourceImage { get; set; }

		[Outlet]
		AppKit.NSTextField sourceTitle { get; set; }

		[Outlet]
		AppKit.NSTextField targetID { get; set; }

		[Outlet]
		AppKit.NSImageView targetImage { get; set; }

		[Outlet]
		AppKit.NSTextField targetTitle { get; set; }

		void ReleaseDesignerOutlets() {
		}
		async void PasteSelectedFields()
		{
			// Flags is read once, so the saved option and the paste entry are built from the same
			// value.
			int flags = VM.Flags;
			App.CUR.Options.PasteFlags = flags;
			// VM.PasteEntry builds an entry from the flags, and PushAndDo pushes it onto
			// UndoHandler.Default and runs it.
			UndoHandler.Default.PushAndDo(VM.PasteEntry(flags));
			Window.Close();
		}
	}
}
