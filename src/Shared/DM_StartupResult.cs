using System;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared {
	#pragma warning disable IDE1006

	/// <summary>
	/// Base Class: Data to be send to source automatically, as the start up result
	/// </summary>
	public class DM_StartupResult {

		//*-----------------------------------*
		//| Members                           |
		//*-----------------------------------*
		private bool                  mustQuit;
		/// <summary>
		/// Each reference below stays null until the service response fills it, so readers must
		/// expect null sub-objects.
		/// </summary>
		private DM_LatestVersions     latestVersions;
		private DM_Messages           messages;
		private DM_Flags              flags;
		private DM_Mappings           mappings;
		private DM_Params             parameters;
		/// <summary>
		/// Received from the service.
		/// </summary>
		private string                key;      //  Key: pass EncryptionKey
		private string                cookie;   // Kake: pass Cookie


		//*-----------------------------------*
		//| Public Accessors                  |
		//*-----------------------------------*
		#region Accessors
		public System.Boolean          MustQuit       {get=>this.mustQuit;[MethodImpl(MethodImplOptions.NoInlining)]set{this.mustQuit=value;}}
		public DM_LatestVersions       LatestVersions {get=>this.latestVersions;[MethodImpl(MethodImplOptions.NoInlining)]set{this.latestVersions=value;}}
		public DM_Messages             Messages       {get=>this.messages;[MethodImpl(MethodImplOptions.NoInlining)]set{this.messages=value;}}
		public DM_Flags                Flags          {get=>this.flags;[MethodImpl(MethodImplOptions.NoInlining)]set{this.flags=value;}}
		public DM_Mappings             Mappings       {get=>this.mappings;[MethodImpl(MethodImplOptions.NoInlining)]set{this.mappings=value;}}
		public DM_Params               Params         {get=>this.parameters;[MethodImpl(MethodImplOptions.NoInlining)]set{this.parameters=value;}}
		public string                  Key            {get=>this.key;[MethodImpl(MethodImplOptions.NoInlining)]set{this.key=value;}}  //  Key: pass EncryptionKey
		/// <summary>
		/// An add-on setting sent with the answer.
		/// </summary>
		public string                  AddonValue1    {get;set;}
		public string                  Cookie         {get=>this.cookie;[MethodImpl(MethodImplOptions.NoInlining)]set{this.cookie=value;}}  // Kake: pass Cookie
		#endregion


		//*-----------------------------------*
		//| Public Properties                 |
		//*-----------------------------------*
		#region Properties
		
		/// <summary>
		/// Return result-validity flag
		/// </summary>
		public bool     IsValid   {[MethodImpl(MethodImplOptions.NoInlining)]get => this.mustQuit || this.messages != null || this.latestVersions != null || this.flags != null || this.mappings != null;}
		#endregion
	}

	/// <summary>
	/// Base Class: Data to be send to source automatically, for receiving latest version info of the Software
	/// </summary>
	public class DM_LatestVersions {
		private System.Version       releaseVersion;   //    Rv: pass ReleaseVersion
		/// <summary>
		/// Nullable so that an absent release date stays null instead of becoming
		/// DateTime.MinValue.
		/// </summary>
		private System.DateTime?     releaseDate;      //    Rd: pass ReleaseDate
		private System.Version       betaVersion;      //    Bv: pass BetaVersion
		/// <summary>
		/// Nullable for the same reason as releaseDate: a missing beta date stays null.
		/// </summary>
		private System.DateTime?     betaDate;         //    Bd: pass BetaDate

		//*-----------------------------------*
		//| Public Accessors                  |
		//*-----------------------------------*
		#region Accessors
		public System.Version     ReleaseVersion {get=>this.releaseVersion;[MethodImpl(MethodImplOptions.NoInlining)]set{this.releaseVersion  =value;}}    //    Rv: pass ReleaseVersion
		public System.DateTime?   ReleaseDate    {get=>this.releaseDate;[MethodImpl(MethodImplOptions.NoInlining)]set{this.releaseDate     =value;}}    //    Rd: pass ReleaseDate
		public System.Version     BetaVersion    {get=>this.betaVersion;[MethodImpl(MethodImplOptions.NoInlining)]set{this.betaVersion     =value;}}    //    Bv: pass BetaVersion
		public System.DateTime?   BetaDate       {get=>this.betaDate;[MethodImpl(MethodImplOptions.NoInlining)]set{this.betaDate        =value;}}    //    Bd: pass BetaDate
		#endregion
	}

	/// <summary>
	/// Base Class: Data to be send to source automatically, for receiving Messages
	/// </summary>
	public class DM_Messages {
		/// <summary>
		/// One text per stage (splash, startup, sync, upload); any may be null when the service
		/// sends none for that stage.
		/// </summary>
		private string splash;
		private string startup;
		private string sync;
		private string upload;


		//*-----------------------------------*
		//| Public Accessors                  |
		//*-----------------------------------*
		#region Accessors
		public System.String   Splash  {get=>this.splash;[MethodImpl(MethodImplOptions.NoInlining)]set{this.splash=value;}}
		public System.String   Startup {get=>this.startup;[MethodImpl(MethodImplOptions.NoInlining)]set{this.startup=value;}}
		public System.String   Sync    {get=>this.sync;[MethodImpl(MethodImplOptions.NoInlining)]set{this.sync=value;}}
		public System.String   Upload  {get=>this.upload;[MethodImpl(MethodImplOptions.NoInlining)]set{this.upload=value;}}
		#endregion
	}

	/// <summary>
	/// Base Class: Data to be send to source automatically, for receiving Flags
	/// </summary>
	public class DM_Flags {
		/// <summary>
		/// Held as 64-bit values, so the flags can carry more than 32 bits each.
		/// </summary>
		private  long source;
		private  long target0;
		private  long target1;
		public long         Source  {get=>this.source;[MethodImpl(MethodImplOptions.NoInlining)]set{this.source=value;}}
		public long         Target0 {get=>this.target0;[MethodImpl(MethodImplOptions.NoInlining)]set{this.target0=value;}}
		public long         Target1 {get=>this.target1;[MethodImpl(MethodImplOptions.NoInlining)]set{this.target1=value;}}
	}

	/// <summary>
	/// Base Class: Data to be send to source automatically, for receiving System-Mappings
	/// </summary>
	public class DM_Mappings {
		/// <summary>
		/// Each field takes one endpoint string from the service; any may be null if the response
		/// omits it.
		/// </summary>
		private string     espApi;
		private string     espSite;

		private string     espUi;
		private string     espUiAuth;
		private string     espAuth;
		private string     gtyApi;

		private string     gtyAuth;
		private string     gtyW;
		private string     ist;
		private string     acm;

		private string     acmAuth;
		private string     cont;
		private string     fir;
		private string     firBrief;
		private string     espAuthPtrn;

		public string     EspApi      {get=>this.espApi;[MethodImpl(MethodImplOptions.NoInlining)]set{this.espApi=value;}}
		public string     EspSite     {get=>this.espSite;[MethodImpl(MethodImplOptions.NoInlining)]set{this.espSite=value;}}

		public string     EspUi       {get=>this.espUi;[MethodImpl(MethodImplOptions.NoInlining)]set{this.espUi=value;}}
		public string     EspUiAuth   {get=>this.espUiAuth;[MethodImpl(MethodImplOptions.NoInlining)]set{this.espUiAuth=value;}}
		public string     EspAuth     {get=>this.espAuth;[MethodImpl(MethodImplOptions.NoInlining)]set{this.espAuth=value;}}
		public string     GtyApi      {get=>this.gtyApi;[MethodImpl(MethodImplOptions.NoInlining)]set{this.gtyApi=value;}}

		public string     GtyAuth     {get=>this.gtyAuth;[MethodImpl(MethodImplOptions.NoInlining)]set{this.gtyAuth=value;}}
		public string     GtyW        {get=>this.gtyW;[MethodImpl(MethodImplOptions.NoInlining)]set{this.gtyW=value;}}
		public string     Ist         {get=>this.ist;[MethodImpl(MethodImplOptions.NoInlining)]set{this.ist=value;}}
		public string     Acm         {get=>this.acm;[MethodImpl(MethodImplOptions.NoInlining)]set{this.acm=value;}}

		public string     AcmAuth     {get=>this.acmAuth;[MethodImpl(MethodImplOptions.NoInlining)]set{this.acmAuth=value;}}
		public string     Cont        {get=>this.cont;[MethodImpl(MethodImplOptions.NoInlining)]set{this.cont=value;}}
		public string     Fir         {get=>this.fir;[MethodImpl(MethodImplOptions.NoInlining)]set{this.fir=value;}}
		public string     FirBrief    {get=>this.firBrief;[MethodImpl(MethodImplOptions.NoInlining)]set{this.firBrief=value;}}

		public string     EspAuthPtrn {get=>this.espAuthPtrn;[MethodImpl(MethodImplOptions.NoInlining)]set{this.espAuthPtrn=value;}}
	}

	/// <summary>
	/// Base Class: Data to be send to source automatically, for receiving System-Parameters
	/// </summary>
	public class DM_Params {
		/// <summary>
		/// Names are kept exactly as the service keys them; renaming breaks the mapping of those
		/// keys.
		/// </summary>
		private double c530096;
		private double c530097;
		public double C530096 {get=>this.c530096;[MethodImpl(MethodImplOptions.NoInlining)]set{this.c530096=value;}}
		public double C530097 {get=>this.c530097;[MethodImpl(MethodImplOptions.NoInlining)]set{this.c530097=value;}}
	}
}
