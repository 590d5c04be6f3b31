namespace EldaTro.Shared
{
	// a CheckBoxVM-based field in the inspector
	// manages a control+status and tracks changes (only then performs expensive UI updates)

	// these UI controls are used: 
	// - Field   (also see Enable() that sets its enabled state)
	// - Status
	// - Label and Info       (handled by base class, see DigestField.HasChanged)
	// - DigestField.HasChanged = true to force relabel single/multi value UI field

	public class UICheckBoxField : UIField
	{
		/// <summary>
		/// Nullable so that a state where no value has been shown yet can differ from both true and
		/// false.
		/// </summary>
		protected bool? LastValue;

		/// <summary>
		/// Field must hold an ICheckBoxVM, or this cast throws.
		/// </summary>
		protected ICheckBoxVM CheckBoxField { get { return (ICheckBoxVM)Field; } }

		protected bool Value { get { return CheckBoxField.value; } }

		protected override object GenericValue { get { return Value; } }

		/// <summary>
		/// Digest must be a DigestBool, or this cast throws.
		/// </summary>
		protected DigestBool DigestField { get { return (DigestBool)Digest; } }

		protected override void SetLabelText()
		{
		}

		/// <summary>
		/// For check boxes the placeholder becomes the box's own title.
		/// </summary>
		protected override string Placeholder { set { CheckBoxField.title = value; } }

		protected override bool Multiple { get { return DigestField.Multiple; } }

		public override void OnLoad()
		{
		}

		public override void OnUnload()
		{
		}

		protected override void Init(ThrottleReason reason)
		{
		}

		/// <summary>
		/// Overridden because a check box has no text to type, so changes are handled here rather
		/// than through the text save delay.
		/// </summary>
		protected override void Changed()
		{
		}
		
		protected override void LostFocus()
		{
		}
	}
}
