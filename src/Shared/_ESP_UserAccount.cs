/*
 * Holds the user account the service returns. The deserializer writes each snake_case JSON value
 * through a setter-only property into a private field. A few PascalCase getters then expose the
 * values the program reads. Nested preferences arrive as ESP_AccountPreferences, whose locale is
 * likewise write-only.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace EldaTro.Shared
{
	//------------------------------------------------------------------
	public class ESP_UserAccount : IAPI_Response
	{
		//------------------------------------------------------------------
		private string _id;
		private string _email;
		private string _first_name;
		private string _last_name;
		private string _domain;
		private string _integration_id;
		private string _istock_user_id;
		private string _istock_username;
		private string _signatory_id;
		private string _username;
		/// <summary>
		/// Nullable, so an absent or explicit null vendor_id leaves null rather than 0.
		/// </summary>
		private long? _vendor_id;
		private List<string> _roles;
		private string _locale;
		private string _name;
		/// <summary>
		/// Flags that are absent from the response keep their default of false.
		/// </summary>
		private bool _needs_enrollment;
		private bool _terminated;
		private string _tier;
		private ESP_AccountPreferences _preferences;

		/// <summary>
		/// Properties are write-only so System.Text.Json can fill them from the snake_case response
		/// names; the values the program reads have getters below.
		/// </summary>
		public string id { set { _id = value; } }
		public string email { set { _email = value; } }
		public string first_name { set { _first_name = value; } }
		public string last_name { set { _last_name = value; } }
		public string domain { set { _domain = value; } }
		public string integration_id { set { _integration_id = value; } }
		public string istock_user_id { set { _istock_user_id = value;} }
		public string istock_username { set { _istock_username = value; } }
		public string signatory_id { set { _signatory_id = value; } }
		public string username { set { _username = value; } }
		public long? vendor_id { set { _vendor_id = value; } }
		/// <summary>
		/// Within this class, roles is the only snake_case property with a getter, so it is also
		/// written out if the account is serialized. Roles returns the same list instance.
		/// </summary>
		public List<string> roles { get { return _roles; } set { _roles = value; } }
		public string locale { set { _locale = value; } }
		public string name { set { _name = value; } }
		public bool needs_enrollment { set { _needs_enrollment = value; } }
		public bool terminated { set { _terminated = value; } }
		public string tier { set { _tier = value; } }

		public ESP_AccountPreferences preferences { set { _preferences = value; } }

		/// <summary>The values the program reads.</summary>
		public string Id => _id;
		/// <summary>
		/// Only these values have readers; email, names, domain, vendor_id, locale, tier and the
		/// flags are stored without one.
		/// </summary>
		public string Username => _username;
		public string IstockUsername => _istock_username;
		public string IstockUserId => _istock_user_id;
		public List<string> Roles => _roles;
		public string ErrorStr { get; }
	}
	//---------------------------
	public class ESP_AccountPreferences
	{
		private string _locale;

		/// <summary>
		/// Kept separately from the account's own locale field; it is set only through
		/// deserialization.
		/// </summary>
		public string locale { set { _locale = value; } }
	}
}
