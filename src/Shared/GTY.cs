/*
 * Models boards and their assets: a board list with its count, each board's metadata, hero asset,
 * assets, permissions and relationship to the account, and each asset's named display sizes. Every
 * property reads and writes its backing field. The two exceptions derive a value. A board's Type
 * comes from its relationship text, and an asset's CompUrl picks a rendition address from its
 * display sizes.
 */
using System;
using System.Collections.Generic;

namespace EldaTro.Shared
{
	/// <summary>
	/// board_count is set on its own and is not computed from boards, so the two can differ.
	/// </summary>
	public class GTY_Boards : IAPI_Response
	{
		private List<GTY_Board> _boards;
		private int _boardCount;
		public List<GTY_Board> boards
		{
			get => _boards;
			set
			{
				_boards = value;
			}
		}
		
		public int board_count
		{
			get => _boardCount;
			set
			{
				_boardCount = value;
			}
		}

		public string ErrorStr
		{
			get
			{
				return null;
			}
		}
	}

	public class GTY_Board
	{
		private string _id;
		private string _name;
		private int _assetCount;
		private string _description;
		private GTY_BoardAsset _heroAsset;
		private List<GTY_BoardAsset> _assets;
		private Dictionary<string, bool> _permissions;
		private string _boardRelationship;
		private DateTime? _dateCreated;
		private DateTime? _dateLastUpdated;

		public string id
		{
			get => _id;
			set
			{
				_id = value;
			}
		}
		
		public string name
		{
			get => _name;
			set
			{
				_name = value;
			}
		}
		
		public int asset_count
		{
			get => _assetCount;
			set
			{
				_assetCount = value;
			}
		}
		
		public string description
		{
			get => _description;
			set
			{
				_description = value;
			}
		}
		
		public GTY_BoardAsset hero_asset
		{
			get => _heroAsset;
			set
			{
				_heroAsset = value;
			}
		}
		
		public List<GTY_BoardAsset> assets
		{
			get => _assets;
			set
			{
				_assets = value;
			}
		}
		
		public Dictionary<string, bool> permissions
		{
			get => _permissions;
			set
			{
				_permissions = value;
			}
		}
		
		public string board_relationship
		{
			get => _boardRelationship;
			set
			{
				_boardRelationship = value;
			}
		}
		
		public DateTime? date_created
		{
			get => _dateCreated;
			set
			{
				_dateCreated = value;
			}
		}
		
		public DateTime? date_last_updated
		{
			get => _dateLastUpdated;
			set
			{
				_dateLastUpdated = value;
			}
		}

		/// <summary>
		/// A null, empty or "owner" relationship gives Owned. Any other text, such as
		/// "collaborator", gives Invited.
		/// </summary>
		public BoardType Type
		{
			get
			{
				// The account's own boards are "owner"; boards shared with it carry another relationship.
				if (string.IsNullOrEmpty(_boardRelationship) || _boardRelationship == "owner")
					return BoardType.Owned;
				return BoardType.Invited;
			}
		}
	}

	public class GTY_BoardAsset
	{
		private string _id;
		private string _assetType;
		private DateTime? _dateAdded;
		private List<GTY_DisplaySize> _displaySizes;

		public string id
		{
			get => _id;
			set
			{
				_id = value;
			}
		}
		
		public string asset_type
		{
			get => _assetType;
			set
			{
				_assetType = value;
			}
		}
		
		public DateTime? date_added
		{
			get => _dateAdded;
			set
			{
				_dateAdded = value;
			}
		}
		
		public List<GTY_DisplaySize> display_sizes
		{
			get => _displaySizes;
			set
			{
				_displaySizes = value;
			}
		}

		/// <summary>
		/// With sizes named "thumb" then "comp", the comp's uri is returned. With only "thumb", its
		/// uri is returned. With no sizes, or a null list, the result is null. A comp entry whose
		/// uri is null gives null and does not fall back to the first size.
		/// </summary>
		public string CompUrl
		{
			get
			{
				// The comp rendition's address, else the first display size's.
				var sizes = _displaySizes ?? new List<GTY_DisplaySize>();
				return (sizes.Find(size => size.name == "comp") ?? sizes.Find(size => true))?.uri;
			}
		}
	}

	/// <summary>
	/// A named rendition and its address. CompUrl compares name exactly, so only lowercase "comp"
	/// is treated as the comp.
	/// </summary>
	public class GTY_DisplaySize
	{
		private string _name;
		private string _uri;
		
		public string name
		{
			get => _name;
			set
			{
				_name = value;
			}
		}
		
		public string uri
		{
			get => _uri;
			set
			{
				_uri = value;
			}
		}
	}
}
