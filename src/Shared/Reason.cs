/*
 * A locally stored reason belonging to a review, filled from an ESP_Reason by ReadFromESP. All of
 * its state sits in one ReasonFields instance, so the copy constructor clones it in a single step.
 * A reason is not saved as a record of its own file: Review.PersistData calls Write and
 * Review.UnpersistData calls Read. The owner's ID that is read back lands in ReviewID, and the
 * review then sets Review itself.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

namespace EldaTro.Shared {
  public class Reason : PersistableObject {
    protected ReasonFields _this;
    public Guid ID {
      get { return _this.ID; }
      set { _this.ID = value; }
    }
    public Review Review {
      get { return _this.Review; }
      set { _this.Review = value; }
    }
    public ReasonType Type {
      set { _this.Type = value; }
    }
    public const ReasonType DefaultType = ReasonType.Revision;
    public string ESPID {
      get { return _this.ESPID; }
      set { _this.ESPID = value; }
    }
    public string Title {
      get { return _this.Title; }
      set { _this.Title = value; }
    }
    public string Description {
      get { return _this.Description; }
      set { _this.Description = value; }
    }
    public DateTime? CreatedAt {
      get { return _this.CreatedAt; }
      set { _this.CreatedAt = (DateTime?)value; }
    }
    public DateTime? UpdatedAt {
      get { return _this.UpdatedAt; }
      set { _this.UpdatedAt = (DateTime?)value; }
    }
    public Reason() {
      _this = new ReasonFields();
    }
    // Copy constructor
    public Reason(Reason srcReason) : base() {
      // This is a shallow copy: Review is shared with the source reason rather than cloned.
      _this = new ReasonFields(srcReason._this);
    }

    #region Data Reading
    public void ReadFromESP(ESP_Reason reasonData) {
      // reasonData.Id is the decimal text of the service's integer id, for example "42".
      ID = reasonData.Id.ParseGuid();
      Title = reasonData.title;
      Description = reasonData.description;
      CreatedAt = reasonData.CreatedAt;
      UpdatedAt = reasonData.UpdatedAt;
    }
    /// <summary>
    /// Replaces by title: it removes at most one existing reason on Review whose Title equals this
    /// one's, then appends this reason. Review and its Reasons list must be set beforehand. The
    /// loop walks a ToList copy, so removing from Reasons inside it does not break the enumeration.
    /// </summary>
    public void AttachToReview() {
      foreach (var reason in Review.Reasons.ToList()) {
        if (reason.Title == Title) {
          Review.Reasons.Remove(reason);
          break;
        }
      }
      Review.Reasons.Add(this);
    }
    public void Delete() {
      Review.Reasons.Remove(this);
    }
    #endregion

    #region Save and Restore from file
    protected override int SuggestedRecordBufferSize {
      get { return DefaultRecordBufferSize * 2; }
    }
    protected override void PersistData(BinaryWriter writer) {
      _this.PersistData(writer);
    }

    protected override bool UnpersistData(BinaryReader reader, int persistID) {
      // The owner's ID comes back through the out argument of the field-level read and is stored
      // in ReviewID.
      return _this.UnpersistData(reader, persistID, out ReviewID);
    }

    // ID of the owning review as read from file; Review itself is set by the owner.
    public Guid ReviewID;

    // A reason is written inside its review's record, as a record of its own.
    public void Write(BinaryWriter writer) {
      Persist(writer);
    }
    public bool Read(BinaryReader reader, int persistID) {
      return Unpersist(reader, persistID);
    }

    protected class ReasonFields {
      public Guid ID;
      public Review Review;
      public ReasonType Type;
      public string ESPID;
      public string Title;
      public string Description;
      public DateTime? CreatedAt;
      public DateTime? UpdatedAt;
      public ReasonFields() {
      }
      // Copy constructor
      public ReasonFields(ReasonFields fields) {
        ID = fields.ID;
        Review = fields.Review;
        Type = fields.Type;
        ESPID = fields.ESPID;
        Title = fields.Title;
        Description = fields.Description;
        CreatedAt = fields.CreatedAt;
        UpdatedAt = fields.UpdatedAt;
      }
      /// <summary>
      /// Fields are written in the exact order UnpersistData reads them back. Null strings are
      /// written as empty strings and null dates as DateTime.MinValue, so a null Title reads back
      /// as an empty string.
      /// </summary>
      public void PersistData(BinaryWriter writer) {
        writer.Write(ID);
        // Only the owner's ID is stored; a reason with no Review writes Guid.Empty.
        writer.Write(Review?.ID ?? Guid.Empty);
        // Type is stored as its int value, so changing the numbering of ReasonType changes what
        // saved records mean.
        writer.Write((int)Type);
        writer.Write(ESPID ?? string.Empty);
        writer.Write(Title ?? string.Empty);
        writer.Write(Description ?? string.Empty);
        writer.Write(CreatedAt ?? DateTime.MinValue);
        writer.Write(UpdatedAt ?? DateTime.MinValue);
      }
      // Reads what PersistData wrote. The owning review is not resolved here: its ID is returned
      // through reviewID and the owner sets Review after reading.
      public bool UnpersistData(BinaryReader reader, int persistID, out Guid reviewID) {
        ID = reader.ReadGuid();
        reviewID = reader.ReadGuid();
        Type = (ReasonType)reader.ReadInt32();
        ESPID = reader.ReadString();
        Title = reader.ReadString();
        Description = reader.ReadString();
        CreatedAt = reader.ReadMinValueNullableDateTime();
        UpdatedAt = reader.ReadMinValueNullableDateTime();
        // Always reports success; a short or damaged stream shows up only as an exception thrown
        // by the reader.
        return true;
      }
    }
    #endregion
  }
}
