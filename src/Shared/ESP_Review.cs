/*
 * Reply models for one review from the service. ESP_Review holds its status, note, contribution
 * ids and two reason lists, and ESP_Reason holds one reason. The lower-case properties are the
 * settable members. Several of them are write-only, so their values come back out only through the
 * PascalCase getters.
 */
using System;
using System.Collections.Generic;

namespace EldaTro.Shared {
  public class ESP_Review : ESP_Response {
    #region GetValueCollection
    private string _id;
    public string id { get { return _id; } set { _id = value;} }
    private string _status;
    public string status { get { return _status; } set { _status = value;} }
    private string _note;
    public string note { get { return _note; } set { _note = value;} }
    private List<string> _contribution_ids;
    public List<string> contribution_ids { get { return _contribution_ids; } set { _contribution_ids = value;} }
    /// <summary>
    /// Review.ReadFromESP treats a non-empty rejection list as Rejected, which takes precedence
    /// over any revision reasons and over status.
    /// </summary>
    private List<ESP_Reason> _review_rejection_reasons;
    public List<ESP_Reason> review_rejection_reasons { get { return _review_rejection_reasons; } set { _review_rejection_reasons = value;} }
    private List<ESP_Reason> _review_revision_reasons;
    public List<ESP_Reason> review_revision_reasons { get { return _review_revision_reasons; } set { _review_revision_reasons = value;} }
    private DateTime? _updated_at;
    /// <summary>
    /// This property is write-only; UpdatedAt below is the only way to read the value back.
    /// </summary>
    public DateTime? updated_at { set { _updated_at = value;} }
    #endregion
    public DateTime? UpdatedAt { get { return _updated_at; } }
  }
  public class ESP_Reason {
    private int _id;
    public int id { set { _id = value; } }
    private int _contribution_review_id;
    public int contribution_review_id { set { _contribution_review_id = value; } }
    private string _title;
    public string title { get { return _title; } set { _title = value; } }
    private string _description;
    public string description { get { return _description; } set { _description = value; } }
    private DateTime? _created_at;
    public DateTime? created_at { set { _created_at = value; } }
    private DateTime? _updated_at;
    public DateTime? updated_at { set { _updated_at = value; } }
    #region Derived Properties
    /// <summary>
    /// Renders the integer id as text, so 42 gives "42"; Reason.ReadFromESP passes this text to
    /// ParseGuid.
    /// </summary>
    public string Id { get { return $"{_id}"; } }
    public string ContributionReviewId { get { return $"{_contribution_review_id}"; } }
    public DateTime? CreatedAt { get { return _created_at; } }
    public DateTime? UpdatedAt { get { return _updated_at; } }
    #endregion
  }
}
