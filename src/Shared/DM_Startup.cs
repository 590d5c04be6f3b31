using System;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared {
	#pragma warning disable IDE1006
	/// <summary>
	/// Base Class: Data to be sent to source automatically on Startup
	/// </summary>
	public class DM_Startup {

		//*-----------------------------------*
		//| Members                           |
		//*-----------------------------------*
		#region Members
		private System.Version   softVersion;   //  Soft: pass Local[Soft] to Cloud
		private int              gSeq;          //  Gsas: pass Local[Gsas] to Cloud
		private int              uSeq;          //  User: pass Local[User] to Cloud
		/// <summary>
		/// Version objects, not strings, so a null here means the version was never set rather than
		/// an empty one.
		/// </summary>
		private System.Version   netVersion;    //   Net: pass Version to Cloud
		private string           osName;        //    Os: pass Name to Cloud
		private string           osVersion;     //    Os: pass Version to Cloud
		private string           commandLine;   //   Cli: pass Command to Cloud
		private string           runtimePath;   //    Rt: pass Path to Cloud
		private int              procCnt;       //    Pc: pass Count to Cloud
		/// <summary>
		/// Held as long because a working-set size in bytes can exceed the int range on a large
		/// process.
		/// </summary>
		private long             workingSet;    //    Ws: pass Size to Cloud
		/// <summary>
		/// Despite the name IsDomainUser in the note, this is a string, so the caller decides how a
		/// yes/no is written.
		/// </summary>
		private string           domain;        // Domain: pass IsDomainUser to Cloud
		private string           username;      //  User: pass UserName to Cloud
		private string           culture;       //  Culc: pass Name to Cloud
		/// <summary>
		/// Carries only the user-agent text, not the full header set the name suggests.
		/// </summary>
		private string           headers;       //  Http: pass UserAgent to Cloud
		#endregion


		//*-----------------------------------*
		//| Public Accessors                  |
		//*-----------------------------------*
		#region Accessors
		public System.Version     SoftVersion {get=>this.softVersion;[MethodImpl(MethodImplOptions.NoInlining)]set{this.softVersion  =value;}}   //  Soft: pass Local[Soft] to Cloud
		public int                GSeq       {get=>this.gSeq;[MethodImpl(MethodImplOptions.NoInlining)]set{this.gSeq         =value;}}   //  Gsas: pass Local[Gsas] to Cloud
		public int                USeq       {get=>this.uSeq;[MethodImpl(MethodImplOptions.NoInlining)]set{this.uSeq         =value;}}   //  User: pass Local[User] to Cloud
		public System.Version     NetVersion {get=>this.netVersion;[MethodImpl(MethodImplOptions.NoInlining)]set{this.netVersion   =value;}}   //   Net: pass Version to Cloud
		public string             OsName     {get=>this.osName;[MethodImpl(MethodImplOptions.NoInlining)]set{this.osName       =value;}}   //    Os: pass Name to Cloud
		public string             OsVersion  {get=>this.osVersion;[MethodImpl(MethodImplOptions.NoInlining)]set{this.osVersion    =value;}}   //    Os: pass Version to Cloud
		public string             CommandLine{get=>this.commandLine;[MethodImpl(MethodImplOptions.NoInlining)]set{this.commandLine  =value;}}   //   Cli: pass Command to Cloud
		public string             RuntimePath{get=>this.runtimePath;[MethodImpl(MethodImplOptions.NoInlining)]set{this.runtimePath  =value;}}   //    Rt: pass Path to Cloud
		public int                ProcCnt    {get=>this.procCnt;[MethodImpl(MethodImplOptions.NoInlining)]set{this.procCnt      =value;}}   //    Pc: pass Count to Cloud
		public long               WorkingSet {get=>this.workingSet;[MethodImpl(MethodImplOptions.NoInlining)]set{this.workingSet   =value;}}   //    Ws: pass Size to Cloud
		public string             Domain     {get=>this.domain;[MethodImpl(MethodImplOptions.NoInlining)]set{this.domain       =value;}}   // Domain: pass IsDomainUser to Cloud
		public string             Username   {get=>this.username;[MethodImpl(MethodImplOptions.NoInlining)]set{this.username     =value;}}   //  User: pass UserName to Cloud
		public string             Culture    {get=>this.culture;[MethodImpl(MethodImplOptions.NoInlining)]set{this.culture      =value;}}   //  Culc: pass Name to Cloud
		public string             Headers    {get=>this.headers;[MethodImpl(MethodImplOptions.NoInlining)]set{this.headers      =value;}}   //  Http: pass UserAgent to Cloud
		#endregion

	}
}
