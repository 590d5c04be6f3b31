using System;
using System.Collections.Generic;

namespace EldaTro.Shared
{
	/// <summary>
	/// Keyword suggestions arrive as a bare list, so this type is the list and also satisfies the
	/// response interfaces.
	/// </summary>
	public class ESP_KeywordSuggestions : List<ESP_KeywordSuggestion>, IESP_Response, IAPI_Response
	{
		public virtual string ErrorStr
		{
			get
			{
				return null;
			}
		}
	}

	/// <summary>
	/// The lower-case members take values by the service's names. TermID and AsTerm are the typed
	/// forms used elsewhere.
	/// </summary>
	public class ESP_KeywordSuggestion
	{
		private string _termId;

		private string _term;

		public string term_id
		{
			set
			{
			}
		}

		public string term
		{
			set
			{
			}
		}

		public int TermID
		{
			get
			{
				return 0;
			}
		}

		public Term AsTerm
		{
			get
			{
				return null;
			}
		}
	}

	/// <summary>
	/// Record of one suggestion request: the phrase and language sent, the suggestions returned and
	/// the term ids chosen from them.
	/// </summary>
	public class ESP_KeywordSuggestionLog
	{
		private ESP_KeywordSuggestions _suggestions;
		private string _phrase;
		private string _language;
		private List<int> _selTerms;

		public ESP_KeywordSuggestions Suggestions
		{
			set
			{
			}
		}

		public string Phrase
		{
			set
			{
			}
		}

		public string Language
		{
			set
			{
			}
		}

		public List<int> SelTerms
		{
			set
			{
			}
		}

		/// <summary>
		/// The selected terms are not a parameter, so they are set through SelTerms after
		/// construction.
		/// </summary>
		public ESP_KeywordSuggestionLog(string phrase, ESP_KeywordSuggestions suggestions, string language)
		{
		}
	}

	/// <summary>
	/// Upload field rules for one model class, with a per-field rule keyed by field name in body.
	/// </summary>
	public class ESP_FieldRestrictions : ESP_Response
	{
		private int? _id;
		private int _userId;
		private string _modelClass;
		/// <summary>
		/// Largest batch size that applies together with these rules.
		/// </summary>
		private int _maxBatchSize;
		private DateTime? _createdAt;
		private DateTime? _updatedAt;
		private Dictionary<string, ESP_FieldRestriction> _body;

		public int? id
		{
			set
			{
			}
		}

		public int user_id
		{
			set
			{
			}
		}

		public string model_class
		{
			set
			{
			}
		}

		public int max_batch_size
		{
			set
			{
			}
		}

		public DateTime? created_at
		{
			set
			{
			}
		}

		public DateTime? updated_at
		{
			set
			{
			}
		}

		public Dictionary<string, ESP_FieldRestriction> body
		{
			set
			{
			}
		}
	}

	/// <summary>
	/// Rule for one upload field. Hidden, ReadOnly, HasDefault and DefaultStr are derived views of
	/// the raw values below.
	/// </summary>
	public class ESP_FieldRestriction
	{
		private string _restriction;
		private bool? _requiredForPublish;
		/// <summary>
		/// Typed as object because the default may arrive as any JSON value.
		/// </summary>
		private object _defaultValue;

		public string restriction
		{
			set
			{
			}
		}

		public bool? required_for_publish
		{
			set
			{
			}
		}

		public object default_value
		{
			set
			{
			}
		}

		public bool Hidden
		{
			get
			{
				return false;
			}
		}

		public bool ReadOnly
		{
			get
			{
				return false;
			}
		}

		public bool HasDefault
		{
			get
			{
				return false;
			}
		}

		public string DefaultStr
		{
			get
			{
				return null;
			}
		}
	}
}
