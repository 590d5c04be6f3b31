/*
 * Keeps one record of per-day download, view and interaction counts for images, illustrations and
 * videos, and a collection of such records held in date order. Activity stores all its values in a
 * nested field holder, and both the copy constructor and the binary persistence go through that
 * holder. Activities inserts each record before the first one with a later date. RegisterNewEntry
 * merges a day's counts into that day's single record, and the collection marks itself dirty for
 * saving after adds, removals and count updates. Its filters return new collections, and its Min
 * and Max helpers fall back to the default value when the collection is empty.
 */
using System;
using System.IO;
using System.Linq;

namespace EldaTro.Shared
{
	public partial class Activity : PersistableObject
	{
		/// <summary>
		/// Holds every persisted value. The public properties read and write through it, so copying
		/// and persistence only have to handle this one object.
		/// </summary>
		protected ActivityFields _this;

		#region Accessors

		public Guid ID { get { return _this.ID; } set { _this.ID = value; } }
		public DateTime Date { get { return _this.Date; } set { _this.Date = value; } }
		public int ImageDownloads { get { return _this.ImageDownloads; } set { _this.ImageDownloads = value; } }
		public int ImageViews { get { return _this.ImageViews; } set { _this.ImageViews = value; } }
		public int ImageInteractions { get { return _this.ImageInteractions; } set { _this.ImageInteractions = value; } }
		public int IllustrationDownloads { get { return _this.IllustrationDownloads; } set { _this.IllustrationDownloads = value; } }
		public int IllustrationViews { get { return _this.IllustrationViews; } set { _this.IllustrationViews = value; } }
		public int IllustrationInteractions { get { return _this.IllustrationInteractions; } set { _this.IllustrationInteractions = value; } }
		public int VideoDownloads { get { return _this.VideoDownloads; } set { _this.VideoDownloads = value; } }
		public int VideoViews { get { return _this.VideoViews; } set { _this.VideoViews = value; } }
		public int VideoInteractions { get { return _this.VideoInteractions; } set { _this.VideoInteractions = value; } }

		#endregion

		#region Constructor

		public Activity()
		{
			_this = new ActivityFields();
			// The collection keys its records by ID, so every new record gets its own.
			_this.ID = Guid.NewGuid();
		}

		/// <summary>
		/// Copies every field, the ID included, so the copy stands for the same record rather than
		/// a new one.
		/// </summary>
		public Activity(Activity srcActivity)
		{
			_this = new ActivityFields(srcActivity._this);
		}

		#endregion

		#region Derived properties
		
		/// <summary>
		/// Sums the three media kinds. TotalInteractions below does the same for interactions.
		/// </summary>
		public int TotalViews { get { return ImageViews + IllustrationViews + VideoViews; } }

		public int TotalInteractions { get { return ImageInteractions + IllustrationInteractions + VideoInteractions; } }

		/// <summary>
		/// A day with views or interactions but no downloads of any kind counts as spurious. For
		/// example, 5 views, 0 interactions and 0 downloads gives true, while any download, or no
		/// views and no interactions, gives false.
		/// </summary>
		public bool IsSpurious { get { return TotalViews + TotalInteractions > 0 && (ImageDownloads + IllustrationDownloads + VideoDownloads == 0); } }
		
		#endregion

		#region Persistent Data

		protected override int SuggestedRecordBufferSize { get { return 300; } }

		/// <summary>
		/// Persistence is delegated to the field holder, so the byte layout is defined in one
		/// place.
		/// </summary>
		protected override void PersistData(BinaryWriter writer)
		{
			_this.PersistData(writer);
		}

		protected override bool UnpersistData(BinaryReader reader, int persistID)
		{
			return _this.UnpersistData(reader, persistID);
		}

		protected class ActivityFields
		{
			public Guid ID;
			public DateTime Date;
			public int ImageDownloads, ImageViews, ImageInteractions;
			public int IllustrationDownloads, IllustrationViews, IllustrationInteractions;
			public int VideoDownloads, VideoViews, VideoInteractions;

			public ActivityFields()
			{ }

			public ActivityFields(ActivityFields fields)
			{
				ID = fields.ID;
				Date = fields.Date;
				ImageDownloads = fields.ImageDownloads;
				ImageViews = fields.ImageViews;
				ImageInteractions = fields.ImageInteractions;
				IllustrationDownloads = fields.IllustrationDownloads;
				IllustrationViews = fields.IllustrationViews;
				IllustrationInteractions = fields.IllustrationInteractions;
				VideoDownloads = fields.VideoDownloads;
				VideoViews = fields.VideoViews;
				VideoInteractions = fields.VideoInteractions;
			}

			/// <summary>
			/// Writes the Guid as its bytes, the date as its tick count and then the nine counters
			/// as 32-bit integers. UnpersistData reads them back in exactly this order, so a field
			/// added here must be read back at the same position.
			/// </summary>
			public void PersistData(BinaryWriter writer)
			{
				writer.Write(ID.ToByteArray());
				writer.Write(Date.Ticks);
				writer.Write(ImageDownloads);
				writer.Write(ImageViews);
				writer.Write(ImageInteractions);
				writer.Write(IllustrationDownloads);
				writer.Write(IllustrationViews);
				writer.Write(IllustrationInteractions);
				writer.Write(VideoDownloads);
				writer.Write(VideoViews);
				writer.Write(VideoInteractions);
			}

			/// <summary>
			/// Reads the fields back in the order PersistData wrote them.
			/// </summary>
			public bool UnpersistData(BinaryReader reader, int persistID)
			{
				// Reads 16 bytes, the length of Guid.ToByteArray used when writing.
				ID = new Guid(reader.ReadBytes(16));
				Date = new DateTime(reader.ReadInt64());
				ImageDownloads = reader.ReadInt32();
				ImageViews = reader.ReadInt32();
				ImageInteractions = reader.ReadInt32();
				IllustrationDownloads = reader.ReadInt32();
				IllustrationViews = reader.ReadInt32();
				IllustrationInteractions = reader.ReadInt32();
				VideoDownloads = reader.ReadInt32();
				VideoViews = reader.ReadInt32();
				VideoInteractions = reader.ReadInt32();
				return true;
			}
		}

		#endregion
	}

	public class Activities : PersistableRootCollection<Activity>
	{
		protected override int PersistID { get { return 0x45DCBBC; } }
		protected override string NameForFile { get { return Rsc.GetString(11471); } }

		/// <summary>
		/// Keeps Records sorted by ascending Date: the new record goes before the first record with
		/// a later date, so it lands after any records with the same date. For example, dates 1st
		/// and 3rd plus a new 2nd gives 1st, 2nd, 3rd, while a new 3rd goes to the end.
		/// </summary>
		public override void Add(Activity activity)
		{
			lock (Records) {
				bool wasAdded = false;

				for (int ii=0; ii < Count; ++ii) {
					Activity lookActivity = Records[ii];
					if (activity.Date < lookActivity.Date) {
						Insert(ii, activity);
						wasAdded = true;
						break;
					}
				}
				// No later record was found, which includes an empty collection, so the record is
				// appended.
				if (!wasAdded)
					base.Add(activity);

				IsDiskDirty = true;
			}
		}

		public void Remove(Activity activity)
		{
			lock (Records) {
				Remove(activity.ID);
				// The dirty flag is set after every removal call.
				IsDiskDirty = true;
			}
		}

		public void RegisterNewEntry(DateTime date, int imageDownloads, int illustrationDownloads, int videoDownloads)
		{
			// Only the calendar day is kept, so every call during one day lands on the same
			// record. For example, half past two in the afternoon becomes midnight of that day.
			DateTime today = date.Date;
			lock (Records) {

				// check whether an activity record already exists for today

				bool wasAdded = false;
				bool wasUpdated = false;
				// Matches on the midnight date, which works because records made here store the
				// truncated date.
				Activity activity = this.FirstOrDefault(item => item.Date == today);

				if (activity == null) {

					// no, create one now

					activity = new Activity();
					activity.Date = today;
					// Add puts the new record in date order and marks the collection dirty by
					// itself, even when all the counts below are zero.
					Add(activity);
					wasAdded = true;
				}

				// update it

				if (imageDownloads > 0) { activity.ImageDownloads += imageDownloads; wasUpdated = true; }
				// Only positive counts are added; a zero or negative argument leaves that counter
				// as it is.
				if (illustrationDownloads > 0) { activity.IllustrationDownloads += illustrationDownloads; wasUpdated = true; }
				if (videoDownloads > 0) { activity.VideoDownloads += videoDownloads; wasUpdated = true; }
				if (wasUpdated)
					IsDiskDirty = true;
			}
		}

		#region Statistics

		public Activities FilteredWithinNDays(int numDays, bool skipSpurious)
		{
			// The cut-off is midnight numDays + 1 days before today. For example, numDays 7 on the
			// 10th keeps records dated the 2nd or later.
			DateTime date = DateTime.Now.Date.AddDays(-(numDays + 1));

			// Each kept record goes through the result's Add, so the result is also in date order.
			Activities result = new Activities();
			lock (Records) {
				foreach (Activity p in this) {
					if (p.Date >= date && (!skipSpurious || !p.IsSpurious))
						result.Add(p);
				}
			}

			return result;
		}

		public Activities FilteredByYear(int year, bool skipSpurious)
		{
			Activities result = new Activities();
			lock (Records) {
				foreach (Activity p in this) {
					// Compares the calendar year only; skipSpurious drops records whose IsSpurious
					// is true.
					if (p.Date.Year == year && (!skipSpurious || !p.IsSpurious))
						result.Add(p);
				}
			}

			return result;
		}

		public int Max(Func<Activity, int> lambda)
		{
			// DefaultIfEmpty makes an empty collection give 0 instead of throwing.
			int result = this.Select(lambda).DefaultIfEmpty().Max();
			return result;
		}

		public DateTime Min(Func<Activity, DateTime> lambda)
		{
			// An empty collection gives DateTime.MinValue, the default, instead of throwing. The
			// DateTime Max below works the same way.
			DateTime result = this.Select(lambda).DefaultIfEmpty().Min();
			return result;
		}

		public DateTime Max(Func<Activity, DateTime> lambda)
		{
			DateTime result = this.Select(lambda).DefaultIfEmpty().Max();
			return result;
		}

		#endregion
	}
}
