/*
 * Shapes of responses: contribution-to-release associations, recent activity with overall totals
 * and per-asset counts, the authorized user's identity and roles, and submission keywords grouped
 * under string keys. Most members are public fields. The association list is itself the response,
 * like the keyword suggestion list.
 */
using System;
using System.Collections.Generic;

namespace EldaTro.Shared
{
	/// <summary>
	/// Each entry pairs one contribution_id with one release_id, both kept as strings.
	/// </summary>
	public class ESPUI_ReleaseAssociations : List<ESPUI_association>, IESPUI_Response, IAPI_Response
	{
		private string status;
		private List<string> _errors = new List<string>();

		public string Status
		{
			set
			{
			}
		}

		public List<string> errors
		{
			set
			{
			}
		}

		public virtual string ErrorStr
		{
			get
			{
				return null;
			}
		}
	}

	public class ESPUI_association
	{
		public string contribution_id;
		public string release_id;
	}

	public class ESPUI_RecentActivity : ESPUI_Response
	{
		/// <summary>
		/// Totals across the account's activity, with each asset's own counts in assets.
		/// </summary>
		public int total_interactions;
		public int total_views;
		public int total_results;
		public List<ESPUI_asset> assets;
	}

	public class ESPUI_asset
	{
		public string master_id;
		public string istock_file_id;
		public int view_count;
		public int interaction_count;
		public string asset_family;
		public string asset_type;
		public string collection;
		public string title;
		public DateTime? uploaded_at;
		public string visual_preview;
		public string comp;

		public long IStockID
		{
			get
			{
				return 0L;
			}
		}

		public DateTime? UploadedAt
		{
			get
			{
				return null;
			}
		}

		public AssetIstockCollection Collection
		{
			get
			{
				return AssetIstockCollection.None;
			}
		}

		public bool IsSignaturePlus
		{
			get
			{
				return false;
			}
		}

		public AssetType AssetType
		{
			get
			{
				return default(AssetType);
			}
		}
	}

	public class ESPUI_Releases : ESPUI_Response
	{

	}

	public class ESPUI_AuthorizedUser : ESPUI_Response
	{
		public string domain;
		public string tier;
		public string id;
		public string integration_id;
		public string vendor_id;
		public string signatory_id;
		public string username;
		public string istock_username;
		public string istock_user_id;
		public string email;
		public string first_name;
		public string last_name;
		public List<string> roles;
	}

	public class ESPUI_SubmissionKeywords : ESPUI_Response
	{
		/// <summary>
		/// Each key maps to its own list of submission terms.
		/// </summary>
		public Dictionary<string, List<ESP_SubmissionTerm>> keywords;
	}
}
