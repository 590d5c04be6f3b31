/*
 * Holds an upload_url, a string-to-string header dictionary and a list of error strings. It
 * implements IAPI_Response by folding the error list into the single string ErrorStr.
 */
using System.Collections.Generic;
using System.Linq;

using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace EldaTro.Shared
{
	public class ESP_ContributionAuth : IAPI_Response
		{
		#region Properties
		/// <summary>
		/// upload_url, headers and errors are all nullable and stay null until they are set.
		/// </summary>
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
		private List<string>? _errors;
		public List<string>? errors
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _errors; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _errors = value; }
			}
		/// <summary>
		/// ErrorStr joins errors with a comma and a space, so ["bad size", "no title"] gives "bad
		/// size, no title". A null list gives null, but an empty list gives an empty string, not
		/// null.
		/// </summary>
		public string? ErrorStr
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
				{
				if(errors == null)
					{
					return null;
					}
				string res = string.Join(", ",errors);
				return res;
				}
			}
		#endregion

		#region Constructors
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ESP_ContributionAuth()
			{
			}
		#endregion
		}
	}
