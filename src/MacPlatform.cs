/*
 * Implements the shared IPlatform contract for macOS with AppKit. It holds NSImage icons behind
 * read-only public properties and turns shared calls into windows, open panels, alerts, and
 * clipboard, Finder and browser actions. Thumbnails start from an asset's source file, or from a
 * temporary JPEG taken from a video frame or a PDF's first page. That picture is decoded by
 * SkiaSharp and passed through ScaleImageToFile and SaveJpg, which write two JPEG files per asset.
 * Methods that open forms create or reuse a window controller and keep it in a property with a
 * private setter, so later code reaches the newest one through this instance. AppKit work started
 * from other threads is posted to the main queue or run loop, while AskDialog waits for the user's
 * answer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using CoreFoundation;
using CoreGraphics;
using Foundation;
using AppKit;
using PdfKit;
using EldaTro.Shared;
using SkiaSharp;

namespace EldaTro
{
    public class MacPlatform : Singleton<MacPlatform>, IPlatform
    {
        #region Private Field Lookup
        /// <summary>
        /// Flag images, one protected field per locale suffix in the name, so a subclass can fill
        /// and read them directly.
        /// </summary>
        protected NSImage m_FlagCN;
        protected NSImage m_FlagDE;
        protected NSImage m_FlagEL;
        protected NSImage m_FlagEN_GB;
        protected NSImage m_FlagES;
        protected NSImage m_FlagFR;
        protected NSImage m_FlagIT;
        protected NSImage m_FlagJA;
        protected NSImage m_FlagPL;
        protected NSImage m_FlagPT_BR;
        protected NSImage m_FlagPT_PT;
        protected NSImage m_FlagRU;
        #endregion

        /// <summary>
        /// Maps a Guid to one NSImage; as a Dictionary it holds at most one image per Guid, and a
        /// second Add for the same Guid throws.
        /// </summary>
        protected Dictionary<Guid, NSImage> SmallThumbCache;

        /// <summary>
        /// Backing fields for the public image properties below; each stays null until its
        /// protected setter assigns it.
        /// </summary>
        private NSImage m_Bullet;
        private NSImage m_SwitchOn;
        private NSImage m_SwitchOff;
        private NSImage m_SwitchThreestate;
        private NSImage m_SmallDelete;
        private NSImage m_DeleteWhite;
        private NSImage m_TagWhite;
        private NSImage m_BulbWhite;
        private NSImage m_CueCardWhite;
        private NSImage m_BrokenImg;
        private NSImage m_ImgFolder;
        private NSImage m_ImgInfinite;
        private NSImage m_ImgCrown;
        private NSImage m_ImgHeart;
        private NSImage m_StarBlackFilled;
        private NSImage m_StarBlackOutline;
        private NSImage m_StarBlackHalf;
        private NSImage m_IST;
        private NSImage m_GTY;
        private NSImage m_IST_GTY;
        private NSImage m_Unknown;
        private NSImage m_TypeCreativeStill;
        private NSImage m_TypeCreativeVideo;
        private NSImage m_TypeCreativeIllustration;
        private NSImage m_TypeEditorialStill;
        private NSImage m_TypeEditorialVideo;
        private NSImage m_ImgTrafficRed;
        private NSImage m_ImgTrafficOrange;
        private NSImage m_ImgTrafficGreen;
        private NSImage m_TypeModelRelease;
        private NSImage m_TypePropertyRelease;
        private NSImage m_CollectionSignature;
        private NSImage m_CollectionSignaturePlus;
        private NSImage m_CollectionMoment;
        private NSImage m_UploadStart;
        private NSImage m_UploadPause;
        private NSImage m_ResizePicColor;
        private NSImage m_ResizePicBW;
        private NSImage m_Errors1;
        private NSImage m_Errors2;
        private NSImage m_Errors3;
        private NSImage m_Errors4;
        private NSImage m_Errors5;
        private NSImage m_Errors6;
        private NSImage m_Errors7;
        private NSImage m_Errors8;
        private NSImage m_Errors9;
        private NSImage m_Errors10;
        private NSImage m_Errors;
        private NSImage m_Rating0;
        private NSImage m_Rating1;
        private NSImage m_Rating2;
        private NSImage m_Rating3;
        private NSImage m_Rating4;
        private NSImage m_Rating5;

        #region UI elements
        /// <summary>
        /// Each image property below returns its backing field as it is and can be assigned only
        /// from this class or a subclass; NoInlining keeps every setter a real call that is not
        /// folded into its caller.
        /// </summary>
        public NSImage Bullet
        {
            get { return m_Bullet; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_Bullet = value;
            }
        }

        public NSImage SwitchOn
        {
            get { return m_SwitchOn; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_SwitchOn = value;
            }
        }

        public NSImage SwitchOff
        {
            get { return m_SwitchOff; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_SwitchOff = value;
            }
        }

        public NSImage SwitchThreestate
        {
            get { return m_SwitchThreestate; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_SwitchThreestate = value;
            }
        }

        public NSImage SmallDelete
        {
            get { return m_SmallDelete; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_SmallDelete = value;
            }
        }

        public NSImage DeleteWhite
        {
            get { return m_DeleteWhite; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_DeleteWhite = value;
            }
        }

        public NSImage TagWhite
        {
            get { return m_TagWhite; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_TagWhite = value;
            }
        }

        public NSImage BulbWhite
        {
            get { return m_BulbWhite; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_BulbWhite = value;
            }
        }

        public NSImage CueCardWhite
        {
            get { return m_CueCardWhite; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_CueCardWhite = value;
            }
        }

        public NSImage BrokenImg
        {
            get { return m_BrokenImg; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_BrokenImg = value;
            }
        }

        public NSImage ImgFolder
        {
            get { return m_ImgFolder; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_ImgFolder = value;
            }
        }

        public NSImage ImgInfinite
        {
            get { return m_ImgInfinite; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_ImgInfinite = value;
            }
        }

        public NSImage ImgCrown
        {
            get { return m_ImgCrown; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_ImgCrown = value;
            }
        }

        public NSImage ImgHeart
        {
            get { return m_ImgHeart; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_ImgHeart = value;
            }
        }

        public NSImage StarBlackFilled
        {
            get { return m_StarBlackFilled; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_StarBlackFilled = value;
            }
        }

        public NSImage StarBlackOutline
        {
            get { return m_StarBlackOutline; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_StarBlackOutline = value;
            }
        }

        public NSImage StarBlackHalf
        {
            get { return m_StarBlackHalf; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_StarBlackHalf = value;
            }
        }

        public NSImage IST
        {
            get { return m_IST; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_IST = value;
            }
        }

        public NSImage GTY
        {
            get { return m_GTY; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_GTY = value;
            }
        }

        public NSImage IST_GTY
        {
            get { return m_IST_GTY; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_IST_GTY = value;
            }
        }

        public NSImage Unknown
        {
            get { return m_Unknown; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_Unknown = value;
            }
        }

        public NSImage TypeCreativeStill
        {
            get { return m_TypeCreativeStill; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_TypeCreativeStill = value;
            }
        }

        public NSImage TypeCreativeVideo
        {
            get { return m_TypeCreativeVideo; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_TypeCreativeVideo = value;
            }
        }

        public NSImage TypeCreativeIllustration
        {
            get { return m_TypeCreativeIllustration; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_TypeCreativeIllustration = value;
            }
        }

        public NSImage TypeEditorialStill
        {
            get { return m_TypeEditorialStill; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_TypeEditorialStill = value;
            }
        }

        public NSImage TypeEditorialVideo
        {
            get { return m_TypeEditorialVideo; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_TypeEditorialVideo = value;
            }
        }

        public NSImage ImgTrafficRed
        {
            get { return m_ImgTrafficRed; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_ImgTrafficRed = value;
            }
        }

        public NSImage ImgTrafficOrange
        {
            get { return m_ImgTrafficOrange; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_ImgTrafficOrange = value;
            }
        }

        public NSImage ImgTrafficGreen
        {
            get { return m_ImgTrafficGreen; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_ImgTrafficGreen = value;
            }
        }

        public NSImage TypeModelRelease
        {
            get { return m_TypeModelRelease; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_TypeModelRelease = value;
            }
        }

        public NSImage TypePropertyRelease
        {
            get { return m_TypePropertyRelease; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_TypePropertyRelease = value;
            }
        }

        public NSImage CollectionSignature
        {
            get { return m_CollectionSignature; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_CollectionSignature = value;
            }
        }

        public NSImage CollectionSignaturePlus
        {
            get { return m_CollectionSignaturePlus; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_CollectionSignaturePlus = value;
            }
        }

        public NSImage CollectionMoment
        {
            get { return m_CollectionMoment; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_CollectionMoment = value;
            }
        }

        public NSImage UploadStart
        {
            get { return m_UploadStart; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_UploadStart = value;
            }
        }

        public NSImage UploadPause
        {
            get { return m_UploadPause; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_UploadPause = value;
            }
        }

        public NSImage ResizePicColor
        {
            get { return m_ResizePicColor; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_ResizePicColor = value;
            }
        }

        public NSImage ResizePicBW
        {
            get { return m_ResizePicBW; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_ResizePicBW = value;
            }
        }

        /// <summary>
        /// Errors1 to Errors10 and the plain Errors are separate properties, and nothing here picks
        /// one by a number, so a caller maps a count to a property itself.
        /// </summary>
        public NSImage Errors1
        {
            get { return m_Errors1; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_Errors1 = value;
            }
        }

        public NSImage Errors2
        {
            get { return m_Errors2; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_Errors2 = value;
            }
        }

        public NSImage Errors3
        {
            get { return m_Errors3; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_Errors3 = value;
            }
        }

        public NSImage Errors4
        {
            get { return m_Errors4; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_Errors4 = value;
            }
        }

        public NSImage Errors5
        {
            get { return m_Errors5; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_Errors5 = value;
            }
        }

        public NSImage Errors6
        {
            get { return m_Errors6; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_Errors6 = value;
            }
        }

        public NSImage Errors7
        {
            get { return m_Errors7; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_Errors7 = value;
            }
        }

        public NSImage Errors8
        {
            get { return m_Errors8; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_Errors8 = value;
            }
        }

        public NSImage Errors9
        {
            get { return m_Errors9; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_Errors9 = value;
            }
        }

        public NSImage Errors10
        {
            get { return m_Errors10; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_Errors10 = value;
            }
        }

        public NSImage Errors
        {
            get { return m_Errors; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_Errors = value;
            }
        }

        /// <summary>
        /// Rating0 to Rating5 follow the same pattern: six separate properties with no lookup by
        /// rating value in this class.
        /// </summary>
        public NSImage Rating0
        {
            get { return m_Rating0; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_Rating0 = value;
            }
        }

        public NSImage Rating1
        {
            get { return m_Rating1; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_Rating1 = value;
            }
        }

        public NSImage Rating2
        {
            get { return m_Rating2; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_Rating2 = value;
            }
        }

        public NSImage Rating3
        {
            get { return m_Rating3; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_Rating3 = value;
            }
        }

        public NSImage Rating4
        {
            get { return m_Rating4; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_Rating4 = value;
            }
        }

        public NSImage Rating5
        {
            get { return m_Rating5; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                m_Rating5 = value;
            }
        }
        #endregion

        /// <summary>
        /// Reads CFBundleShortVersionString from the main bundle's Info.plist. A missing key gives
        /// a null string through ?., and TryParse then returns false and sets Env.SoftVersion to
        /// null, as it also does for text such as "2.1 beta".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MacPlatform()
        {
            // The public version comes from the bundle, as AboutVM reads it.
            Version.TryParse(NSBundle.MainBundle.ObjectForInfoDictionary("CFBundleShortVersionString")?.ToString(), out Env.SoftVersion);
        }

        public bool IsMacOS
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // A constant: the macOS implementation answers true on every call.
                return true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FocusSearchField()
        {
            // Does nothing until DoMainWindow has created the main window controller.
            MainWindowController?.FocusSearchField();
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PreventOSSystemSleep(string reason)
        {
            // The host's power assertion; where the host has no IOKit, the work goes on awake or not.
            try { IOKitBindings.PreventOSSystemSleep(reason); }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException) { }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AllowOSSystemSleep()
        {
            // Undoes PreventOSSystemSleep under the same rule: only a missing IOKit library or
            // entry point is swallowed, and any other exception reaches the caller.
            try { IOKitBindings.AllowOSSystemSleep(); }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException) { }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShutdownSystem()
        {
            // Asks System Events through AppleScript to shut the machine down. The error
            // dictionary is discarded, so a refused or failed script returns here silently and the
            // caller cannot tell.
            new NSAppleScript("tell application \"System Events\" to shut down").ExecuteAndReturnError(out _);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InvalidateForAssetID(Guid id)
        {
        }

        /// <summary>
        /// Writes sourceImage as a JPEG no longer than maxPixels on either side, keeping the aspect
        /// ratio. Both branches decode a JPEG encoded at quality 95, and the final file is written
        /// by SaveJpg at 0.8.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void ScaleImageToFile(SKImage sourceImage, int maxPixels, string targetPath)
        {
            var origWidth = sourceImage.Width;
            var origHeight = sourceImage.Height;

            NSImageRep rep;

            // An image already within the limit keeps its size: 800 by 600 with maxPixels 1000 is
            // only re-encoded.
            if (origWidth <= maxPixels && origHeight <= maxPixels)
            {
                SKData d = sourceImage.Encode(SKEncodedImageFormat.Jpeg, 95);
                var data = NSData.FromArray(d.ToArray());
                rep = new NSBitmapImageRep(data);
            }
            else
            {
                long width;
                long height;

                // The longer side becomes maxPixels and the other is scaled and truncated. For
                // example, 3000 by 2000 with 1000 gives 1000 by 666, since 2000/3000*1000 is
                // 666.67. A square image goes to the else branch and comes out maxPixels by
                // maxPixels.
                if (origWidth > origHeight)
                {
                    width = maxPixels;
                    height = (int)(((float)origHeight / origWidth) * maxPixels);
                }
                else
                {
                    height = maxPixels;
                    width = (int)(((float)origWidth / origHeight) * maxPixels);
                }

                var size = new CGSize(width, height);

                var nsImage = new NSImage(size);
                nsImage.CacheMode = NSImageCacheMode.Never;

                // LockFocus makes the new image the drawing target. DrawInRect then paints the
                // decoded source scaled into the width by height rectangle, and the
                // NSBitmapImageRep built from rect reads those pixels back, so UnlockFocus has to
                // come after that read.
                nsImage.LockFocus();
                SKData d = sourceImage.Encode(SKEncodedImageFormat.Jpeg, 95);
                var data = NSData.FromArray(d.ToArray());
                var s_rep = new NSBitmapImageRep(data);
                var rect = new CGRect(0, 0, width, height);
                s_rep.DrawInRect(rect);
                rep = new NSBitmapImageRep(rect);
                nsImage.UnlockFocus();
            }

            // Wraps the chosen representation in an NSImage of its size, because SaveJpg takes an
            // NSImage; SaveJpg is an instance method, so this static method calls it through
            // Default.
            var image = new NSImage(rep.Size);
            image.AddRepresentation(rep);
            Default.SaveJpg(image, targetPath, 0.8f);
        }

        /// <summary>
        /// Builds the large and the small thumbnail files for the asset with the given ID from its
        /// source file. An unknown ID, a missing catalogue or asset list, or a missing source file
        /// returns before anything is written.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CreateScaledDownThumbs(Guid id, ImgType imgType)
        {
            Asset asset = App.CUR?.Assets?.AsList.Find(a => a.ID == id);
            if (asset == null || !File.Exists(asset.SourceFilePath))
                return;
            string picture = asset.SourceFilePath;
            try
            {
                // A video's poster frame and a PDF's first page are pictures first.
                if (imgType == ImgType.mov)
                {
                    // FFMpeg writes the video's poster frame as a JPEG at the Temp path for this
                    // ID; that file, not the video, is decoded below.
                    picture = Img.GetPath(ImgSize.Temp, id, ImgType.jpg);
                    new NReco.VideoConverter.FFMpegConverter { FFMpegToolPath = RuntimeExeItem.FFMpeg.ToolFolder, FFMpegExeName = RuntimeExeItem.FFMpeg.ExeName }.GetVideoThumbnail(asset.SourceFilePath, picture);
                }
                else if (imgType == ImgType.pdf)
                {
                    picture = Img.GetPath(ImgSize.Temp, id, ImgType.jpg);
                    ExtractPdfThumb(asset.SourceFilePath, picture);
                }
                // FromEncodedData yields null for a file SkiaSharp cannot decode, and the method
                // then leaves without thumbnails. Both sizes are made from this one decoded image,
                // the large one first.
                using (SKImage image = SKImage.FromEncodedData(picture))
                {
                    if (image == null)
                        return;
                    ScaleImageToFile(image, LargeThumbPixels, Img.GetPath(ImgSize.LargeThumb, id, imgType));
                    ScaleImageToFile(image, SmallThumbPixels, Img.GetPath(ImgSize.SmallThumb, id, imgType));
                }
                InvalidateForAssetID(id);
            }
            catch (Exception e) when (e is IOException || e is NReco.VideoConverter.FFMpegException || e is System.ComponentModel.Win32Exception)
            {
                // Only I/O errors, FFMpeg failures and Win32Exception, such as a tool process that
                // cannot be started, are logged and dropped; any other exception leaves the method
                // after the finally block.
                Log(e.Message);
            }
            finally
            {
                // Runs after success, failure and the early null return alike. A temporary JPEG
                // from a video or PDF is removed, while the asset's own source file is never
                // deleted, because in that case picture still equals its path.
                if (picture != asset.SourceFilePath)
                    Img.DeleteIfExists(picture);
            }
        }

        /// <summary>
        /// The longer side of the large and the small thumbnails, in pixels.
        /// </summary>
        public const int LargeThumbPixels = 1000;
        public const int SmallThumbPixels = 200;

        /// <summary>
        /// Runs an open panel for files, starting in the folder given; the chosen paths, or none
        /// when it was cancelled.
        /// </summary>
        static List<string> ChooseFiles(string title, string folder, bool multiple)
        {
            var panel = NSOpenPanel.OpenPanel;
            panel.Title = title;
            panel.CanChooseFiles = true;
            panel.CanChooseDirectories = false;
            panel.AllowsMultipleSelection = multiple;
            // A null, empty or vanished folder is skipped, and the panel then opens wherever
            // AppKit chooses.
            if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
                panel.DirectoryUrl = NSUrl.FromFilename(folder);
            var paths = new List<string>();
            // Any answer but OK, such as Cancel, leaves paths empty, which is why callers test
            // Count for zero.
            if (panel.RunModal() == (nint)(long)NSModalResponse.OK)
                foreach (NSUrl url in panel.Urls)
                    paths.Add(url.Path);
            return paths;
        }

        /// <summary>
        /// The interface member forwards to the protected method, so shared code reaches it through
        /// IPlatform while outside callers of the class cannot call it directly.
        /// </summary>
        void IPlatform.ExtractPdfThumb(string pdfPath, string thumbPath) => ExtractPdfThumb(pdfPath, thumbPath);

        /// <summary>
        /// Saves the first page of a PDF as a JPEG at thumbPath, quality 0.8. A missing file, a
        /// document with no pages or a null thumbnail writes nothing, and any exception is logged
        /// and not rethrown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void ExtractPdfThumb(string pdfPath, string thumbPath)
        {
            if (File.Exists(pdfPath))
            {
                try
                {
                    PdfDocument document = new PdfDocument(NSUrl.FromFilename(pdfPath));

                    NSImage image = null;

                    if (document.PageCount > 0)
                    {
                        PdfPage page = document.GetPage(0);
                        // The thumbnail is requested at the media box's own size, so it matches
                        // the page's size in points: a 612 by 792 page gives a 612 by 792 image.
                        image = page.GetThumbnail(page.GetBoundsForBox(PdfDisplayBox.Media).Size, PdfDisplayBox.Media);
                    }

                    if (image != null)
                    {
                        SaveJpg(image, thumbPath, 0.8f);
                    }
                }
                catch(Exception e)
                {
                    Log(e.Message);
                }
            }
        }

        /// <summary>
        /// Redraws img into a fresh 32-bit RGBA bitmap and writes that bitmap as JPEG, so the file
        /// has the image's size in points whatever representation img carries.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SaveJpg(NSImage img, string fileName, float quality)
        {
            var newRect = new CGRect(0, 0, img.Size.Width, img.Size.Height);
            // IntPtr.Zero lets AppKit allocate the pixel buffer. The remaining arguments ask for 8
            // bits per sample, 4 samples with alpha, not planar, device RGB, and 4 bytes per pixel
            // in each row: a 1000 point wide image gets rows of 4000 bytes. Width and height are
            // truncated to whole pixels.
            var imageRep = new NSBitmapImageRep(IntPtr.Zero,
                                                            (int)newRect.Width,
                                                            (int)newRect.Height,
                                                            8,
                                                            4,
                                                            true,
                                                            false,
                                                            NSColorSpace.DeviceRGB,
                                                            (int)newRect.Width * 4,
                                                            32);

            // The bitmap context is current only between the save and the restore, so the caller's
            // drawing context is back in place afterwards. Copy replaces the bitmap's pixels with
            // img's, and CGRect.Empty as the source rectangle draws all of img.
            NSGraphicsContext.GlobalSaveGraphicsState();
            NSGraphicsContext.CurrentContext = NSGraphicsContext.FromBitmap(imageRep);
            img.Draw(newRect, CGRect.Empty, NSCompositingOperation.Copy, 1);
            NSGraphicsContext.GlobalRestoreGraphicsState();


            // The quality becomes the JPEG CompressionFactor, from 0.0 for the most compression to
            // 1.0 for the least; callers in this class pass 0.8.
            NSDictionary imageProps = NSDictionary.FromObjectsAndKeys(
                new NSObject[] { new NSNumber(quality) },
                new NSObject[] { NSBitmapImageRep.CompressionFactor }
            );

            NSData data = imageRep.RepresentationUsingTypeProperties(NSBitmapImageFileType.Jpeg, imageProps);

            // Writes atomically: the data goes to a temporary file first and then replaces
            // fileName, so a reader never sees a half-written file.
            data.Save(fileName, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Log(string format, params object[] args)
        {
            // With no args, the text is written verbatim without a timestamp, so braces in an
            // exception message cannot cause a FormatException. With args it is formatted and
            // prefixed by the current time: Log("{0} files", 3) writes the time, " : ", then "3
            // files".
            Trace.WriteLine(args == null || args.Length == 0 ? $"{format}" : $"{DateTime.Now} : " + string.Format(format, args));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShowAlertDialog(string message, AlertStyle style, string okText)
        {
            // Queued on the main queue, so this returns at once, may be called from any thread,
            // and the alert appears later.
            DispatchQueue.MainQueue.DispatchAsync(() =>
            {
                ShowAlertDialogDirect(message, style, okText);
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ShowAlertDialogDirect(string message, AlertStyle style, string okText)
        {
            // Shows a modal alert on the calling thread, which has to be the main thread for
            // AppKit, and blocks until the button is pressed.
            NSAlertStyle nSAlertStyle;
            switch (style)
            {
                case AlertStyle.Critical:
                    nSAlertStyle = NSAlertStyle.Critical;
                    break;
                case AlertStyle.Warning:
                    nSAlertStyle = NSAlertStyle.Warning;
                    break;
                case AlertStyle.Informational:
                    nSAlertStyle = NSAlertStyle.Informational;
                    break;
                // Any other AlertStyle value shows nothing and returns at once.
                default:
                    return;
            }
            NSAlert nSAlert = new NSAlert();
            // The title is always the app's name; the message goes into the informative text
            // beneath it.
            nSAlert.MessageText = "EldaTro";
            // Each percent sign is doubled before AppKit gets the text, so "50% done" becomes
            // "50%% done".
            nSAlert.InformativeText = message.Replace("%", "%%");
            nSAlert.AlertStyle = nSAlertStyle;
            nSAlert.AddButton(okText);
            nSAlert.RunModal();
        }

        /// <summary>
        /// Runs a modal alert with the title, the message and the buttons (none: an OK button of
        /// the system's) and returns the index of the button pressed.
        /// </summary>
        public int AskDialog(string title, string message, string[] buttons)
        {
            // Stays -1 if the alert never runs.
            int chosen = -1;
            Action ask = () =>
            {
                var alert = new NSAlert { MessageText = title ?? "", InformativeText = message ?? "" };
                foreach (string button in buttons)
                    alert.AddButton(button);
                // RunModal numbers the buttons from NSAlertButtonReturn.First in the order they
                // were added, so subtracting First gives a zero-based index: the second button
                // returns First plus 1 and yields 1.
                chosen = (int)alert.RunModal() - (int)NSAlertButtonReturn.First;
            };
            // Off the main thread, the alert runs through NSObject.InvokeOnMainThread, which waits
            // for the block to finish, so chosen is already set when the return below reads it.
            if (NSThread.IsMain)
                ask();
            else
                NSApplication.SharedApplication.InvokeOnMainThread(ask);
            // With no buttons the result is -1, whatever AppKit reported for its own OK button.
            return buttons.Length == 0 ? -1 : chosen;
        }

        /// <summary>
        /// The section the main window shows; None before it is made.
        /// </summary>
        public UISection CurrentSection => MainWindowController?.CurrentSection ?? UISection.None;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShowInOS(string fileFormat, params object[] args)
        {
            // The path is built with string.Format first, so a file name containing braces must
            // come in through args, not fileFormat. Finder then shows the file selected in its
            // folder.
            NSUrl nSUrl = NSUrl.FromFilename(string.Format(fileFormat, args));
            NSWorkspace sharedWorkspace = NSWorkspace.SharedWorkspace;
            NSUrl[] array = new NSUrl[1];
            array[0] = nSUrl;
            sharedWorkspace.ActivateFileViewer(array);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShowInBrowser(string urlFormat, params object[] args)
        {
            // Follows the same formatting rule. new NSUrl needs well-formed URL text, and OpenUrl
            // hands it to the default application for its scheme.
            NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl(string.Format(urlFormat, args)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void NotifyCollectionChanged(NotifyCollectionChangedEventHandler collectionChanged, NotifyCollectionChangedEventArgs args, object obj, bool useBeginInvoke = false)
        {
            // A null handler means there are no subscribers, and nothing is raised.
            if (collectionChanged != null)
            {
                // With useBeginInvoke, the handler is posted to the main run loop and this method
                // returns before it runs; otherwise it runs now, on the calling thread.
                if (useBeginInvoke)
                {
                    InvokeOnMainThread(() =>
                    {
                        collectionChanged(obj, args);
                    });
                }
                else
                {
                    collectionChanged(obj, args);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DoMainWindow()
        {
            // A main window closed at quit is not shown again: a new start makes a new one.
            if (MainWindowController == null || !MainWindowController.Window.IsVisible)
                MainWindowController = new MainWindowController();
            // ShowWindow with the controller as sender shows the window, or brings an existing one
            // forward.
            MainWindowController.ShowWindow(MainWindowController);
        }

        /// <summary>
        /// The main window's controller, once DoMainWindow made it.
        /// </summary>
        public MainWindowController MainWindowController { get; private set; }

        /// <summary>
        /// Order matters in the test below: IsWindowLoaded comes before Window, whose
        /// NSWindowController getter loads the window, so a controller without a loaded window is
        /// replaced without loading it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DoPreferences(PreferencesTab initialTab)
        {
            // One Preferences window at a time: a window still open is brought forward.
            if (PreferencesController == null || !PreferencesController.IsWindowLoaded || !PreferencesController.Window.IsVisible)
                PreferencesController = new PreferencesController();
            // SelectTab runs after ShowWindow, on the new or the reused controller, so the
            // requested tab is selected on every call.
            PreferencesController.ShowWindow(PreferencesController);
            PreferencesController.SelectTab(initialTab);
        }

        /// <summary>
        /// The Preferences window's controller, once DoPreferences made it.
        /// </summary>
        public PreferencesController PreferencesController { get; private set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DoAbout()
        {
            // One About box at a time: a box still open is brought forward.
            if (AboutController == null || !AboutController.Window.IsVisible)
                AboutController = new AboutController();
            AboutController.ShowWindow(AboutController);
        }

        /// <summary>
        /// The About box's controller, once DoAbout made it.
        /// </summary>
        public AboutController AboutController { get; private set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DoAccountSelect()
        {
            // Unlike DoAbout, every call makes a new controller. The property holds only the
            // newest one, and this method does not close an earlier window.
            AccountSelectController = new AccountSelectController();
            AccountSelectController.ShowWindow(AccountSelectController);
        }

        /// <summary>
        /// The account dialog's controller, once DoAccountSelect made it.
        /// </summary>
        public AccountSelectController AccountSelectController { get; private set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DoPaste(Asset sourceAsset, IList<Asset> targetAssets)
        {
            // Same pattern as DoAccountSelect: a new controller per call, filled through its
            // initializer before ShowWindow runs, so its data is in place when the window appears.
            PasteFormController = new PasteFormController { SourceFile = sourceAsset, TargetFiles = targetAssets };
            PasteFormController.ShowWindow(PasteFormController);
        }

        /// <summary>
        /// The paste form's controller, once DoPaste made it.
        /// </summary>
        public PasteFormController PasteFormController { get; private set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DoMove(IList<Asset> assets)
        {
            MoveFormController = new MoveFormController { Assets = assets };
            MoveFormController.ShowWindow(MoveFormController);
        }

        /// <summary>
        /// The move form's controller, once DoMove made it.
        /// </summary>
        public MoveFormController MoveFormController { get; private set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DoBatch(Batch batch = null, Brief brief = null, MediaType mediaType = MediaType.Undefined)
        {
            // All three values may be null or Undefined, their defaults, and are passed on as they
            // are.
            BatchFormController = new BatchFormController { Batch = batch, Brief = brief, MediaType = mediaType };
            BatchFormController.ShowWindow(BatchFormController);
        }

        /// <summary>
        /// The batch form's controller, once DoBatch made it.
        /// </summary>
        public BatchFormController BatchFormController { get; private set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DoAssets(IDataGridVM<Asset> dataGridVM, IList<Asset> assets)
        {
            AssetsWindowController = new AssetsWindowController { DataGridVM = dataGridVM, Assets = assets };
            AssetsWindowController.ShowWindow(AssetsWindowController);
        }

        /// <summary>
        /// The Assets window's controller, once DoAssets made it.
        /// </summary>
        public AssetsWindowController AssetsWindowController { get; private set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DoRelease(Release release, bool noCopy = false)
        {
            // The form edits a copy unless told otherwise; OK puts it in the catalogue in the
            // release's place.
            ReleaseFormController = new ReleaseFormController { Release = noCopy ? release : new Release(release) };
            ReleaseFormController.ShowWindow(ReleaseFormController);
        }

        /// <summary>
        /// The release form's controller, once DoRelease made it.
        /// </summary>
        public ReleaseFormController ReleaseFormController { get; private set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DoExport(ExportType type = ExportType.Any, IEnumerable<PersistableObject> items = null)
        {
            // Called without arguments, the form gets ExportType.Any and a null item list.
            ExportFormController = new ExportFormController { Type = type, Items = items };
            ExportFormController.ShowWindow(ExportFormController);
        }

        /// <summary>
        /// The export form's controller, once DoExport made it.
        /// </summary>
        public ExportFormController ExportFormController { get; private set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DoAddAssets(Batch batch = null)
        {
            // Files go into the active batch; without one there is nothing to add them to.
            batch ??= App.CUR.Admin.ActiveBatch;
            if (batch == null)
            {
                ShowAlertDialog(Rsc.GetString("NoActiveBatch", ""), AlertStyle.Warning, "OK");
                return;
            }
            // The batch's Type is cast to AssetType to pick the folder remembered for that kind of
            // asset.
            AssetType type = (AssetType)batch.Type;
            List<string> paths = ChooseFiles(Rsc.GetString("AddFiles", ""), App.CUR.Admin.LastPathAsset(type), true);
            if (paths.Count == 0)
                return;
            // The folder of the first chosen file is remembered for the next panel of this type,
            // even when the files came from several folders.
            App.CUR.Admin.SetLastPathAsset(type, Path.GetDirectoryName(paths[0]));
            Macros.AddAssets.Request(batch, paths);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DoAddReleases(ReleaseType releaseType, Guid? token = null)
        {
            // Model releases get one panel title; every other ReleaseType gets the
            // property-release title.
            List<string> paths = ChooseFiles(Rsc.GetString(releaseType == ReleaseType.Model ? "AddModelReleases" : "AddPropertyReleases", ""), App.CUR.Admin.LastPathAddRelease, true);
            if (paths.Count == 0)
                return;
            App.CUR.Admin.LastPathAddRelease = Path.GetDirectoryName(paths[0]);
            App.CUR.Admin.NotifyChanged();
            // token, when given, is passed to the macro unchanged.
            Macros.AddReleases.Request(releaseType, paths, token);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DoReImport(Asset asset)
        {
            Macros.ReImportAsset.Request(asset);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DoAddStatements()
        {
            // Royalty statements are chosen in an open panel at the folder used last time.
            NSOpenPanel panel = NSOpenPanel.OpenPanel;
            panel.AllowsMultipleSelection = true;
            panel.CanChooseFiles = true;
            panel.CanChooseDirectories = false;
            // Only files ending in .tsv or .txt can be picked.
            panel.AllowedFileTypes = new[] { "tsv", "txt" };
            string lastPath = App.CUR.Admin.LastPathStatements;
            if (!string.IsNullOrEmpty(lastPath) && System.IO.Directory.Exists(lastPath))
                panel.DirectoryUrl = NSUrl.FromFilename(lastPath);
            // Cancel or an empty selection returns without changing the remembered folder.
            if (panel.RunModal() != (nint)(long)NSModalResponse.OK || panel.Urls.Length == 0)
                return;
            var paths = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(panel.Urls, url => url.Path));
            // As in DoAddAssets, the folder of the first file is remembered; Import then receives
            // every chosen path.
            App.CUR.Admin.LastPathStatements = System.IO.Path.GetDirectoryName(paths[0]);
            Macros.AddStatements.Import(paths);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GotoUISection(UISection section, PersistableObject selectedItem = null)
        {
            // Does nothing before the main window exists.
            MainWindowController?.GoToUISection(section, selectedItem);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartUpload()
        {
            // Does nothing when Macros.UploadAssets is null.
            Macros.UploadAssets?.Request();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StoreToClipboard(string str)
        {
            // ClearContents has to come first, because a pasteboard takes new data only after it
            // is cleared; this also drops any earlier contents of other types.
            NSPasteboard.GeneralPasteboard.ClearContents();
            NSPasteboard.GeneralPasteboard.SetStringForType(str, NSPasteboard.NSPasteboardTypeString);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ExitApplication()
        {
            // Queued on the main queue, so the call returns at once and Terminate runs on the main
            // thread, where AppKit requires it.
            DispatchQueue.MainQueue.DispatchAsync(delegate
            {
                NSApplication.SharedApplication.Terminate(NSApplication.SharedApplication);
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InvokeOnMainThread(Action action)
        {
            // Posts the action and returns without waiting for it to run, unlike the
            // NSObject.InvokeOnMainThread call in AskDialog.
            NSRunLoop.Main.BeginInvokeOnMainThread(action);
        }

        public static Version OSVersion
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // For example, macOS 10.15.7 gives Version(10, 15, 7).
                var version = NSProcessInfo.ProcessInfo.OperatingSystemVersion;
                return new Version((int)version.Major, (int)version.Minor, (int)version.PatchVersion);
            }
        }

        public static bool DarkAquaThemeAllowed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Version compares field by field, so 10.13.6 gives false, while 10.14.0, 10.15.7
                // and 11.0.0 all give true.
                return OSVersion >= new Version(10, 14, 0);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetAppearance(NSWindow window, bool dark)
        {
            // On releases before 10.14, the window's title and appearance are left untouched.
            if (OSVersion >= new Version(10, 14, 0))
            {
                // Dark hides the title text and uses the vibrant dark appearance; light shows the
                // title and uses vibrant light.
                window.WindowTitleVisibility = (dark ? NSWindowTitleVisibility.Hidden : NSWindowTitleVisibility.Visible);
                window.Appearance = NSAppearance.GetAppearance(dark ? NSAppearance.NameVibrantDark : NSAppearance.NameVibrantLight);
            }
        }

        public List<string> SysPrint
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // A null list of printer names becomes an empty list, and each call returns a new
                // list, so callers may change it without affecting later calls.
                string[] printerNames = NSPrinter.PrinterNames;
                if (printerNames != null)
                {
                    return new List<string>(printerNames);
                }
                return new List<string>();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RestartApplication()
        {
        }
    }
}
