using System;
using System.Text.Json;
using System.Collections.Generic;

namespace EldaTro.Shared {
    /// <summary>
    /// Base for every reply body, so the error fields below can be read from any response type.
    /// </summary>
    public class ESP_Response : IAPI_Response {
        public string error { get; set; }
        public string error_description { get; set; }
        public string message { get; set; }
        public Dictionary<string,string[]> errors { get; set; }
        /// <summary>
        /// The error_description, else the message, else the error the reply carried.
        /// </summary>
        public string ErrorStr { get { return error_description ?? message ?? error; } }
        /// <summary>
        /// Protected, so a JSON serializer that binds public members only does not map this
        /// property.
        /// </summary>
        protected string ParsedErrorsField { get { return null; } } //forces deserialization to skip this for some reason
        public ESP_Response() {}
        /// <summary>
        /// True for text that is neither null nor empty.
        /// </summary>
        protected static bool NonEmptyString(string text) { return !string.IsNullOrEmpty(text); }
    }

    public class ESP_SubmissionBatches : ESP_Response {
        public List<ESP_SubmissionBatch> items { get; set; }
        public ESP_SubmissionBatchMeta meta { get; set; }
        public ESP_SubmissionBatches() {}
    }

    public class ESP_SubmissionBatchMeta {
        public int total_items { get; set; }
        public ESP_SubmissionBatchMeta() {}
    }

    public class ESP_SubmissionBatch : ESP_Response {
        // Submission parameters
        public string assignment_id { get; set; }
        public int contributions_awaiting_review_count { get; set; }
        public int contributions_count { get; set; }
        public string created_by { get; set; }
        public string creator_name { get; set; }
        public string creator_istock_username { get; set; }
        public string brief_id { get; set; }
        public string event_id { get; set; }
        public string event_type { get; set; }
        public string id { get; set; }
        public bool is_getty { get; set; }
        public bool is_istock { get; set; }
        public string note { get; set; }
        public string profile_id { get; set; }
        public int reviewed_contributions_count { get; set; }
        public int revisable_contributions_count { get; set; }
        public string status { get; set; }
        public string submission_name { get; set; }
        public string submission_type { get; set; }
        public int submitted_contributions_count { get; set; }
        public string user_id { get; set; }
        public DateTime? created_at { get; set; }
        public DateTime? updated_at { get; set; }
        public DateTime? last_contribution_submitted_at { get; set; }
        public DateTime? last_submitted_at { get; set; }

        /// <summary>
        /// The matching snake_case values above.
        /// </summary>
        public DateTime? CreatedAt { get { return created_at; } }
        public DateTime? UpdatedAt { get { return updated_at; } }
        public DateTime? LastContributionSubmittedAt { get { return last_contribution_submitted_at; } }
        public DateTime? LastSubmittedAt { get { return last_submitted_at; } }

        /// <summary>
        /// The status, submission_type and event_type strings as the program's values; the defaults
        /// where a string names none.
        /// </summary>
        public BatchStatus Status { get { return ESP_StatusMapping.BatchStatusOf(status); } }
        public BatchType Type { get { return submission_type.ToEnum<BatchType>() ?? Batch.DefaultType; } }
        public BatchEventType EventType { get { return event_type.ToEnum<BatchEventType>() ?? Batch.DefaultEventType; } }

        public ESP_SubmissionBatch() {}
    }

    public class ESP_SubmissionBatchUpdate {
        public string submission_name { get; set; }
        public string note { get; set; }
        public string brief_id { get; set; }
        public string event_id { get; set; }
        public string event_type { get; set; }

        /// <summary>
        /// Carries the batch's name, note, brief, event and event type.
        /// </summary>
        public ESP_SubmissionBatchUpdate(Batch batch) {
            submission_name = batch.Name;
            note = batch.Note;
            brief_id = batch.BriefID;
            event_id = batch.EventID;
            event_type = batch.EventType.ToString();
        }
    }

    /// <summary>
    /// Create sends the update fields plus the submission type and the extracted-metadata flag.
    /// </summary>
    public class ESP_SubmissionBatchCreate : ESP_SubmissionBatchUpdate {
        public string submission_type { get; set; }
        public bool? save_extracted_metadata { get; set; }

        public ESP_SubmissionBatchCreate(Batch batch) : base(batch) {
            submission_type = batch.Type.ToString();
        }
    }

    public class ESP_SubmissionKeywords : ESP_Response {
        public Dictionary<string,List<ESP_SubmissionTerm>> keywords { get; set; }

        public ESP_SubmissionKeywords() {}
    }

    /// <summary>
    /// Same shape as ESP_SubmissionKeywords; a separate type lets each reply be deserialized on its
    /// own.
    /// </summary>
    public class ESP_SubmissionKeywords2 : ESP_Response {
        public Dictionary<string,List<ESP_SubmissionTerm>> keywords { get; set; }

        public ESP_SubmissionKeywords2() {}
    }

    public class ESP_SubmissionTerm {
        public string term_id { get; set; }
        public string term { get; set; }
        public List<string> aliases { get; set; }

        /// <summary>
        /// The term's number, parsed from term_id; 0 when it is none.
        /// </summary>
        public int TermID { get { return int.TryParse(term_id, out int id) ? id : 0; } }

        public Term AsTerm { get { return App.CUR?.Terms?[TermID]; } }

        public ESP_SubmissionTerm() {}
    }

    public class ESP_SubmissionTermUpdate {
        public string term_id { get; set; }
        public string term { get; set; }
        public bool valid { get; set; }

        /// <summary>
        /// The catalogue's term of term_id, like the AsTerm getter on ESP_SubmissionTerm.
        /// </summary>
        public Term AsTerm { get { return App.CUR?.Terms?[int.TryParse(term_id, out int id) ? id : 0]; } }

        public ESP_SubmissionTermUpdate() {}
    }
}
