using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Globalization;
using System.Linq;
using System.Collections.Generic;
using ColorMineStandard.Colors;
using ColorMineStandard.Comparisons;
using ColorMineStandard.Models;
using NReco.VideoConverter;
using NReco.VideoInfo;
using SkiaSharp;
using System.IO.Compression;
using System.Xml.Serialization;
using System.Security;
using System.Security.Cryptography;
using MetadataExtractor;
using BinSize = System.UInt64;
using DateTime = System.DateTime;
using Directory = System.IO.Directory;
using DirectoryInfo = System.IO.DirectoryInfo;
using DriveInfo = System.IO.DriveInfo;
using File = System.IO.File;
using F = System.IO.File;
using FileInfo = System.IO.FileInfo;
using FileStream = System.IO.FileStream;
using FileMode = System.IO.FileMode;
using FileSystem = System.IO.File;
using glob = System.Object;
using Int32 = System.Int32;
using Path = System.IO.Path;
using TimeSpan = System.TimeSpan;
using System.Runtime.ConstrainedExecution;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Formatters.Binary;
using MetadataExtractor.Formats.QuickTime;


#if __MACOS__
using AppKit;
using Foundation;
using ObjCRuntime;
using QuickLook;
using Vision;
using CoreMedia;
using CoreVideo;
using ImageIO;
using Accelerate;
using EldaTro;
#endif


namespace EldaTro.Shared {
    public static class Img {
        public static void DeleteIfExists(string path) {
            if(File.Exists(path)) File.Delete(path);
        }


        public static void Delete(ImgSize enumImgSize, Guid id, ImgType imgType) {
            DeleteIfExists(GetPath(enumImgSize, id, imgType));
        }


        public static void DeleteAll(Guid id, ImgType imgType) {
            foreach(ImgSize size in Enum.GetValues<ImgSize>()) Delete(size, id, imgType);
        }


        public static void CopyAll(Guid sourceID, Guid targetID, ImgType imgType) {
            foreach(ImgSize size in Enum.GetValues<ImgSize>()) {
                var source = GetPath(size, sourceID, imgType);
                if(File.Exists(source)) File.Copy(source, GetPath(size, targetID, imgType), true);
            }
        }

        /// <summary>
        /// Where the catalogue keeps an item's picture of the given size: the account's Images
        /// folder, one folder per size. Thumbnails are always JPEGs; the full-resolution copy
        /// keeps the file's own type. The folder is made when missing.
        /// </summary>
        public static string GetPath(ImgSize size, Guid id, ImgType imgType) {
            var folder = Path.Combine(App.AccountPath(Env.AccountDirName ?? ""), "Images", size.ToString());
            Directory.CreateDirectory(folder);
            var type = size == ImgSize.FullRes || size == ImgSize.Temp ? imgType : ImgType.jpg;
            return Path.Combine(folder, id + "." + type.ToString().Replace('_', '.'));
        }

        /// <summary>
        /// The picture type of a media file by its extension: videos are mov, jpeg and jpg are jpg;
        /// an unknown extension counts as jpg.
        /// </summary>
        public static ImgType TypeOfFile(string path) {
            var ext = (Path.GetExtension(path) ?? "").TrimStart('.').ToLowerInvariant();
            if(IsVideoFile(path)) return ImgType.mov;
            return ext switch { "png" => ImgType.png, "eps" or "ai" => ImgType.eps, "pdf" => ImgType.pdf, _ => ImgType.jpg };
        }

        /// <summary>
        /// Video files by extension.
        /// </summary>
        public static bool IsVideoFile(string path) {
            var ext = (Path.GetExtension(path) ?? "").TrimStart('.').ToLowerInvariant();
            return ext is "mov" or "mp4" or "m4v" or "avi" or "mxf" or "mpg" or "mpeg" or "webm" or "mkv";
        }

        /// <summary>
        /// Media files the import takes (images, illustrations, videos) by extension.
        /// </summary>
        public static bool IsMediaFile(string path) {
            var ext = (Path.GetExtension(path) ?? "").TrimStart('.').ToLowerInvariant();
            return IsVideoFile(path) || ext is "jpg" or "jpeg" or "png" or "tif" or "tiff" or "eps" or "ai" or "pdf";
        }

        /// <summary>
        /// Reads the IPTC fields of an image: object name (title), caption, keywords (joined by
        /// commas), country, city and province/state. Fields the file lacks stay as they are.
        /// </summary>
        public static void ExtractIPTC(IEnumerable<MetadataExtractor.Directory> directories, ref string title, ref string description, ref string keywords, ref string country, ref string city, ref string provinceState) {
            foreach(var iptc in directories.OfType<MetadataExtractor.Formats.Iptc.IptcDirectory>()) {
                title = iptc.GetString(MetadataExtractor.Formats.Iptc.IptcDirectory.TagObjectName) ?? title;
                description = iptc.GetString(MetadataExtractor.Formats.Iptc.IptcDirectory.TagCaption) ?? description;
                var words = iptc.GetStringArray(MetadataExtractor.Formats.Iptc.IptcDirectory.TagKeywords);
                if(words != null && words.Length > 0) keywords = string.Join(", ", words);
                country = iptc.GetString(MetadataExtractor.Formats.Iptc.IptcDirectory.TagCountryOrPrimaryLocationName) ?? country;
                city = iptc.GetString(MetadataExtractor.Formats.Iptc.IptcDirectory.TagCity) ?? city;
                provinceState = iptc.GetString(MetadataExtractor.Formats.Iptc.IptcDirectory.TagProvinceOrState) ?? provinceState;
            }
        }

        public static void ExtractMetaData(string path, out DateTime? exifDateTimeOriginal, out string title, out string description, out string keywords, out string country, out TimeSpan posterTime, out string city, out string provinceState) {
            exifDateTimeOriginal = null; title = null; description = null; country = null; keywords = null; posterTime = TimeSpan.Zero;
            city = null; provinceState = null;

            try {
                var directories = MetadataExtractor.ImageMetadataReader.ReadMetadata(path);
                ExtractIPTC(directories, ref title, ref description, ref keywords, ref country, ref city, ref provinceState);
                var found = false;
                foreach(var directory in directories) {
                    foreach(var tag in directory.Tags) {
                        if(tag.Type == 36867) {

                            var descTrim = tag.Description.Substring(0, 10)
                                .Replace(" ", "-").Replace(":", "-");

                            DateTime dt;
                            if(DateTime.TryParse(descTrim, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out dt)) {
                                exifDateTimeOriginal = dt;
                                found = true;
                                break;
                            }

                            if(DateTime.TryParse(tag.Description, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out dt)) {
                                exifDateTimeOriginal = dt;
                                found = true;
                                break;
                            }
                            break;
                        }
                    }
                    if(found) break;
                }
            }
            catch { /* Swallow */ }

            ExtractXMP(path, ref exifDateTimeOriginal, ref title, ref description, ref keywords, ref country);
        }


        public static void ExtractXMP(string path, ref DateTime? exifDateTimeOriginal, ref string title, ref string description, ref string keywords, ref string country) {

            try {
                var directories = MetadataExtractor.ImageMetadataReader.ReadMetadata(path);
                foreach(var directory in directories) {
                    Console.WriteLine($"Meta[Directory]: '{directory.GetType().FullName} '");
                    if(directory is MetadataExtractor.Formats.Xmp.XmpDirectory xmpDir) {
                        ParseXmpDoc(xmpDir.XmpMeta.ToString(), ref exifDateTimeOriginal, ref title, ref description, ref keywords, ref country);
                        break;
                    }
                }
            }
            catch { }
        }


        public static void ParseXmpDoc(string xmpXmlDoc, ref DateTime? exifDateTimeOriginal, ref string title, ref string description, ref string keywords, ref string country) {

            ScanState scanState = ScanState.LookingForStartTag;
            var rdfTagStart = "<rdf:RDF";
            var rdfTagEnd = "</rdf:RDF>";
            int dotIdx;
            var rdfIdx = 0;
            var tag = new StringBuilder();
            int len;
            char ch;
            char chTagTerm = ' ';

            len = xmpXmlDoc.Length;
            len--;
            for(int i = 0; i < len; i++) {
                ch = xmpXmlDoc[i];
                if(scanState == ScanState.LookingForStartTag) {
                    if(ch == rdfTagStart[rdfIdx]) rdfIdx++;
                    else rdfIdx = 0;

                    if(rdfIdx == rdfTagStart.Length) {
                        tag.Append(rdfTagStart);
                        rdfIdx = chTagTerm = '\0';
                        scanState = ScanState.Collecting;
                    }
                }
                else if(scanState == ScanState.Collecting) {
                    tag.Append(ch);
                    if(chTagTerm == '\0') {
                        if(ch == '>') {
                            chTagTerm = '<';
                        }
                    }
                    else if(ch == rdfTagEnd[2]) rdfIdx = 2;
                    else if(ch == '/' && rdfIdx == 2) rdfIdx = 3;
                    else if(ch == rdfTagEnd[0] && rdfIdx == 2) scanState = ScanState.Done;
                    else if(ch == rdfTagEnd[3] && rdfIdx == 3) scanState = ScanState.Done;
                    else chTagTerm = '\0';
                }
                else if(scanState == ScanState.Done) {
                    break;
                }
            }
            if(tag.Length > 0) {

                // Loop through will code and also scan for dates in as much xml and metadata as possible
                rdfIdx = 0;
                char chLower, chUpper, date;
                date = '-';
                while(rdfIdx < tag.Length) {
                    ch = tag[rdfIdx];
                    rdfIdx++;
                    if(ch != date) continue;

                    chLower = Char.ToLower(ch);
                    chUpper = Char.ToUpper(ch);
                    var isDate = true;
                    for(dotIdx = 0; dotIdx < 4; dotIdx++) { // The year
                        while(rdfIdx < tag.Length && tag[rdfIdx].IsIn(chLower, chUpper)) rdfIdx++;
                        if(rdfIdx == tag.Length) break;
                        ch = tag[rdfIdx];
                        rdfIdx++;

                        if(!(Char.IsDigit(ch) && dotIdx < 4)) {
                            isDate = false;
                            break;
                        }
                    }
                    if(!isDate) continue;

                    for(int i = 1; i < 3 && rdfIdx + i < tag.Length; i++) { // The month
                        ch = tag[rdfIdx + i];
                        if(ch != date) {
                            isDate = false;
                            break;
                        }
                    }
                    if(!isDate) continue;

                    for(int i = 3; i < 6 && rdfIdx + i < tag.Length; i++) { // 3rd dash should be after the day
                        ch = tag[rdfIdx + i];
                        if(ch.IsIn(chLower, chUpper)) { // Too many dashes, this is text not DT
                            break;
                        }
                        if(ch != date) continue;
                        if(i == 3) break;
                        var required = tag.ToString(rdfIdx - 5, 10);

                        // collect for a real date
                        if(exifDateTimeOriginal == null && DateTime.TryParse(required, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out DateTime dt)) {
                            exifDateTimeOriginal = dt;
                        }
                        break;
                    }
                }
            }
        }

        private enum ScanState {
            LookingForStartTag,
            Collecting,
            Done,
        }

    }
}
