#nullable enable

using System;

namespace EldaTro.Shared
{
	//--------------------------------------------------------------------------------------------------
	/// <summary>
	/// Base class for DateVM and DatetimeVM, which represent a date or date/time value in its own
	/// concrete control within an HTML panel
	/// </summary>
	public abstract partial class DateBaseVM: VM
	{
		public event EventHandler? Changed;
		protected DateTime? _Value = null;
		protected string DatePatternForReflected;
		protected static string DatePatternForFieldDisplay;
		protected string DatePatternForParse;
		//--------------------------------------------------------------------------------------------------
		protected abstract void ShowReflectedDate();
		//--------------------------------------------------------------------------------------------------
		public DateTime? SilentValue { set { DoSilent(() => { _Value = value; ShowValueAsDate(); }); } }
		//--------------------------------------------------------------------------------------------------
		protected abstract void ShowDate(string date);
		//--------------------------------------------------------------------------------------------------
		protected abstract void ShowPlaceholder(bool show); // If null placeholder, also sets value to DateTime.UtcNow
		//--------------------------------------------------------------------------------------------------
		protected void ShowValueAsDate()
		{
			// A null value clears the field instead of showing a date.
			if (_Value == null)
				Clear();
			else
				ShowDate(((DateTime)_Value).ToString(DatePatternForFieldDisplay));
		}
		//--------------------------------------------------------------------------------------------------
		static DateBaseVM()
		{
			// The display pattern is read once per process, so changing the language later does
			// not change it.
			DatePatternForFieldDisplay = Localizer.General.DatePattern;
		}
		//--------------------------------------------------------------------------------------------------
		public DateBaseVM()
		{
			// The reflected pattern depends on whether the user holds role 71. The parse pattern
			// is fixed.
			DatePatternForReflected = Studio.Login.UserData.Has(71) ? "yyMMdd" : "dd-MMMM-yyyy"; // Neo role
			DatePatternForParse = "yyyyMMdd";
		}
		//--------------------------------------------------------------------------------------------------
		public DateTime? Value
		{
			set
			{
				_Value = value;
				Changed?.Invoke();
			}
		}
		//--------------------------------------------------------------------------------------------------
		protected void OnTextChanged(string text)
		{
			// Empty text means no date. Any other text is read in the display or parse pattern,
			// and text that cannot be read also gives no date.
			_Value = text == string.Empty ? null : TryParseDate(text);
			Changed?.Invoke();
		}
	}
}
