using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace EldaTro.Shared
{
	//-------------------------------------------------------------------------------
	public class ESP_AuthToken : ESP_Response
	{
		protected const int tolerance = 60;
		//-------------------------------------------------------------------------------
		private string _access_token;
		private string _token_type;
		private int _expires_in;
		private string _refresh_token;

		private DateTime timestamp;

		public string access_token { set { _access_token = value; } }
		public string token_type { set { _token_type = value; } }
		public int expires_in { set { _expires_in = value; } }
		public string refresh_token { set { _refresh_token = value; } }

		/// <summary>The token that gets a new one when this one expired.</summary>
		public string RefreshToken => _refresh_token;

		/// <summary>
		/// A token counts its lifetime from when it was received.
		/// </summary>
		public ESP_AuthToken() : this(DateTime.UtcNow) { }

		/// <summary>A token received at the given time (UTC).</summary>
		public ESP_AuthToken(DateTime receivedAt) { timestamp = receivedAt; }

		protected DateTime ExpiryDate
		{
			get
			{
				// The token counts as expired tolerance seconds early; with expires_in 3600 it
				// stops being returned after 3540 seconds.
				return timestamp.AddSeconds(_expires_in - tolerance);
			}
		}
		public string Token
		{
			get
			{
				string token = null;

				// ExpiryDate is built from timestamp, the time the token was received.
				if ( !String.IsNullOrEmpty(_access_token) && ExpiryDate > DateTime.UtcNow)
					token = _access_token;
				return token;
			}
		}
	}
}
