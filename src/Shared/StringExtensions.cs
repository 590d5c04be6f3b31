using System;
using System.Security.Cryptography;
using System.Text;

namespace EldaTro.Shared
{
	/// <summary>
	/// Conversions of portal text (ids, status names) into the core's own types.
	/// </summary>
	public static class StringExtensions
	{
		/// <summary>
		/// The Guid that stands for a portal id. Guid text is parsed as it is; any other id, such as
		/// the portal's numeric "42", always maps to the same Guid, so a reread keeps the same ID.
		/// Null, empty or blank text gives Guid.Empty.
		/// </summary>
		public static Guid ParseGuid(this string text)
		{
			if (string.IsNullOrWhiteSpace(text))
				return Guid.Empty;
			text = text.Trim();
			if (Guid.TryParse(text, out var guid))
				return guid;
			// Name-based: the first 16 bytes of the id's MD5 hash.
			return new Guid(MD5.HashData(Encoding.UTF8.GetBytes(text)));
		}

		/// <summary>
		/// The enum member whose name matches the text, ignoring case; null when the text is null,
		/// empty or names no member.
		/// </summary>
		public static T? ToEnum<T>(this string text) where T : struct, Enum
		{
			if (string.IsNullOrWhiteSpace(text))
				return null;
			var name = text.Trim();
			if (Enum.TryParse<T>(name, true, out var value) && Enum.IsDefined(typeof(T), value))
				return value;
			return null;
		}
	}
}
