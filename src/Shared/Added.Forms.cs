using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
	/// <summary>
	/// The single type choice of the asset list's type segments, in segment order.
	/// </summary>
	public enum AssetListType { Any = -1, CreativeImage, EditorialImage, CreativeVideo, CreaIlluOrEdiVid }

	/// <summary>
	/// The asset list's status filter; the bits are Options' AssetListStatusFlag_* values.
	/// </summary>
	[Flags]
	public enum AssetListFilter
	{
		ToEdit = Options.AssetListStatusFlag_ToEdit,
		ToUpload = Options.AssetListStatusFlag_ToUpload,
		Waiting = Options.AssetListStatusFlag_Waiting,
		Active = Options.AssetListStatusFlag_Active,
		Inactive = Options.AssetListStatusFlag_Inactive,
	}

	/// <summary>
	/// The batch list's status filter; the bits are Options' BatchListStatusFlag_* values (Open
	/// covers the statuses before closing).
	/// </summary>
	[Flags]
	public enum BatchListFilter
	{
		Open = 1 | 2 | Options.BatchListStatusFlag_Pending,
		Closed = Options.BatchListStatusFlag_Closed,
		ToRevise = Options.BatchListStatusFlag_NeedsRevision,
	}

	/// <summary>
	/// What the account may see of the catalogue.
	/// </summary>
	public static class MetaData
	{
		public static class Permission
		{
			/// <summary>
			/// The asset statuses the list may show: all of them.
			/// </summary>
			public static AssetListFilter Statuses => AssetListFilter.ToEdit | AssetListFilter.ToUpload | AssetListFilter.Waiting | AssetListFilter.Active | AssetListFilter.Inactive;
		}
	}

	/// <summary>
	/// Flag helpers of the list filters, and the small conversions the forms use.
	/// </summary>
	public static class FormsExtensions
	{
		/// <summary>
		/// Toggles flag; when no status bit is left, the filter becomes any (every status shown).
		/// </summary>
		public static AssetListFilter XOr(this AssetListFilter filter, AssetListFilter flag, int any)
		{
			int result = (int)filter ^ (int)flag;
			return (AssetListFilter)((result & (int)MetaData.Permission.Statuses) == 0 ? any : result);
		}

		public static BatchListFilter XOr(this BatchListFilter filter, BatchListFilter flag, int any)
		{
			int result = (int)filter ^ (int)flag;
			return (BatchListFilter)((result & (int)(BatchListFilter.Open | BatchListFilter.Closed | BatchListFilter.ToRevise)) == 0 ? any : result);
		}

		/// <summary>
		/// True when any bit of flag is set.
		/// </summary>
		public static bool IsFlagSet(this AssetListFilter filter, AssetListFilter flag) => (filter & flag) != 0;

		public static bool IsFlagSet(this BatchListFilter filter, BatchListFilter flag) => (filter & flag) != 0;

		/// <summary>
		/// True when every bit of flag is set.
		/// </summary>
		public static bool AreFlagsSet(this AssetListFilter filter, AssetListFilter flag) => (filter & flag) == flag;

		/// <summary>
		/// "1", "true", "yes" (any case) are true; anything else is false.
		/// </summary>
		public static bool ToBool(this string s)
		{
			s = s?.Trim().ToLowerInvariant();
			return s == "1" || s == "true" || s == "yes";
		}

		/// <summary>
		/// Fills a batch choice with the batches of the given IDs, shown by name.
		/// </summary>
		public static void Populate(this ChoiceVM<Batch> choice, IEnumerable<Guid> ids, Func<Guid, Batch> table)
		{
			foreach (Guid id in ids)
			{
				Batch batch = table(id);
				if (batch != null)
					choice.AddItem(batch.Name ?? "", batch);
			}
		}

		/// <summary>
		/// Appends a choice that is not one of the listed items.
		/// </summary>
		public static void AddExtraChoice<T>(this ChoiceVM<T> choice, string txt, T value) => choice.AddItem(txt, value);

		/// <summary>
		/// Relabels an item.
		/// </summary>
		public static void LocalizeChoice<T>(this ChoiceVM<T> choice, int idx, string txt) => choice.SetText(idx, txt);

		/// <summary>
		/// One item of the choice, to select it.
		/// </summary>
		public static TItem Choice<TItem>(this ChoiceVM<object> choice, int idx) where TItem : class, IChoiceItemVM => new ChoiceItemVM(choice, idx) as TItem;

		/// <summary>
		/// Selects the item of that value.
		/// </summary>
		public static void SetSelectedValue<T>(this ChoiceVM<T> choice, object value) => ((IChoiceVM)choice).SelectedValue = value;

		/// <summary>
		/// Runs action when the sequence has items.
		/// </summary>
		public static void DoIfHasItems<T>(this IEnumerable<T> items, Action action)
		{
			if (items != null && items.Any())
				action();
		}

		/// <summary>
		/// The text of a value, "" for null.
		/// </summary>
		public static string AssetOf(this object value) => value?.ToString() ?? "";

		extension(ChoiceVM<object> choice)
		{
			/// <summary>
			/// The selected item's value, as a one-item sequence (empty when nothing is selected).
			/// </summary>
			public IEnumerable<object> SelectedChoices => choice.SelectedIndex >= 0 && choice.SelectedIndex < choice.ItemCount ? new[] { ((IChoiceVM)choice).SelectedValue } : Array.Empty<object>();

			/// <summary>
			/// A choice is in error when nothing is selected.
			/// </summary>
			public bool HasError => choice.SelectedIndex < 0;

			public string Error => choice.HasError ? Rsc.GetString("BatchTypeRequired", null) : "";
		}

		extension(BatchType)
		{
			/// <summary>
			/// The batch form's brief/event choice values; they are not asset types.
			/// </summary>
			public static BatchType Brief => (BatchType)1;
			public static BatchType Event => (BatchType)2;

			/// <summary>
			/// The type segments' names for the asset types.
			/// </summary>
			public static BatchType CreativeImage => BatchType.CreativeStill;
			public static BatchType EditorialImage => BatchType.EditorialStill;
			public static BatchType CreaIlluOrEdiVid => BatchType.CreativeIllustration;
		}

		extension(BatchType type)
		{
			/// <summary>
			/// The type's display name.
			/// </summary>
			public string Str => Phrases.Lookup(type.ToString());

			/// <summary>
			/// Whether the account may upload this type.
			/// </summary>
			public string UploadRightsStr => LocStr.CanUpload;

			public string UploadRightsColor => LocStr.Green;
		}

		extension(BatchType? type)
		{
			public string UploadRightsStr => type?.UploadRightsStr;

			public string UploadRightsColor => type?.UploadRightsColor;
		}

		extension(Countries)
		{
			/// <summary>
			/// The catalogue's countries.
			/// </summary>
			public static List<Country> Codes => App.CUR?.Refs?.Countries?.List ?? new List<Country>();

			/// <summary>
			/// The name of the country of that ISO code; "" when several values are shown or the code
			/// is unknown.
			/// </summary>
			public static string FindCountryName(string code, bool multiple) => multiple ? "" : Countries.Codes.FirstOrDefault(c => c.Code == code)?.Name ?? "";
		}

		extension(Country country)
		{
			/// <summary>
			/// The ISO code.
			/// </summary>
			public string Code => country.IsoCode;
		}

		/// <summary>
		/// One metadata field of the asset, to write a value to it.
		/// </summary>
		public static AssetFieldValue GetField(this Asset asset, FieldDef field) => new AssetFieldValue(asset, field);

		extension(Asset.BoolField check)
		{
			/// <summary>
			/// The flag's value; a check not bound to an asset has none.
			/// </summary>
			public bool? Bool => null;
		}

		extension(ColumnID)
		{
			/// <summary>
			/// The batch grid's status column.
			/// </summary>
			public static ColumnID Status => ColumnID.Batch_Status;
		}

		extension(BatchStatus)
		{
			/// <summary>
			/// The review stages of a batch as the sort names them.
			/// </summary>
			public static BatchStatus Committed => BatchStatus.Closed;
			public static BatchStatus Validated => BatchStatus.Pending;
			public static BatchStatus Draft => BatchStatus.ToEdit;
		}

		extension(Batch batch)
		{
			/// <summary>
			/// Brief or Event: a batch with an event type is an event batch.
			/// </summary>
			public BatchType BatchType
			{
				get => batch.EventType == BatchEventType.NotApplicable ? BatchType.Brief : BatchType.Event;
				set
				{
					if (value == BatchType.Event)
					{
						if (batch.EventType == BatchEventType.NotApplicable)
							batch.EventType = BatchEventType.NonLive;
					}
					else
						batch.EventType = BatchEventType.NotApplicable;
				}
			}
		}
	}

	/// <summary>
	/// A metadata field of one asset; Value writes the asset member the field is kept in.
	/// </summary>
	public class AssetFieldValue
	{
		static readonly Dictionary<FieldDef, string> Members = new Dictionary<FieldDef, string>
		{
			{ FieldDef.headline, "Title" },
			{ FieldDef.caption, "Description" },
			{ FieldDef.camera_shot_date, "ShootDate" },
			{ FieldDef.country_of_shoot, "ShootCountry" },
			{ FieldDef.event_id, "EventID" },
			{ FieldDef.city, "City" },
			{ FieldDef.province_state, "ProvinceState" },
			{ FieldDef.copyright, "Copyright" },
			{ FieldDef.alternate_id, "AlternateID" },
		};

		readonly Asset Asset;
		readonly FieldDef Field;

		public AssetFieldValue(Asset asset, FieldDef field) { Asset = asset; Field = field; }

		public object Value
		{
			set
			{
				if (Asset == null || !Members.TryGetValue(Field, out string name))
					return;
				var property = typeof(Asset).GetProperty(name);
				if (property?.CanWrite == true)
					property.SetValue(Asset, value);
			}
		}
	}

	public abstract partial class DateBaseVM
	{
		/// <summary>
		/// Shows no date.
		/// </summary>
		protected virtual void Clear() => ShowDate("");
	}

	public partial class BatchFormVM
	{
		/// <summary>
		/// The form's error text; visible while a field fails its check.
		/// </summary>
		public FormLabel errors = new FormLabel();

		/// <summary>
		/// Raised when the form's window becomes active.
		/// </summary>
		public event EventHandler OnBecameActive;

		/// <summary>
		/// Tells the form its window became active.
		/// </summary>
		public void BecameActive() => OnBecameActive?.Invoke();

		/// <summary>
		/// True for a new batch, false after ModelToView of an existing one.
		/// </summary>
		public bool IsNew => IsNewBatch || Batch == null;

		/// <summary>
		/// The batch the form shows, or null for a new one.
		/// </summary>
		public Batch EditedBatch => Batch;

		/// <summary>
		/// Set once the form's controls are filled: from then on changes update the form.
		/// </summary>
		public bool Initialized { set => initialized = value; }

		/// <summary>
		/// Shows the type's name on the type status.
		/// </summary>
		public void SetTypeStatusStr(BatchType batchType) => SetTypeStatusStr(batchType.ToString());

		/// <summary>
		/// A batch type is valid when it is one of the asset types.
		/// </summary>
		protected bool TextIsValid(BatchType batchType) => Enum.IsDefined(batchType);

		/// <summary>
		/// Checks every field: a name is required (usable as a file name), a type chosen, and an
		/// event ID of 4 characters for an event batch. Fills errors with what fails.
		/// </summary>
		public bool FieldsAreValid()
		{
			var failed = new List<string>();
			if (!Studio.IsValidFilename(name?.Text))
				failed.Add(Rsc.GetString("BatchNameRequired", null));
			if (type != null && !TextIsValid(type.Text))
				failed.Add(Rsc.GetString("BatchTypeRequired", null));
			if (eventType != null && briefOrEventID != null && !EventIDIsValid)
				failed.Add(Rsc.GetString("BatchEventIDLength", null));
			errors.Text = string.Join("\n", failed);
			errors.Visible = failed.Count > 0;
			if (_briefOrEventIDError != null)
				_briefOrEventIDError.Visible = eventType != null && briefOrEventID != null && !EventIDIsValid;
			return failed.Count == 0;
		}
	}

	/// <summary>
	/// One item of a choice.
	/// </summary>
	public interface IChoiceItemVM
	{
		bool Selected { get; set; }
	}

	/// <summary>
	/// An item of a ChoiceVM: selecting it selects its index.
	/// </summary>
	public class ChoiceItemVM : IChoiceItemVM
	{
		readonly IChoiceVM Choice;
		readonly int Index;

		public ChoiceItemVM(IChoiceVM choice, int index) { Choice = choice; Index = index; }

		public bool Selected { get => Choice.SelectedIndex == Index; set { if (value) Choice.SelectedIndex = Index; } }
	}

	/// <summary>
	/// A label that keeps its text and visibility, and passes them on to the control it is bound to.
	/// </summary>
	public class FormLabel : ILabelVM
	{
		string text = "";
		bool visible;

		/// <summary>
		/// The control that shows the label, or null.
		/// </summary>
		public ILabelVM Target;

		public string Text { get => text; set { text = value ?? ""; if (Target != null) Target.Text = text; } }
		public string ShownText => text;
		public bool Visible { get => visible; set { visible = value; if (Target != null) Target.Visible = value; } }
	}

	/// <summary>
	/// Finds a VM's control by name: the public field of that name, else the first public field of
	/// the type.
	/// </summary>
	public static class Widgets
	{
		public static T Find<T>(object owner, string name) where T : class
		{
			var fields = owner.GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
			var field = fields.FirstOrDefault(f => f.Name == name && typeof(T).IsAssignableFrom(f.FieldType))
				?? fields.FirstOrDefault(f => typeof(T).IsAssignableFrom(f.FieldType));
			return field?.GetValue(owner) as T;
		}
	}

	/// <summary>
	/// Runs actions on the main thread.
	/// </summary>
	public static class UIThread
	{
		public static void Invoke(Action action) => App.CurrentApp.Invoke(action, true, false);
		/// <summary>Runs the action on the main thread after the work queued there so far.</summary>
		public static void InvokeLater(Action action) => Env.Platform.InvokeOnMainThread(action);
	}

	/// <summary>
	/// Date helpers of the date fields.
	/// </summary>
	public static class DateTimes
	{
		/// <summary>
		/// Drops the entries that hold no date.
		/// </summary>
		public static void RemoveNoMatchDates(List<KeyValuePair<DateTime, int>> values) => values?.RemoveAll(x => x.Key == default);

		/// <summary>
		/// The dates as short date texts, sorted when sort is false... in date order.
		/// </summary>
		public static List<string> GetCaptionStrings(bool keepOrder, IEnumerable<KeyValuePair<DateTime, int>> values)
		{
			var dates = values?.Select(x => x.Key) ?? Enumerable.Empty<DateTime>();
			if (!keepOrder)
				dates = dates.OrderBy(d => d);
			return dates.Select(d => d.ToShortDateString()).ToList();
		}
	}

	/// <summary>
	/// Text helpers.
	/// </summary>
	public static class Str
	{
		/// <summary>
		/// The value's text, "" for null.
		/// </summary>
		public static string ValueOrEmpty(object value) => value?.ToString() ?? "";
	}

	/// <summary>
	/// Hides or shows an image through its view.
	/// </summary>
	public class ImageVMView
	{
		readonly IImageVM Image;
		public ImageVMView(IImageVM image) { Image = image; }
		public bool Hidden { set => Image.Visible = !value; }
	}

	/// <summary>
	/// The batch form's checks and the panel title it suggests.
	/// </summary>
	public static partial class Studio
	{
		/// <summary>
		/// The title the form suggests for its panel.
		/// </summary>
		public static string BrowserPanelTitle { get; set; }

		/// <summary>
		/// The signed-in user.
		/// </summary>
		public static StudioLogin Login { get; } = new StudioLogin();

		/// <summary>
		/// An optional field shows "(optional)" while empty; its error only while it holds text.
		/// </summary>
		public static void UpdateOptionalLabel(ILabelVM optional, ILabelVM error, string text)
		{
			bool empty = string.IsNullOrEmpty(text);
			if (optional != null) optional.Visible = empty;
			if (error != null && empty) error.Visible = false;
		}

		/// <summary>
		/// A name can be a file name: not blank, and without characters a file name cannot hold.
		/// </summary>
		public static bool IsValidFilename(string name)
		{
			return !string.IsNullOrWhiteSpace(name) && name.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) < 0 && name.IndexOfAny(new[] { '/', '\\', ':' }) < 0;
		}
	}

	/// <summary>
	/// The signed-in user, as the date fields ask for its roles.
	/// </summary>
	public class StudioLogin
	{
		public StudioUserData UserData { get; } = new StudioUserData();
	}

	/// <summary>
	/// The user's roles by bit number.
	/// </summary>
	public class StudioUserData
	{
		public bool Has(int role) => role >= 0 && role < 64 && ((App.CUR?.Admin?.Roles?.Flags ?? 0) & (1L << role)) != 0;
	}

	/// <summary>
	/// Control kinds the inspector fields test for.
	/// </summary>
	public static class Rare
	{
		public interface MixBox : IControlVM { string Text { set; } }
		public interface DateRangePicker : IControlVM { string Text { set; } }
	}
}
