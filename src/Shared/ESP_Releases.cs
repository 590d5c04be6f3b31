/*
 * Is itself a list of ESP_Release and also carries a message string. ErrorStr returns that message
 * unchanged to satisfy IAPI_Response, so a null message gives no error text.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;

namespace EldaTro.Shared
{
	public class ESP_Releases : List<ESP_Release>,IAPI_Response
		{
		#region Properties
		private string? _message;
		public string? message
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _message; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _message = value; }
			}
		public string? ErrorStr
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
				{
				if(message == null)
					{
					return null;
					}
				return message;
				}
			}
		#endregion

		#region Constructors
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ESP_Releases()
			{
			}
		#endregion
		}
	}
