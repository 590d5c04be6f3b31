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
		    get => !string.IsNullOrEmpty(Username) && !string.IsNullOrEmpty(Password);
	    }

	    public bool ForgetPassword
	    {
		    get => (Flags & cst_Flag_ForgetPassword) != 0;
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    set 
		    { 
			    if (value)
				    Flags |= cst_Flag_ForgetPassword;
			    else
				    Flags &= ~cst_Flag_ForgetPassword;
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

	    /// <summary>
	    /// Length of the password, as text.
	    /// </summary>
	    public string PLen
	    {
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    get => (Password?.Length ?? 0).ToString();
	    }

	    [MethodImpl(MethodImplOptions.NoInlining)]
	    public Credentials()
	    {
	    }

	    [MethodImpl(MethodImplOptions.NoInlining)]
	    public void Persist(BinaryWriter writer)
	    {
		    // CRPKU/CRPKP are placeholders, not keys, so no cipher is applied: the values are
		    // written as a presence bool and the text. With forget-password set, no password is
		    // written.
		    writer.Write(Flags);
		    WriteString(writer, Username);
		    WriteString(writer, (Flags & cst_Flag_ForgetPassword) != 0 ? null : Password);
	    }

	    /// <summary>
	    /// minorVersion tells which layout the stored data was written in, so older files can still
	    /// be read.
	    /// </summary>
	    [MethodImpl(MethodImplOptions.NoInlining)]
	    public void Unpersist(BinaryReader reader, int minorVersion)
	    {
		    // One layout so far, so minorVersion is not consulted.
		    Flags = reader.ReadInt32();
		    Username = ReadString(reader);
		    Password = ReadString(reader);
	    }

	    private static void WriteString(BinaryWriter writer, string value)
	    {
		    writer.Write(value != null);
		    if (value != null)
			    writer.Write(value);
	    }

	    private static string ReadString(BinaryReader reader) => reader.ReadBoolean() ? reader.ReadString() : null;
	}
}
