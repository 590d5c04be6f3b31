using System;
using System.Linq;

namespace EldaTro.Shared
{
	/// <summary>
	/// The editable metadata of an asset, as the editor, the grid commands, the paste form and the
	/// undo entries read and write it.
	/// </summary>
	public partial class Asset
	{
		/// <summary>The asset's title.</summary>
		public string Title { get => _this.Title; set => _this.Title = value; }
		/// <summary>The asset's description (caption).</summary>
		public string Description { get => _this.Description; set => _this.Description = value; }
		/// <summary>The editorial event the asset belongs to.</summary>
		public string EventID { get => _this.EventID; set => _this.EventID = value; }
		/// <summary>The contributor service's ID of the asset; empty until it is uploaded.</summary>
		public string ESPID { get => _this.ESPID; set => _this.ESPID = value; }
		/// <summary>The day the asset was shot.</summary>
		public DateTime? ShootDate { get => _this.ShootDate; set => _this.ShootDate = value; }
		/// <summary>The country the asset was shot in.</summary>
		public Country ShootCountry { get => _this.ShootCountry; set => _this.ShootCountry = value; }
		/// <summary>The shooting positions within the shoot country; they belong to that country.</summary>
		public string ShootingPos { get; set; }
		/// <summary>The city the asset was shot in.</summary>
		public string City { get => _this.City; set => _this.City = value; }
		/// <summary>The province or state the asset was shot in.</summary>
		public string ProvinceState { get => _this.ProvinceState; set => _this.ProvinceState = value; }
		/// <summary>The copyright line.</summary>
		public string Copyright { get => _this.Copyright; set => _this.Copyright = value; }
		/// <summary>The credit line.</summary>
		public string CreditLine { get => _this.CreditLine; set => _this.CreditLine = value; }
		/// <summary>The IPTC category code.</summary>
		public int IptcCategory { get => _this.IptcCategory; set => _this.IptcCategory = value; }
		/// <summary>The collection code.</summary>
		public string CollectionCode { get => _this.CollectionCode; set => _this.CollectionCode = value; }
		/// <summary>The visual colour code.</summary>
		public int VisualColor { get => _this.VisualColor; set => _this.VisualColor = value; }
		/// <summary>The video's shot speed code.</summary>
		public int ShotSpeed { get => _this.ShotSpeed; set => _this.ShotSpeed = value; }
		/// <summary>When the metadata was last changed; null when never.</summary>
		public DateTime? UpdatedAt { get => _this.UpdatedAt; set => _this.UpdatedAt = value; }
		/// <summary>The asset's type.</summary>
		public AssetType Type { get => _this.Type; set => _this.Type = value; }
		/// <summary>Whether the asset is deleted from the catalogue.</summary>
		public bool IsDeleted { get => _this.IsDeleted; set => _this.IsDeleted = value; }
		/// <summary>Whether the asset has changes not yet sent to the contributor service.</summary>
		public bool StockDirty { get => _this.StockDirty; set => _this.StockDirty = value; }
		/// <summary>The asset's upload status.</summary>
		public AssetStatus Status => (AssetStatus)_this._Status;

		/// <summary>
		/// The video's poster frame, kept as its timecode text; null when none is chosen.
		/// </summary>
		public TimeSpan? PosterFrame
		{
			get => TimeSpan.TryParse(_this.PosterTimecode, System.Globalization.CultureInfo.InvariantCulture, out TimeSpan t) ? t : null;
			set => _this.PosterTimecode = value?.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>The asset's keywords; set replaces them.</summary>
		public string[] KeywordList
		{
			get => _this.Keywords?.ToArray ?? Array.Empty<string>();
			set
			{
				_this.Keywords = new Keywords();
				foreach (string keyword in value ?? Array.Empty<string>())
					_this.Keywords.Add(keyword);
			}
		}

		/// <summary>The IDs of the asset's terms; set replaces them.</summary>
		public int[] TermIDs
		{
			get => _this.TermRefs?.ToArray ?? Array.Empty<int>();
			set
			{
				_this.TermRefs = new TermRefs();
				foreach (int id in value ?? Array.Empty<int>())
					_this.TermRefs.Add(id);
			}
		}

		/// <summary>
		/// The IDs of the releases the asset refers to; set replaces them with the catalogue's
		/// releases of those IDs.
		/// </summary>
		public Guid[] ReleaseIDs
		{
			get => ReleaseRefs?.IDs.ToArray() ?? Array.Empty<Guid>();
			set
			{
				var refs = new ReleaseRefs();
				foreach (Guid id in value ?? Array.Empty<Guid>())
					if (App.CUR.Releases.Contains(id))
						refs.Add(new ReleaseRef(App.CUR.Releases[id]));
				ReleaseRefs = refs;
			}
		}

		/// <summary>
		/// Sets the upload status.
		/// </summary>
		public void SetStatus(AssetStatus status)
		{
			_this._Status = (int)status;
		}
	}
}
