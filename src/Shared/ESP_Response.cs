using System;
using System.Text.Json;
using System.Collections.Generic;

namespace EldaTro.Shared {
    /// <summary>
    /// Base for every reply body, so the error fields below can be read from any response type.
    /// Setters have no bodies, so values written by deserialization are not kept.
    /// </summary>
    public class ESP_Response : IAPI_Response {
        public string error { set {} }
        public string error_description { set {} }
        public string message { set {} }
        public Dictionary<string,string[]> errors { set{} }
        /// <summary>
        /// Always returns null here, whatever error fields the reply carried.
        /// </summary>
        public string ErrorStr { get { return null; } }
        /// <summary>
        /// Protected, so a JSON serializer that binds public members only does not map this
        /// property.
        /// </summary>
        protected string ParsedErrorsField { get { return null; } } //forces deserialization to skip this for some reason
        public ESP_Response() {}
    }

    public class ESP_SubmissionBatches : ESP_Response {
        public List<ESP_SubmissionBatch> items { set{} }
        public ESP_SubmissionBatchMeta meta { set{} }
        public ESP_SubmissionBatches() {}
    }

    public class ESP_SubmissionBatchMeta {
        public int total_items { set{} }
        public ESP_SubmissionBatchMeta() {}
    }

    public class ESP_SubmissionBatch : ESP_Response {
        // Submission parameters
        public string assignment_id { set {} }
        public int contributions_awaiting_review_count { set{} }
        public int contributions_count { set{} }
        public string created_by { set {} }
        public string creator_name { set {} }
        public string creator_istock_username { set {} }
        public string brief_id { set {} }
        public string event_id { set {} }
        public string event_type { set {} }
        public string id { set{} }
        public bool is_getty { set{} }
        public bool is_istock { set{} }
        public string note { set {} }
        public string profile_id { set {} }
        public int reviewed_contributions_count { set{} }
        public int revisable_contributions_count { set{} }
        public string status { set {} }
        public string submission_name { set {} }
        public string submission_type { set {} }
        public int submitted_contributions_count { set{} }
        public string user_id { set {} }
        public DateTime? created_at { set{} }
        public DateTime? updated_at { set{} }
        public DateTime? last_contribution_submitted_at { set{} }
        public DateTime? last_submitted_at { set{} }

        /// <summary>
        /// These getters always return null and do not read the matching snake_case setters above.
        /// </summary>
        public DateTime? CreatedAt { get { return null; } }
        public DateTime? UpdatedAt { get { return null; } }
        public DateTime? LastContributionSubmittedAt { get { return null; } }
        public DateTime? LastSubmittedAt { get { return null; } }

        /// <summary>
        /// Always Pending, CreativeStill and NotApplicable, whatever the status, submission_type and event_type
        /// strings were.
        /// </summary>
        public BatchStatus Status { get { return BatchStatus.Pending; } }
        public BatchType Type { get { return BatchType.CreativeStill; } }
        public BatchEventType EventType { get { return BatchEventType.NotApplicable; } }

        public ESP_SubmissionBatch() {}
    }

    public class ESP_SubmissionBatchUpdate {
        public string submission_name { set {} }
        public string note { set {} }
        public string brief_id { set {} }
        public string event_id { set {} }
        public string event_type { set {} }

        /// <summary>
        /// The batch argument is not read, so a new instance carries no values from it.
        /// </summary>
        public ESP_SubmissionBatchUpdate(Batch batch) {}
    }

    /// <summary>
    /// Create sends the update fields plus the submission type and the extracted-metadata flag.
    /// </summary>
    public class ESP_SubmissionBatchCreate : ESP_SubmissionBatchUpdate {
        public string submission_type { set{} }
        public bool? save_extracted_metadata { set{} }

        public ESP_SubmissionBatchCreate(Batch batch) : base(batch) {}
    }

    public class ESP_SubmissionKeywords : ESP_Response {
        public Dictionary<string,List<ESP_SubmissionTerm>> keywords { set{} }

        public ESP_SubmissionKeywords() {}
    }

    /// <summary>
    /// Same shape as ESP_SubmissionKeywords; a separate type lets each reply be deserialized on its
    /// own.
    /// </summary>
    public class ESP_SubmissionKeywords2 : ESP_Response {
        public Dictionary<string,List<ESP_SubmissionTerm>> keywords { set{} }

        public ESP_SubmissionKeywords2() {}
    }

    public class ESP_SubmissionTerm {
        public string term_id { set{} }
        public string term { set{} }
        public List<string> aliases { set{} }

        /// <summary>
        /// Always 0, not parsed from term_id.
        /// </summary>
        public int TermID { get { return 0; } }

        public Term AsTerm { get { return null; } }

        public ESP_SubmissionTerm() {}
    }

    public class ESP_SubmissionTermUpdate {
        public string term_id { set{} }
        public string term { set{} }
        public bool valid { set{} }

        /// <summary>
        /// Always null here, like the AsTerm getter on ESP_SubmissionTerm.
        /// </summary>
        public Term AsTerm { get { return null; } }

        public ESP_SubmissionTermUpdate() {}
    }
}
