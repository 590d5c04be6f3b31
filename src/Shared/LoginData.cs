namespace EldaTro.Shared
{
	using System;
	using System.IO;
	using System.Runtime.CompilerServices;
	using UtilityPack;

	public class LoginData
	{
		/// <summary>
		/// WebClient won't send the Authorization header when authapikey and authhandle are empty string.
		/// Therefore the ForgetHandle flag is used to set authhandle to a non-empty string, even if we forget the handle.
		/// </summary>
		protected const int cst_Flag_ForgetHandle = 1;

		/// <summary>
		/// Also true with no API key when the forget-handle flag is set, so the Authorization
		/// header still goes out.
		/// </summary>
		public bool ArePresent
			=> !string.IsNullOrWhiteSpace(AuthApiKey) || (Flags & cst_Flag_ForgetHandle) != 0;

		/// <summary>
		/// Needs a key and a handle stamped within the last 11 hours; a null timestamp always
		/// fails.
		/// </summary>
		public bool AuthRefreshIsPossible
			=> 
			(!string.IsNullOrWhiteSpace(AuthApiKey) && AuthHandleTimestamp != null && AuthHandleTimestamp > DateTime.UtcNow - TimeSpan.FromHours(11));

		/// <summary>
		/// Unlike ArePresent, the forget-handle flag alone does not count as a valid login.
		/// </summary>
		public bool LoginIsOk
			=> !string.IsNullOrWhiteSpace(AuthApiKey) && AuthHandleTimestamp != null;

		public bool ForgetHandle
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Only bit 1 changes; any other flag bits are kept.
				if (value)
					Flags |= cst_Flag_ForgetHandle;
				else
					Flags &= ~cst_Flag_ForgetHandle;
			}
		}

		public int Flags;


		public string Username;                             // We don't need it in srv mode
		public string AuthHandle;
		public string AuthApiKey;
		public DateTime? AuthHandleTimestamp;
		public DateTime? LastSuccessfulLogin;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetAndReportChange(string authApiKey, string authHandle)
		{
			// Both values are assigned before listeners are told, as a fresh login stamp.
			AuthApiKey = authApiKey;
			AuthHandle = authHandle;
			AuthHandleTimestamp = DateTime.UtcNow;
			LastSuccessfulLogin = AuthHandleTimestamp;

			App.CUR?.Admin?.TriggerCredentialsChanged();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Invalidate()
		{
			// Drops the key, handle and stamp, so LoginIsOk and AuthRefreshIsPossible turn false;
			// Username and LastSuccessfulLogin are kept.
			AuthApiKey = null;
			AuthHandle = null;
			AuthHandleTimestamp = null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Persist(BinaryWriter writer)
		{
			// Strings and timestamps go as a presence bool and the value. With the forget-handle
			// flag set, the handle is not written.
			writer.Write(Flags);
			WriteString(writer, Username);
			WriteString(writer, (Flags & cst_Flag_ForgetHandle) != 0 ? null : AuthHandle);
			WriteString(writer, AuthApiKey);
			WriteDate(writer, AuthHandleTimestamp);
			WriteDate(writer, LastSuccessfulLogin);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Unpersist(BinaryReader reader, int minorVersion)
		{
			// One layout so far, so minorVersion is not consulted.
			Flags = reader.ReadInt32();
			Username = ReadString(reader);
			AuthHandle = ReadString(reader);
			AuthApiKey = ReadString(reader);
			AuthHandleTimestamp = ReadDate(reader);
			LastSuccessfulLogin = ReadDate(reader);
		}

		private static void WriteString(BinaryWriter writer, string value)
		{
			writer.Write(value != null);
			if (value != null)
				writer.Write(value);
		}

		private static string ReadString(BinaryReader reader) => reader.ReadBoolean() ? reader.ReadString() : null;

		private static void WriteDate(BinaryWriter writer, DateTime? value)
		{
			writer.Write(value != null);
			if (value != null)
				writer.Write(value.Value.ToBinary());
		}

		private static DateTime? ReadDate(BinaryReader reader) => reader.ReadBoolean() ? DateTime.FromBinary(reader.ReadInt64()) : null;
	}
}
