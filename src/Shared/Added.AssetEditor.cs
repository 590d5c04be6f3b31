using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace EldaTro.Shared
{
	/// <summary>
	/// How far an asset's files have come: the catalogue keeps its thumbnails, and its own copy of
	/// the file.
	/// </summary>
	public enum AssetState
	{
		NoThumbs,
		Thumbs,
		ThumbsWithCatalog,
	}

	/// <summary>
	/// File extensions of media kinds the editor treats apart.
	/// </summary>
	public static class MediaExt
	{
		public const string FlashVideo = ".flv";
		public const string QuickTimeFormat = ".mov";
	}

	/// <summary>
	/// What the asset editor asks of an asset.
	/// </summary>
	public static class AssetEditorExtensions
	{
		extension(AssetType)
		{
			/// <summary>
			/// The editor's names of the still types.
			/// </summary>
			public static AssetType CreativeImage => AssetType.CreativeStill;
			public static AssetType EditorialImage => AssetType.EditorialStill;
		}

		extension(AssetType type)
		{
			/// <summary>
			/// Whether assets of this type are video clips.
			/// </summary>
			public bool IsVideo() => type == AssetType.CreativeVideo || type == AssetType.EditorialVideo;
		}

		extension(Asset asset)
		{
			/// <summary>
			/// The extension of the asset's original file, with its dot.
			/// </summary>
			public string FileExt => Path.GetExtension(asset.SourceFilePath ?? "") ?? "";

			/// <summary>
			/// Whether the asset's pictures come from the catalogue's own copy of the file.
			/// </summary>
			public bool IsCatalogImage => File.Exists(Img.GetPath(ImgSize.FullRes, asset.ID, asset.ImgType));

			/// <summary>
			/// Whether the catalogue holds the asset's thumbnails, and its copy of the file.
			/// </summary>
			public AssetState State => !File.Exists(Img.GetPath(ImgSize.SmallThumb, asset.ID, ImgType.jpg)) ? AssetState.NoThumbs
				: asset.IsCatalogImage ? AssetState.ThumbsWithCatalog : AssetState.Thumbs;

			/// <summary>
			/// The file the asset's pictures are made from.
			/// </summary>
			public string GetSourceFilePath() => asset.SourceFilePath;
		}

		extension(AssetDigest digest)
		{
			/// <summary>
			/// The selected assets the editor edits.
			/// </summary>
			public List<Asset> SelectedAssetsExaminable => digest.EditableAssets ?? new List<Asset>();

			/// <summary>
			/// The asset the editor's picture shows: the first editable one, else the first shown.
			/// </summary>
			public Asset ActiveAsset => digest.EditableAsset ?? digest.IgnoredAsset;

			/// <summary>
			/// The editable assets, counted by type.
			/// </summary>
			public List<Asset> CreativeReadAssets => digest.EditableAssets ?? new List<Asset>();

			/// <summary>
			/// Selected assets the editor does not edit.
			/// </summary>
			public List<Asset> NotShownAssets => digest.IgnoredAssets ?? new List<Asset>();
		}

		extension(ThumbVM thumb)
		{
			/// <summary>
			/// Shows the file's picture; a video clip gets its frame slider.
			/// </summary>
			public string SourcePath
			{
				set
				{
					thumb.IsVideo = Img.IsVideoFile(value);
					thumb.FilePath = value;
				}
			}

			/// <summary>
			/// The clip position the picture shows.
			/// </summary>
			public TimeSpan? CurrentThumb => thumb.Timecode;
		}
	}

	/// <summary>
	/// A poster frame chosen in the editor, to be kept for the asset.
	/// </summary>
	public class SaveThumbJob
	{
		public Asset Asset;
		public TimeSpan? Thumb;
	}

	/// <summary>
	/// Keeps the editor's changes to assets: each one goes through the undo history.
	/// </summary>
	public partial class AssetLogic
	{
		/// <summary>
		/// Sets the asset's poster frame to the chosen position, as one undo step.
		/// </summary>
		public void AddSaveJob(SaveThumbJob job)
		{
			if (job?.Asset == null || job.Asset.PosterFrame == job.Thumb)
				return;
			UndoHandler.Default.PushAndDo(new UndoAssetPosterTimecode(new[] { job.Asset }, job.Thumb) { UpdateStatus = true });
		}
	}

	public static partial class AppSettings
	{
		/// <summary>
		/// True once the catalogue and its settings are loaded.
		/// </summary>
		public static bool IsLoaded => App.CUR?.Options != null;

		/// <summary>
		/// Where the editor's changes to assets go.
		/// </summary>
		public static AssetLogic AssetLogic { get; } = new AssetLogic();
	}

	public static partial class Studio
	{
		/// <summary>
		/// Runs the action on the main thread.
		/// </summary>
		public static void SwitchToMainThread(Action action) => UIThread.Invoke(action);
	}

	/// <summary>
	/// File kinds by name.
	/// </summary>
	public static class FileHelper
	{
		/// <summary>
		/// Whether the extension (with its dot) is of an image file the program reads.
		/// </summary>
		public static bool DotExtensionIsImage(string path) => Img.IsMediaFile(path) && !Img.IsVideoFile(path);
	}

	/// <summary>
	/// Pictures made from media files.
	/// </summary>
	public static class GraphicsHelper
	{
		/// <summary>
		/// The JPEG bytes of the video's frame at frameTime seconds (ffmpeg); null when there is none.
		/// </summary>
		public static Task<object> BitmapFileFromViewFormFileTimecode(string path, float frameTime) => Task.Run<object>(() =>
		{
			string jpeg = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".jpg");
			try
			{
				new NReco.VideoConverter.FFMpegConverter().GetVideoThumbnail(path, jpeg, frameTime);
				return File.ReadAllBytes(jpeg);
			}
			catch (Exception)
			{
				return null;
			}
			finally
			{
				Img.DeleteIfExists(jpeg);
			}
		});
	}
}

namespace EldaTro.Shared
{
	/// <summary>
	/// One shown item of a list view model: the file its picture comes from.
	/// </summary>
	public class ListItemVM
	{
		public string Source { get; set; }
	}

	/// <summary>
	/// How a release stands with an asset in the editor's release list.
	/// </summary>
	public enum ReleaseStatus
	{
		Selected,
	}

	/// <summary>
	/// The assets the editor shows now (its last digest).
	/// </summary>
	public static class AssetSelection
	{
		/// <summary>
		/// The digest the editor last showed; null before it showed one.
		/// </summary>
		public static AssetDigest Digest { get; set; }

		/// <summary>
		/// The edited assets.
		/// </summary>
		public static List<Asset> Assets => Digest?.EditableAssets ?? new List<Asset>();

		/// <summary>
		/// Counts the edited assets by type again.
		/// </summary>
		public static void UpdateCounts()
		{
			if (Digest != null)
				Digest.EditableAssetCounts = Assets.GroupBy(a => a.AssetType).ToDictionary(g => g.Key, g => g.Count());
		}
	}

	/// <summary>
	/// The editor's release list on releases and assets.
	/// </summary>
	public static class AssetReleaseExtensions
	{
		extension(Asset asset)
		{
			/// <summary>
			/// Refers the asset to the release (a status), or drops the reference (null).
			/// </summary>
			public void SetRelease(Guid releaseID, ReleaseStatus? status)
			{
				var ids = asset.ReleaseIDs.Where(id => id != releaseID);
				asset.ReleaseIDs = (status == null ? ids : ids.Append(releaseID)).ToArray();
			}
		}
	}
}

namespace EldaTro.Shared
{
	/// <summary>
	/// How the asset preview names an asset's batch.
	/// </summary>
	public enum ShowBatchesAs
	{
		BriefCode,
		Description,
		ProjectCode,
	}

	/// <summary>
	/// An asset's standing with the agency, as the preview marks it.
	/// </summary>
	public enum AccountStatus
	{
		None,
		Popular,
	}

	/// <summary>
	/// Marks of an asset the preview shows.
	/// </summary>
	[Flags]
	public enum AssetFeature
	{
		None = 0,
		IsPopular = 1,
	}

	/// <summary>
	/// One picture file of an asset: its extension.
	/// </summary>
	public class ThumbnailFile
	{
		public string Extension = "";
	}

	public partial class AssetPreview
	{
		/// <summary>
		/// The fields the preview lists.
		/// </summary>
		static class FieldDefs
		{
			public const FieldDef ShootCountry = FieldDef.country_of_shoot;
			public const FieldDef PosterTimecode = FieldDef.poster_timecode;
		}

		/// <summary>
		/// What the preview page reads of the program: link prefixes, the hidden fields, the batches.
		/// </summary>
		static class State
		{
			public static class Props
			{
				public const string DetailURLPrefix = "#";
				public const string ThemeRootURL = "";
			}

			public static class ViewOptions
			{
				public static readonly HashSet<string> HiddenFieldNames = new HashSet<string>();
			}

			public static class Batches
			{
				public static IEnumerable<Batch> Records => App.CUR?.Batches ?? Enumerable.Empty<Batch>();
			}
		}

		/// <summary>
		/// The shooting place's parts below the country.
		/// </summary>
		static class AssetModel
		{
			public static IEnumerable<string> GetShootingPosNames(Asset asset) => new[] { asset.ProvinceState, asset.City };
		}

		/// <summary>
		/// The asset's picture files.
		/// </summary>
		static class Instance
		{
			public static class Files
			{
				public static AssetFiles Get(Guid id) => new AssetFiles(id);
			}
		}

		/// <summary>
		/// The picture files of one asset; the smallest thumbnail first.
		/// </summary>
		public class AssetFiles
		{
			public AssetFiles(Guid id) { }
			public AssetThumbnails Thumbnails { get; } = new AssetThumbnails();
		}

		public class AssetThumbnails
		{
			public ThumbnailFile Smallest { get; } = new ThumbnailFile { Extension = ".jpg" };
		}

		/// <summary>
		/// The style class and the icon of an agency status.
		/// </summary>
		public static string ColorPairForAccountStatus(AccountStatus status) => status == AccountStatus.Popular ? "text-warning" : "text-black-50";
		public static string IconDescriptionForAccountStatus(AccountStatus status) => status == AccountStatus.Popular ? "ic-medal" : "ic-circle";
	}

	/// <summary>
	/// What the asset preview asks of assets and text.
	/// </summary>
	public static class AssetPreviewExtensions
	{
		extension(Asset asset)
		{
			/// <summary>
			/// Assets name their batch by its brief code.
			/// </summary>
			public ShowBatchesAs ShowBatchesAs => ShowBatchesAs.BriefCode;
			public string BriefCode => App.CUR?.Batches?.FirstOrDefault(b => b.ID == asset.BatchID)?.BriefCode;
			public string ProjectCode => App.CUR?.Batches?.FirstOrDefault(b => b.ID == asset.BatchID)?.EventID;
			/// <summary>
			/// When the asset was added to the catalogue.
			/// </summary>
			public DateTime? UploadDate => asset.AddedAt;
			public AccountStatus AccountStatus => AccountStatus.None;
			public ThumbnailFile Thumbnail => new ThumbnailFile { Extension = ".jpg" };
			public AssetFeature Features => AssetFeature.None;
			public bool Favorite => false;
		}

		extension(FieldDef def)
		{
			public string Name => def.ToString();
		}

		extension(Country country)
		{
			/// <summary>
			/// The resource number of the country's name.
			/// </summary>
			public int RscID => country.Index;
		}

		extension(AssetType type)
		{
			/// <summary>
			/// The type's name for one asset.
			/// </summary>
			public string Singularization() => Rsc.GetString("AssetType_" + type, "");
		}

		extension(string text)
		{
			/// <summary>
			/// The first line of the text, as a list shows it.
			/// </summary>
			public string TruncatedForList() => (text ?? "").Split('\n')[0];

			/// <summary>
			/// The kind of file of an extension, without its dot.
			/// </summary>
			public string FileType() => (text ?? "").TrimStart('.').ToLowerInvariant();
		}

	}

	public static partial class StringUtils
	{
		/// <summary>
		/// The non-empty parts joined by commas, each once.
		/// </summary>
		public static string ToNonredundantCommaList(string first, IEnumerable<string> rest) =>
			string.Join(", ", new[] { first }.Concat(rest ?? Enumerable.Empty<string>()).Where(s => !string.IsNullOrEmpty(s)).Distinct());
	}
}

namespace EldaTro.Shared
{
	public partial class UIField
	{
		/// <summary>
		/// The asset field and the status of each control a pane defined.
		/// </summary>
		static readonly System.Runtime.CompilerServices.ConditionalWeakTable<object, Tuple<FieldDef, IFieldStatusVM>> Defs = new();

		/// <summary>
		/// The control the field shows: a text box, combo box, choice, date or check box.
		/// </summary>
		public object Control;

		/// <summary>
		/// The field's name, as the pane gives it.
		/// </summary>
		public string Name;

		/// <summary>
		/// The editable assets the field shows.
		/// </summary>
		List<Asset> Assets = new List<Asset>();

		bool Showing;

		/// <summary>
		/// Whether the service's rules make the field read-only for the edited assets.
		/// </summary>
		bool ReadOnly;

		/// <summary>
		/// The field that saves each control's changes: the last one made of it (a pane that
		/// localizes again makes new fields of its controls).
		/// </summary>
		static readonly System.Runtime.CompilerServices.ConditionalWeakTable<object, UIField> Current = new();

		/// <summary>
		/// Makes the control stand for the asset field, with the status that shows its errors.
		/// </summary>
		public static void Define(object control, FieldDef def, IFieldStatusVM status)
		{
			if (control != null)
				Defs.AddOrUpdate(control, Tuple.Create(def, status));
		}

		/// <summary>
		/// A field of the control, named; its asset field is the one the pane defined for it.
		/// </summary>
		public UIField(object control, string name)
		{
			Control = control;
			Field = control as IControlVM;
			Name = name;
			Resolve();
		}

		void Resolve()
		{
			if (FieldDef == FieldDef.undefined && Control != null && Defs.TryGetValue(Control, out var def))
			{
				FieldDef = def.Item1;
				Status = def.Item2;
			}
		}

		/// <summary>
		/// Enables or disables the control.
		/// </summary>
		public bool Enabled
		{
			set
			{
				if (Field != null)
					Field.Enabled = value && !ReadOnly;
				else if (Control is IChoiceVM choice)
					choice.Enabled = value && !ReadOnly;
			}
		}

		/// <summary>
		/// Shows the value the editable assets share, or none where they differ; fields the
		/// assets do not keep show none.
		/// </summary>
		public void ModelToView(AssetDigest digest)
		{
			Resolve();
			Assets = digest?.EditableAssets ?? new List<Asset>();
			var values = new DigestMulti<object>();
			// Assets that hold no value count apart: a value is shared only where none lacks it.
			int unset = 0;
			if (Asset.Fields.TryGetValue(FieldDef, out PropertyField<Asset> property))
				foreach (Asset asset in Assets)
					if (property.Get(asset) is object value)
						values.Add(value);
					else
						unset++;
			Digest = values;
			// A field the service hides for any of the assets is hidden; one it makes read-only
			// cannot be changed.
			var rules = Assets.Select(a => a.Restriction(FieldDef)).Where(r => r != null).ToList();
			ReadOnly = rules.Any(r => r.ReadOnly);
			bool hidden = rules.Any(r => r.Hidden);
			if (Field != null)
				Field.Visible = !hidden;
			else if (Control is IChoiceVM choice)
				choice.Visible = !hidden;
			if (Status != null)
				Status.Visible = !hidden;
			object shared = values.Single && unset == 0 ? values.Value : null;
			Showing = true;
			try
			{
				switch (Control)
				{
					case ITextBoxVM text: text.SilentText = shared as string ?? ""; break;
					case IComboBoxVM combo: combo.SilentText = shared as string ?? ""; break;
					case IDateComboVM date: date.SilentValue = shared as DateTime?; break;
					case IChoiceVM choice: choice.SelectedValue = shared is int code ? FieldRules.Controlled(FieldDef).ElementAtOrDefault(code - 1) : shared; break;
					case ICheckBoxVM check: check.SilentCheckedState = shared as bool?; break;
				}
			}
			finally
			{
				Showing = false;
			}
		}

		/// <summary>
		/// Shows the editable assets' errors of this field on its status; an empty selection
		/// shows none.
		/// </summary>
		public void Validate(bool isEditable)
		{
			if (Status == null)
				return;
			string[] errors = isEditable ? Assets.SelectMany(a => a.RuleErrors(FieldDef)).Distinct().ToArray() : new string[0];
			Status.Error = string.Join("\n", errors);
			Status.RevealError = errors.Length > 0;
		}

		/// <summary>
		/// Saves each change the user makes in the control to the editable assets through logic.
		/// </summary>
		public void Subscribe(AssetLogic logic)
		{
			if (Control != null)
				Current.AddOrUpdate(Control, this);
			switch (Control)
			{
				case ITextBoxVM text: text.Changed += () => Save(logic, text.Text); break;
				case IComboBoxVM combo:
					combo.Entered += () => Save(logic, combo.Text);
					combo.SelectionChanged += () => Save(logic, combo.value);
					break;
				case IDateComboVM date: date.SelectedIndexChanged += () => { if (date.ValidDate) Save(logic, date.SelectedValue); else ShowUnreadDate(); }; break;
				case IChoiceVM choice: choice.SelectionChanged += () => Save(logic, choice.SelectedValue); break;
			}
		}

		/// <summary>
		/// Text that is no date is not saved: the assets keep theirs, and the status shows the
		/// field's check of no date.
		/// </summary>
		void ShowUnreadDate()
		{
			if (Status == null || Assets.Count == 0)
				return;
			Status.Error = string.Join("\n", Assets[0].FieldErrors(FieldDef, ""));
			Status.RevealError = true;
		}

		void Save(AssetLogic logic, object value)
		{
			if (!Showing && !ReadOnly && Current.TryGetValue(Control, out UIField current) && current == this)
				logic.Save(FieldDef, Assets, value);
		}
	}

	public partial class AssetLogic
	{
		/// <summary>
		/// Sets the field of the assets to the value, as one undo step; assets that all hold it
		/// already, and fields the assets do not keep, are left alone. An edited asset is ready for upload (UpdateStatus).
		/// </summary>
		public void Save(FieldDef def, List<Asset> assets, object value)
		{
			if (assets == null || assets.Count == 0 || !Asset.Fields.TryGetValue(def, out PropertyField<Asset> property) || property.Set == null
				|| assets.All(a => Equals(property.Get(a), value)))
				return;
			UndoEntry entry = def switch
			{
				FieldDef.caption => new UndoAssetDescription(assets, value as string ?? "") { UpdateStatus = true },
				FieldDef.country_of_shoot => value is Country country ? new UndoAssetShootCountry(assets, country) { UpdateStatus = true } : null,
				FieldDef.camera_shot_date => new UndoAssetGenericField<DateTime?>(assets, value as DateTime?, def) { UpdateStatus = true },
				FieldDef.poster_timecode => new UndoAssetPosterTimecode(assets, value as TimeSpan?) { UpdateStatus = true },
				_ when property.Get(assets[0]) is int => value is int number ? new UndoAssetGenericField<int>(assets, number, def) { UpdateStatus = true }
					: value is string text ? new UndoAssetGenericField<int>(assets, FieldRules.Code(def, text), def) { UpdateStatus = true } : null,
				_ => new UndoAssetGenericField<string>(assets, value as string ?? "", def) { UpdateStatus = true },
			};
			if (entry != null)
				UndoHandler.Default.PushAndDo(entry);
		}
	}

	/// <summary>
	/// The values the general pane's fields offer: the catalogue's countries, the texts its assets
	/// already hold for the typed fields, and the contributor service's controlled values of each
	/// field (FieldRules).
	/// </summary>
	public static class Completions
	{
		static List<object> Held(FieldDef def, Func<Asset, string> value) =>
			FieldRules.Controlled(def).Concat((App.CUR?.Assets ?? Enumerable.Empty<Asset>()).Select(value).Where(s => !string.IsNullOrEmpty(s)).Distinct().OrderBy(s => s))
				.Distinct().ToList();

		public static List<object> Countries => (App.CUR?.Refs?.Countries?.SortedCountries ?? new List<Country>()).Cast<object>().ToList();
		public static List<object> Titles => Held(FieldDef.headline, a => a.Title);
		public static List<object> EventIDs => Held(FieldDef.event_id, a => a.EventID);
		public static List<object> ProvinceStates => Held(FieldDef.province_state, a => a.ProvinceState);
		public static List<object> Cities => Held(FieldDef.city, a => a.City);
		public static List<object> Copyrights => Held(FieldDef.copyright, a => a.Copyright);
		public static List<object> CreditLines => Held(FieldDef.credit_line, a => a.CreditLine);
		public static List<object> Collections => Held(FieldDef.collection_code, a => a.CollectionCode);
		public static List<object> AlternateIDs => FieldRules.Controlled(FieldDef.alternate_id);
		public static List<object> ProviderNames => FieldRules.Controlled(FieldDef.content_provider_name);
		public static List<object> PreferredLicenses => FieldRules.Controlled(FieldDef.preferred_license_model);
		public static List<object> VisualColors => FieldRules.Controlled(FieldDef.visual_color);
		public static List<object> ShotSpeeds => FieldRules.Controlled(FieldDef.shot_speed);
		public static List<object> SiteDestinations => FieldRules.Controlled(FieldDef.site_destination);
		public static List<object> ProviderTitles => FieldRules.Controlled(FieldDef.content_provider_title);
		public static List<object> ParentSources => FieldRules.Controlled(FieldDef.parent_source);
		public static List<object> Ranks => FieldRules.Controlled(FieldDef.rank);
		public static List<object> PulledReasons => FieldRules.Controlled(FieldDef.pulled_reason);
		public static List<object> RiskCategories => FieldRules.Controlled(FieldDef.risk_category);
		public static List<object> IPTCCategories => FieldRules.Controlled(FieldDef.iptc_category);
		public static List<object> Sources => FieldRules.Controlled(FieldDef.source);
	}
}
