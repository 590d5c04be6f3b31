using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Net.Http;

namespace EldaTro.Shared
{
	/// <summary>
	/// Stored username and password, plus flags such as forget-password.
	/// </summary>
	public class Credentials
	{
		/// <summary>
		/// Bit mask inside Flags.
		/// </summary>
		protected const int cst_Flag_ForgetPassword = 1;
		private const string CRPKU = "USERNAME_KEY_PLACEHOLDER";
		private const string CRPKP = "PASSWORD_KEY_PLACEHOLDER";

		public string Username;
		public string Password;
		public int Flags;

	    public bool ArePresent
	    {
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    get;
	    }

	    public bool ForgetPassword
	    {
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    set 
		    { 
		    }
	    }

	    /// <summary>
	    /// Assigning both fields and then firing the event keeps listeners from seeing a
	    /// half-updated pair.
	    /// </summary>
	    [MethodImpl(MethodImplOptions.NoInlining)]
	    public void SetAndReportChange(string username, string password)
	    {
		    Username = username;
		    Password = password;

		    // Notifies the admin object, which must already exist on App.CUR.
		    App.CUR.Admin.TriggerCredentialsChanged();
	    }

	    public string PLen
	    {
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    get;
	    }

	    [MethodImpl(MethodImplOptions.NoInlining)]
	    public Credentials()
	    {
	    }

	    [MethodImpl(MethodImplOptions.NoInlining)]
	    public void Persist(BinaryWriter writer)
	    {
	    }

	    /// <summary>
	    /// minorVersion tells which layout the stored data was written in, so older files can still
	    /// be read.
	    /// </summary>
	    [MethodImpl(MethodImplOptions.NoInlining)]
	    public void Unpersist(BinaryReader reader, int minorVersion)
	    {
	    }
	}
}
