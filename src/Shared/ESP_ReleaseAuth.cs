/*
 * Holds a nullable upload_url and a nullable string-to-string header dictionary on top of
 * ESP_Response. Both stay null until set, and unlike the contribution reply it keeps no error list
 * of its own.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
	public class ESP_ReleaseAuth : ESP_Response
		{
		#region Properties
		private string? _upload_url;
		public string? upload_url
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _upload_url; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _upload_url = value; }
			}

		private Dictionary<string,string>? _headers;
		public Dictionary<string,string>? headers
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _headers; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _headers = value; }
			}
		#endregion

		#region Constructors
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ESP_ReleaseAuth()
			{
			}
		#endregion
		}
	}
