using System;
using System.Linq;

namespace EldaTro.Shared
{
  /// <summary>
  /// Global settings, limits and shared state; constants here must stay compile-time constants
  /// since an installer copies the Url values.
  /// </summary>
  public static class Env
  {
    // WARNING:
    // - each of theses value must be a compile-time constant
    // - EldaTro installer accesses (well, copy-pastes) to the .Url* constants in Env.cs ; do honor the existing values

    #region Urls

    // Our final url
    public const string Url_EldaTro = "https://www.app.example/";
    // That's our rewrite url.
    // Note the next two urls are used directly by the installer:
    public const string Url_ESPProfile = "https://api.app.example/Redir?To=esp_Profile";
    public const string Url_IStockDMForumThread = "https://api.app.example/Redir?To=isp_DmThread";
    public const string Url_IStockUploads = "https://api.app.example/Redir?To=isp_Uploads";
    /// <summary>
    /// Format string with three placeholders: id, type and target.
    /// </summary>
    public const string Url_IStockADP = "https://api.app.example/Redir?To=isp_ADP&id={0}&type={1}&target={2}";
    // .. but use it to point to our final {Ssl, Locale}-specific urls:
    public const string Url_EldaTroHome = "https://api.app.example/Redir?To=dm_Home";
    public const string Url_EldaTroPrivacy = "https://api.app.example/Redir?To=dm_Privacy";
    public const string Url_EldaTroDownloads = "https://api.app.example/Redir?To=dm_Downloads";
    public const string Url_EldaTroDownloadsMac = "https://api.app.example/Redir?To=dm_DownloadsMac";
    public const string Url_EldaTroGettingStarted = "https://api.app.example/Redir?To=dm_GettingStarted";
    public const string Url_EldaTroGettingStartedMac = "https://api.app.example/Redir?To=dm_GettingStartedMac";
    public const string Url_EldaTroBoards = "https://api.app.example/Redir?To=dm_Boards";
    public const string Url_EldaTroSupport = "https://api.app.example/Redir?To=dm_Support";
    public const string Url_EldaTroLoginHelp = "https://api.app.example/Redir?To=dm_LoginHelp";
    public const string Url_EldaTroForGetty = "https://api.app.example/Redir?To=dm_EldaTroForGetty";
    public const string Url_EldaTroEnhancedReleases = "https://api.app.example/Redir?To=dm_EnhancedReleases";
    public const string Url_EldaTroStatementImport = "https://api.app.example/Redir?To=dm_StatementImport";
    /// <summary>
    /// Format with the base address as {0}; the batch variant adds the batch id as {1}.
    /// </summary>
    public const string Url_ESPApp = "{0}/app";
    public const string Url_ESPAppBatch = "{0}/app/submission_batches/{1}";
    /// <summary>
    /// Brief detail page; {0} is the brief id.
    /// </summary>
    public const string Url_ESPBrief = "https://esp.gettyimages.com/contribute/briefs/detail/{0}";

    public const string Url_Exclusivity = "https://contributors.gettyimages.com/article.aspx?article_id=5273";

    #endregion

    // This is called whenever we need to know if the soft is sufficiently initialized
    // that we may execute callbacks to Platform, Ecpmmon, etc ; this applies to plug-in &
    // unit test mode.
    public static bool Initialized;

    // Useful for internal purpose. Fools users if set to true.
    public static readonly bool FakeActivityStats = false; // true to collect more data before shipping to our server (useful to test some UI elements); never for actual shipping!!!
    public static readonly bool FakeForGettyDemo = false; // used for the GettyDemo branch

    // This one hold a unique identifier that will change upon each soft invocation (not used by the plug-in mode)
    public static string SessionId;

    // Public soft version (i.E. 1.0.0, 1.0.1, 1.0.2 and so on), available earlier, and different from Env.MainWindow.Title, used by the plug-in mode
    // For that to work, has to be set in Platform.cs not in Program.cs
    public static Version SoftVersion;

    // Needed by Feedback form and AppLoader and only available (on Linux) after Init() has run.
    public static string OSName;
    public static string OSVersion;

    // Needed by AppLoader and only available (on Linux) after Init() has run.
    public static string RuntimePath;

    // Capture time since the sopftware has been started
    // Our unit tests will also benefit from this
    public static System.Diagnostics.Stopwatch TimeSinceStartup;

    // This queue is housing values coming in via command line parameters
    // That's useful for some unit test that supposes a *fresh* program start (i.E. FirstRecordTimeSentAsExpected)
    public static System.Collections.Concurrent.ConcurrentQueue<double> ParamQueue;

    public static EnumWindowsMode WindowsMode;

    /// <summary>
    /// Image size limits in pixels: 3,000,000 is 3 megapixels, 256,000,000 is 256 megapixels.
    /// </summary>
    public const int MinImagePixels = 3000000;
    public const int MaxImagePixels = 256000000;
    /// <summary>
    /// 2147483648 bytes is 2 GiB, 6442450944 is 6 GiB and 209715200 is 200 MiB; these exceed int so
    /// they are long.
    /// </summary>
    public const long MaxImageBytes = 2147483648L;
    public const long MaxVideoBytes = 6442450944L;
    public const long MaxIllustrationBytes = 209715200L;
    public const int MinRasterIllustrationPixels = 1920000;
    public const int MinVectorIllustrationThumbPixels = 5320000;
    public const int Stock_MaxIllustrationRasterPixels = 54000000;
    public const int MinTitleChars = 1;
    public const int MaxTitleChars = 255;
    public const int MaxDescriptionChars = 2000;
    /// <summary>
    /// A submission needs 5 to 50 terms.
    /// </summary>
    public const int MinTermCount = 5;
    public const int MaxTermCount = 50;
    /// <summary>
    /// No more than 100 assets go into one batch.
    /// </summary>
    public const int MaxBatchAssetCount = 100;
    public const int MinReleasePixels = 10000;
    public const int MaxReleaseMegabytes = 10;
    /// <summary>
    /// Releases are limited to 10 MB and 1600 pixels on the longer side.
    /// </summary>
    public const int MaxReleaseWidthOrHeight = 1600;
    public const int MinEditorialCaptionChars = 1;
    public const int MaxEditorialCaptionChars = 1000;

    public static string RootPath;
    public static string DeployedDataPath;
    public static string AccountDirName;
    public static readonly System.Globalization.CultureInfo USCultureInfo;
    public static readonly System.Globalization.CultureInfo UserCultureInfo;
    /// <summary>
    /// Used with the program name to build the per-user data folder path.
    /// </summary>
    public const string DataPathCompanyName = "Fenvera";
    private const string DataPathProgramName = "EldaTro";

    public static bool ImgList_ShowStatusActive;
    public static bool ImgList_ShowStatusInActive;
    public static bool ImgList_ShowStatusOther;
    public static bool ImgList_ShowTypeImage;
    public static bool ImgList_ShowTypeIllustration;
    public static bool ImgList_ShowTypeVideo;
    private static ColumnDefs _ColumnDefs;
    /// <summary>
    /// The grid column table, made on first use.
    /// </summary>
    public static ColumnDefs ColumnDefs => _ColumnDefs ??= new ColumnDefs();
    public static Asset Clipboard_Asset;
    public static string Splash;
    public static System.Diagnostics.Stopwatch Stopwatch;
    private static long TimerTicks;
    public static bool FatalErrorReported;
    public static bool NoUploadRightsReported;
    /// <summary>
    /// Shoot dates before 1850 are rejected; the upper year is set at runtime.
    /// </summary>
    public const int MinShootDateYear = 1850;
    public static readonly int MaxShootDateYear;
    public static IPlatform Platform;
    public static bool RequestRestart;
    public static float ReleaseCropXOffset;
    public static float ReleaseCropYOffset;
    public static float ReleaseCropScale;
    public static readonly DateTime IStockRefDate;
    /// <summary>
    /// Byte arrays assigned at runtime; they are empty until set.
    /// </summary>
    public static byte[] DasKee;
    public static byte[] DasIiv;
    public static byte[] DasDee;
    public static string DmServerSessionId;
    public static string DmServerVersion;
    public static string InitialParam;
    public static double InitialParam2;
    public static DM_StartupResult StartupResult;

    /// <summary>
    /// Sets what is known at start: the session id, the OS and runtime, and the per-user data
    /// folder built from the company and program names.
    /// </summary>
    public static void Init()
    {
      TimeSinceStartup = System.Diagnostics.Stopwatch.StartNew();
      Stopwatch = TimeSinceStartup;
      SessionId = Guid.NewGuid().ToString("N");
      OSName = System.Runtime.InteropServices.RuntimeInformation.OSDescription;
      OSVersion = Environment.OSVersion.Version.ToString();
      RuntimePath = System.Runtime.InteropServices.RuntimeEnvironment.GetRuntimeDirectory();
      RootPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), DataPathCompanyName, DataPathProgramName);
      System.IO.Directory.CreateDirectory(RootPath);
      DeployedDataPath = AppContext.BaseDirectory;
      Initialized = true;
    }

    /// <summary>
    /// Integer values are fixed so stored or passed modes keep their meaning.
    /// </summary>
    public enum EnumWindowsMode : int
    {
      Default = 0,
      Transparent = 1,
      NoChrome = 2,
    }
  }
}
