using System;
using System.Collections.Generic;

namespace EldaTro.Shared
{
	/// <summary>
	/// Saved boards page. board_count is reported separately, so it can differ from the number of
	/// boards actually received.
	/// </summary>
	public class GTY_Boards : IAPI_Response
	{
		private List<GTY_Board> _boards;
		private int _boardCount;
		public List<GTY_Board> boards
		{
			set
			{
			}
		}
		
		public int board_count
		{
			set
			{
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

	/// <summary>
	/// One saved board. The lower-case properties take values by the service's member names, and
	/// Type is the derived category the program uses.
	/// </summary>
	public class GTY_Board
	{
		private string _id;
		private string _name;
		private int _assetCount;
		private string _description;
		private GTY_BoardAsset _heroAsset;
		private List<GTY_BoardAsset> _assets;
		/// <summary>
		/// Permission flags keyed by name, as sent.
		/// </summary>
		private Dictionary<string, bool> _permissions;
		private string _boardRelationship;
		/// <summary>
		/// Both dates are nullable because either may be absent from the response.
		/// </summary>
		private DateTime? _dateCreated;
		private DateTime? _dateLastUpdated;

		public string id
		{
			set
			{
			}
		}
		
		public string name
		{
			set
			{
			}
		}
		
		public int asset_count
		{
			set
			{
			}
		}
		
		public string description
		{
			set
			{
			}
		}
		
		public GTY_BoardAsset hero_asset
		{
			set
			{
			}
		}
		
		public List<GTY_BoardAsset> assets
		{
			set
			{
			}
		}
		
		public Dictionary<string, bool> permissions
		{
			set
			{
			}
		}
		
		public string board_relationship
		{
			set
			{
			}
		}
		
		public DateTime? date_created
		{
			set
			{
			}
		}
		
		public DateTime? date_last_updated
		{
			set
			{
			}
		}

		public BoardType Type
		{
			get
			{
				return default(BoardType);
			}
		}
	}

	/// <summary>
	/// An asset on a board, with its display sizes. CompUrl is the derived link the program reads.
	/// </summary>
	public class GTY_BoardAsset
	{
		private string _id;
		private string _assetType;
		private DateTime? _dateAdded;
		private List<GTY_DisplaySize> _displaySizes;

		public string id
		{
			set
			{
			}
		}
		
		public string asset_type
		{
			set
			{
			}
		}
		
		public DateTime? date_added
		{
			set
			{
			}
		}
		
		public List<GTY_DisplaySize> display_sizes
		{
			set
			{
			}
		}

		public string CompUrl
		{
			get
			{
				return null;
			}
		}
	}

	/// <summary>
	/// One named rendition of a board asset and its address.
	/// </summary>
	public class GTY_DisplaySize
	{
		private string _name;
		private string _uri;
		
		public string name
		{
			set
			{
			}
		}
		
		public string uri
		{
			set
			{
			}
		}
	}
}
