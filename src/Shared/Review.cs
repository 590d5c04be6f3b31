/*
 * A locally stored review that groups assets of a batch, filled from an ESP_Review by ReadFromESP
 * and saved together with its reasons in one record. Plain fields live in ReviewFields, while
 * Reasons sits outside it, so the copy constructor leaves Reasons unset. Derived properties look
 * up the batch and assets through App.CUR by ID on every read. Thumbnails fall back from a local
 * file, to the first asset's URL, to a placeholder image.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace EldaTro.Shared {
  public class Review : PersistableObject {
    protected ReviewFields _this;
    public Guid ID {
      get { return _this.ID; }
      set { _this.ID = value; }
    }
    public string ESPID {
      get { return _this.ESPID; }
      set { _this.ESPID = value; }
    }
    public Guid BatchID {
      get { return _this.BatchID; }
      set { _this.BatchID = value; }
    }
    public ReviewStatus Status {
      get { return _this.Status; }
      set { _this.Status = value; }
    }
    public const ReviewStatus DefaultStatus = ReviewStatus.Review;
    public string Note {
      get { return _this.Note; }
      set { _this.Note = value; }
    }
    /// <summary>
    /// Reasons is not part of ReviewFields. PersistData writes it after the fields and
    /// UnpersistData rebuilds it, and it stays null until ReadFromESP or UnpersistData assigns it.
    /// </summary>
    public List<Reason> Reasons;
    public List<Guid> AssetIDs {
      get { return _this.AssetIDs; }
      set { _this.AssetIDs = value; }
    }
    public DateTime? UpdatedAt {
      get { return _this.UpdatedAt; }
      set { _this.UpdatedAt = (DateTime?)value; }
    }
    public Review() {
      _this = new ReviewFields();
    }
    // Copy constructor
    public Review(Review srcReview) : base () {
      _this = new ReviewFields(srcReview._this);
    }

    #region Data Reading
    public void ReadFromESP(ESP_Review reviewData) {
      ID = reviewData.id.ParseGuid();

      // Convert ESP Status to EldaTro Status
      var rejectedReasons = reviewData.review_rejection_reasons;
      var revisionReasons = reviewData.review_revision_reasons;
      // Status precedence: any rejection reason gives Rejected; otherwise any revision reason
      // gives Revise; otherwise the status text is converted, falling back to DefaultStatus when
      // conversion yields null. For example, one rejection and two revision reasons give Rejected.
      bool wasRejected = rejectedReasons != null && rejectedReasons.Count > 0;
      bool wasRevised = revisionReasons != null && revisionReasons.Count > 0;

      if (wasRejected) {
        Status = ReviewStatus.Rejected;
      } else if (wasRevised) {
        Status = ReviewStatus.Revise;
      } else {
        Status = reviewData.status.ToEnum<ReviewStatus>() ?? DefaultStatus;
      }

      Note = reviewData.note;
      // Maps each contribution id to the ID of the local asset with that ESPID. Ids with no local
      // asset become Guid.Empty and are dropped, so AssetIDs can be shorter than contribution_ids.
      // contribution_ids must be non-null, because Select throws on null.
      AssetIDs = reviewData.contribution_ids.Select(i => App.CUR.Assets.FirstOrDefault(a => a.ESPID == i)?.ID ?? Guid.Empty).Where(i => i != Guid.Empty).ToList();
      UpdatedAt = reviewData.UpdatedAt;

      // Reasons are rebuilt from scratch, rejection reasons first and then revision reasons, each
      // tagged with its ReasonType; their Review back-reference is not set here.
      Reasons = new List<Reason>();
      foreach (var eReason in rejectedReasons ?? new List<ESP_Reason>()) {
        var reason = new Reason {
          Type = ReasonType.Rejection
        };
        reason.ReadFromESP(eReason);
        Reasons.Add(reason);
      }
      foreach (var eReason in revisionReasons ?? new List<ESP_Reason>()) {
        var reason = new Reason {
          Type = ReasonType.Revision
        };
        reason.ReadFromESP(eReason);
        Reasons.Add(reason);
      }
    }
    public void RemoveAsset(Guid assetID) {
      _this.AssetIDs.Remove(assetID);
    }
    /// <summary>
    /// Clears the asset links before removing the review from App.CUR.Reviews; this object's
    /// Reasons list is left untouched.
    /// </summary>
    public void Delete() {
      _this.AssetIDs.Clear();
      App.CUR.Reviews.Remove(this);
    }
    #endregion
    #region Derived Properties
    public Batch Batch {
      get {
        return App.CUR.Batches.AsList.FirstOrDefault(b => b.ID == _this.BatchID);
      }
    }
    public IEnumerable<Asset> Assets {
      // The sequence is lazy: each enumeration looks up every ID again and yields null for any ID
      // with no matching asset.
      get { return _this.AssetIDs.Select(a => App.CUR.Assets.AsList.FirstOrDefault(x => x.ID == a)); }
    }
    public Guid FirstAssetID {
      get { return _this.AssetIDs.FirstOrDefault(); }
    }
    /// <summary>
    /// Returns null when there are no assets, when the first asset is not found, or when its
    /// original file is missing on disk; later assets are never tried.
    /// </summary>
    public Asset FirstAsset {
      get {
        Guid assetID = FirstAssetID;
        if (assetID == Guid.Empty) {
          return null;
        }
        var Asset = App.CUR.Assets.AsList.FirstOrDefault(x => x.ID == assetID);
        if (Asset == null || !File.Exists(Asset.FileOrigPath)) return null;
        return Asset;
      }
    }
    public bool IsHighlighted {
      get {
        // No asset in this model carries a highlight.
        return false;
      }
    }
    public string StatusStr {
      get {
        return Status.ToString();
      }
    }
    public string BatchName {
      get { return Batch?.Name; }
    }
    public string BatchESPID {
      get { return Batch?.ESPID; }
    }
    public string PublicThumbURL {
      get {
        // Assets can yield null entries, and ?. turns a null first element into the placeholder,
        // just as having no assets or a null ThumbnailUrl does.
        return Assets.FirstOrDefault()?.ThumbnailUrl ?? "/img/ClosedReview.svg";
      }
    }    
    public string LargeThumbFilePath {
      get {
        return FirstAsset?.FileOrigPath;
      }
    }
    public Object Thumb {
      get {
        // Prefers the local original file path when FirstAsset finds it on disk, and otherwise
        // uses the URL from PublicThumbURL.
        return LargeThumbFilePath ?? PublicThumbURL;
      }
    }

    #endregion

    #region Save and Restore from file
    protected override int SuggestedRecordBufferSize {
      get { return 1024; }
    }
    protected override void PersistData(BinaryWriter writer) {
      // Record layout: the review fields, then an int count of reasons, then each reason's own
      // record. UnpersistData reads them back in the same order.
      _this.PersistData(writer);
      writer.Write(Reasons.Count);  // For Revised Files
      foreach (var Reason in Reasons) {// Reasons is in the root, but needed for downstream coding
        // The back-reference is set before writing so that the reason's record stores this
        // review's ID.
        Reason.Review = this;
        Reason.Write(writer);
      }
    }

    protected override bool UnpersistData(BinaryReader reader, int persistID) {
      if (!_this.UnpersistData(reader, persistID))
        return false;
      int count = reader.ReadInt32();
      // Math.Max keeps the capacity valid if a negative count is read; with a negative count the
      // loop adds no reasons.
      Reasons = new List<Reason>(Math.Max(count, 0));
      for (int ii = 0; ii < count; ++ii) {
        var reason = new Reason();
        // A reason that fails to read aborts the read of the whole review.
        if (!reason.Read(reader, persistID))
          return false;
        // The owner is restored here, because Reason reads back only the owner's ID.
        reason.Review = this;
        Reasons.Add(reason);
      }
      return true;
    }

    protected class ReviewFields {
      public Guid ID;
      public string ESPID;
      public Guid BatchID;
      public ReviewStatus Status;
      public string Note;
      public List<Guid> AssetIDs;
      public DateTime? UpdatedAt;
      public ReviewFields() {
      }
      // Copy constructor
      public ReviewFields(ReviewFields fields) {
        ID = fields.ID;
        ESPID = fields.ESPID;
        BatchID = fields.BatchID;
        Status = fields.Status;
        Note = fields.Note;
        // AssetIDs is copied into a new list so the copy and the source can change their assets
        // independently; fields.AssetIDs must be non-null.
        AssetIDs = new List<Guid>();
        foreach (var assetID in fields.AssetIDs) {
          AssetIDs.Add(assetID);
        }
        UpdatedAt = fields.UpdatedAt;
      }
      public void PersistData(BinaryWriter writer) {
        writer.Write(ID);
        writer.Write(ESPID ?? string.Empty);
        writer.Write(BatchID);
        writer.Write((int)Status);
        writer.Write(Note ?? string.Empty);
        // Asset IDs are stored as a count followed by each Guid, which matches the loop in
        // UnpersistData.
        writer.Write(AssetIDs.Count);
        foreach (var assetID in AssetIDs) {
          writer.Write(assetID);
        }
        writer.Write(UpdatedAt ?? DateTime.MinValue);
      }
      public bool UnpersistData(BinaryReader reader, int persistID) {
        ID = reader.ReadGuid();
        ESPID = reader.ReadString();
        BatchID = reader.ReadGuid();
        Status = (ReviewStatus)reader.ReadInt32();
        Note = reader.ReadString();
        int count = reader.ReadInt32();
        AssetIDs = new List<Guid>(Math.Max(count, 0));
        for (int ii = 0; ii < count; ++ii) {
          AssetIDs.Add(reader.ReadGuid());
        }
        UpdatedAt = reader.ReadMinValueNullableDateTime();
        return true;
      }
    }
    #endregion
  }
}
