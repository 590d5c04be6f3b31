using System.IO;

using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using TimeSpan = System.TimeSpan;
using DateTime = System.DateTime;
using NReco.VideoInfo;
using NReco.VideoConverter;
using SkiaSharp;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.IO.Compression;
using ICSharpCode.SharpZipLib.Tar;
using System.Text.Json;
using static System.Net.WebRequestMethods;
using static System.Environment;
using System.Text;
using ColorMineStandard.Colors;
using ColorMineStandard.Comparisons;
using ColorMineStandard.Models;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Runtime.ConstrainedExecution;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;
using System.Security.Authentication;
using System.Text.Json.Serialization;
using System.Runtime.ExceptionServices;
using System.ComponentModel;
using System.Diagnostics.Contracts;
using System.Diagnostics.CodeAnalysis;
using fs = System.IO.File;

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
    public static class Util {
        public static bool WindowLag = false;

        /// <summary>
        /// The larger of the two values.
        /// </summary>
        public static float MaxOf(float a, float b) => a > b ? a : b;
        private static int WindowIdx = 1;

        static Util() {
        }

        public const int CP_NOCLOSE_BUTTON = 512;
        public const string OSPlatform_Mac = "MacOS";
        public const decimal c_AverageDaysPerMonth = 30.42M;

        public static void CHMOD(string path, string param) { }

        public static void InitThreadPoolAndServicePoint() {
        }

        public static void CreateDirIfNotExists(string path) {
            if(string.IsNullOrEmpty(path)) return;
            if(Directory.Exists(path) == false) Directory.CreateDirectory(path);
        }

        public static void DeleteDirectoryRecursive(string dir, bool includeRootDir = true) {

            var rtv = Directory.GetDirectories(dir);

            foreach(var subDir in rtv) {
                if(subDir != "." && subDir != "..") {
                    Util.DeleteDirectoryRecursive(Path.Combine(dir, subDir));
                }
            }
            rtv = Directory.GetFiles(dir);
            foreach(var filePath in rtv) {
                // Make sure its writable
                var fi = new FileInfo(filePath);
                fi.Attributes &= ~FileAttributes.ReadOnly;
                fi.Attributes &= ~FileAttributes.Hidden;
                fi.Attributes &= ~FileAttributes.System;
                fi.Delete();
            }

            if(includeRootDir) Directory.Delete(dir);
        }

        public static void CopyFileAndClearReadOnly(string sourcePath, string targetPath) {
            var fileAdded = new FileInfo(sourcePath);
            var favfolder = new DirectoryInfo(targetPath);
            CreateDirIfNotExists(targetPath);
            var newpath = favfolder.ToString() + Path.DirectorySeparatorChar + fileAdded.Name;
            fs.Copy(sourcePath, newpath);
            var newFileInfo = new FileInfo(newpath);
            newFileInfo.Attributes &= ~FileAttributes.ReadOnly;
        }

        public static void HandleDroppedAssets(IList<string> paths) {
            Macros.AddAssets.Request(App.CUR.Admin.ActiveBatch, paths);
        }

        public static void ClearCookiesForDomain(CookieContainer container, string domain) {

           
        }

        public static void LongToIntLowHigh(long value, out int low32b, out int high32b) {
            high32b = (int)(value >> 32);
            low32b = (int)(((ulong)value) & (0xFFFFFFFF));
        }

        //
        // Gotta be doubles ffs
        //
        public static void LinearRegression(double[] xVals, double[] yVals, int inclusiveStart, int exclusiveEnd, out double rsquared, out double yintercept, out double slope) {
            double sumOfX = 0;
            double sumOfY = 0;
            double sumOfXSq = 0;
            double sumOfYSq = 0;
            double sumCodeviates = 0;
            double sCo = 0;
            double count = exclusiveEnd - inclusiveStart;

            for(int ctr = inclusiveStart; ctr < exclusiveEnd; ctr++) {
                double x = xVals[ctr];
                double y = yVals[ctr];
                sumCodeviates += x * y;
                sumOfX += x;
                sumOfY += y;
                sumOfXSq += x * x;
                sumOfYSq += y * y;
            }
            double rNumerator = (count * sumCodeviates) - (sumOfX * sumOfY);
            double rDenom = (count * sumOfXSq - (sumOfX * sumOfX)) * (count * sumOfYSq - (sumOfY * sumOfY));
            double sCoNumerator = (sumOfY * sumOfXSq) - (sumOfX * sumCodeviates);
            double sCoDenom = count * sumOfXSq - (sumOfX * sumOfX);
            sCo = sCoNumerator / sCoDenom;

            rsquared = rNumerator * rNumerator / rDenom;
            yintercept = sCo;
            slope = (sumCodeviates - (sumOfX * sumOfY) / count) / (sumOfXSq - ((sumOfX * sumOfX) / count));
        }
        public static void ExecProcess(string filename, string arguments) {

        }

        //
        // Compilation only concern!
        //
        class FrontWindow {
            private int m_F1;
            private int m_F2;
            private Version m_F3;
            private Version m_F4;
            private string m_F5;
            private string m_F6;
            private string m_F7;
            private string m_F8;
            private string m_F9;
            private int m_F10;
            private long m_F11;
            private string m_F12;
            private string m_F13;
            private string m_F14;
            private string m_F15;
            private long m_F16;
            private string m_F17;
            private string m_F18;
            private string m_F19;
            private int m_F20;

            public int F1 { set { m_F1 = value; } }
            public int F2 { set { m_F2 = value; } }
            public Version F3 { set { m_F3 = value; } }
            public Version F4 { set { m_F4 = value; } }
            public string F5 { set { m_F5 = value; } }
            public string F6 { set { m_F6 = value; } }
            public string F7 { set { m_F7 = value; } }
            public string F8 { set { m_F8 = value; } }
            public string F9 { set { m_F9 = value; } }
            public int F10 { set { m_F10 = value; } }
            public long F11 { set { m_F11 = value; } }
            public string F12 { set { m_F12 = value; } }
            public string F13 { set { m_F13 = value; } }
            public string F14 { set { m_F14 = value; } }
            public string F15 { set { m_F15 = value; } }
            public long F16 { set { m_F16 = value; } }
            public string F17 { set { m_F17 = value; } }
            public string F18 { set { m_F18 = value; } }
            public string F19 { set { m_F19 = value; } }
            public int F20 { set { m_F20 = value; } }
        }

        //
        // Compilation only concern!
        //
        class WindowHost {
            public Version SoftVersion { set; private get; }
            public string Username { set; private get; }
            public string C371424 { set; private get; }
        }


        public static async Task<bool> TimeDoctor() {

            try {
                HttpResponseMessage response = await App.m_Client
                    .PostAsJsonAsync("/user/timedoctor/check", new FrontWindow())
                    .ConfigureAwait(false);

                var ret = await response.Content.ReadFromJsonAsync<DM_StartupResult>().ConfigureAwait(false);

                return ret.AddonValue1.ToBool();
            }
            catch { }



            return false;
        }

        public async static Task<string> ReadTextAsync(string path) {
            using(StreamReader reader = new StreamReader(path)) {
                return await reader.ReadToEndAsync().ConfigureAwait(false);
            }
        }
        public async static Task<string[]> ReadLinesAsync(string path) {
            var lines = new List<string>();
            string line;
            using(StreamReader reader = new StreamReader(path)) {
                while((line = await reader.ReadLineAsync().ConfigureAwait(false)) != null)
                    lines.Add(line);
            }
            return lines.ToArray();
        }
        public async static Task WriteTextAsync(string path, string txt) {
            using(StreamWriter writer = new StreamWriter(path, false, Encoding.UTF8)) {

                await writer.WriteLineAsync(txt).ConfigureAwait(false);
                writer.Close();
            }
        }

        
    }
}
