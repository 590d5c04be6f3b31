/*
 * Holds keyword suggestions, a record of one suggestion lookup, and per-field restrictions with
 * their batch limit. The snake_case properties set private fields, and the PascalCase members
 * derive values from those fields. A suggestion finds its term in the current app by its parsed
 * ID. A restriction turns its restriction text and default into flags.
 */
using System;
using System.Collections.Generic;

namespace EldaTro.Shared
{
	/// <summary>
	/// The list of suggestions is itself the response object, so callers can iterate it directly.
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

	public class ESP_KeywordSuggestion
	{
		private string _termId;

		private string _term;

		public string term_id
		{
			get
			{
				return _termId;
			}
			set
			{
				_termId = value;
			}
		}

		public string term
		{
			get
			{
				return _term;
			}
			set
			{
				_term = value;
			}
		}

		/// <summary>
		/// A null or non-numeric term_id gives 0, and "42" gives 42.
		/// </summary>
		public int TermID
		{
			get
			{
				return int.TryParse(_termId, out int id) ? id : 0;
			}
		}

		public Term AsTerm
		{
			get
			{
				// Looks the parsed ID up in the current app's Terms. The result is null when
				// App.CUR or its Terms is null.
				return App.CUR?.Terms?[TermID];
			}
		}
	}

	/// <summary>
	/// Records one lookup: its phrase, language, the suggestions returned and the IDs of the terms
	/// chosen. The constructor sets all but the chosen IDs, which only arrive through SelTerms.
	/// Every property is write-only.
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
				_suggestions = value;
			}
		}

		public string Phrase
		{
			set
			{
				_phrase = value;
			}
		}

		public string Language
		{
			set
			{
				_language = value;
			}
		}

		public List<int> SelTerms
		{
			set
			{
				_selTerms = value;
			}
		}

		public ESP_KeywordSuggestionLog(string phrase, ESP_KeywordSuggestions suggestions, string language)
		{
			_phrase = phrase;
			_suggestions = suggestions;
			_language = language;
		}
	}

	public class ESP_FieldRestrictions : ESP_Response
	{
		private int? _id;
		private int _userId;
		private string _modelClass;
		private int _maxBatchSize;
		private DateTime? _createdAt;
		private DateTime? _updatedAt;
		private Dictionary<string, ESP_FieldRestriction> _body;

		public int? id
		{
			set
			{
				_id = value;
			}
		}

		public int user_id
		{
			set
			{
				_userId = value;
			}
		}

		public string model_class
		{
			set
			{
				_modelClass = value;
			}
		}

		public int max_batch_size
		{
			set
			{
				_maxBatchSize = value;
			}
		}

		public DateTime? created_at
		{
			set
			{
				_createdAt = value;
			}
		}

		public DateTime? updated_at
		{
			set
			{
				_updatedAt = value;
			}
		}

		/// <summary>
		/// body is the only raw property that can also be read. Rules wraps it and gives an empty
		/// dictionary instead of null.
		/// </summary>
		public Dictionary<string, ESP_FieldRestriction> body
		{
			get
			{
				return _body;
			}
			set
			{
				_body = value;
			}
		}

		/// <summary>The rule of each field, by field name.</summary>
		public Dictionary<string, ESP_FieldRestriction> Rules => _body ?? new Dictionary<string, ESP_FieldRestriction>();

		/// <summary>The largest batch these rules allow.</summary>
		public int MaxBatchSize => _maxBatchSize;
	}

	public class ESP_FieldRestriction
	{
		private string _restriction;
		private bool? _requiredForPublish;
		private object _defaultValue;

		public string restriction
		{
			set
			{
				_restriction = value;
			}
		}

		public bool? required_for_publish
		{
			set
			{
				_requiredForPublish = value;
			}
		}

		public object default_value
		{
			set
			{
				_defaultValue = value;
			}
		}

		/// <summary>
		/// True only for the exact lowercase text "hidden".
		/// </summary>
		public bool Hidden
		{
			get
			{
				return _restriction == "hidden";
			}
		}

		public bool ReadOnly
		{
			get
			{
				// Two spellings are accepted. The comparisons are case-sensitive, so "Read_Only"
				// counts as neither.
				return _restriction == "read_only" || _restriction == "readonly";
			}
		}

		public bool HasDefault
		{
			get
			{
				// Any non-null default counts, including a boxed false or 0.
				return _defaultValue != null;
			}
		}

		public string DefaultStr
		{
			get
			{
				// Null when no default was set.
				return _defaultValue?.ToString();
			}
		}

		/// <summary>Whether the field must be filled before the asset is published.</summary>
		public bool RequiredForPublish => _requiredForPublish == true;
	}
}
