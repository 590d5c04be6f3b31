using System.Collections.Generic;

namespace EldaTro.Shared
{
	// a ComboBoxVM-based field in the inspector
	// manages a control+status and tracks changes (only then performs expensive UI updates)

	// these UI controls are used: 
	// - Field   (also see Enable() that sets its enabled state)
	// - Status
	// - Label and Info       (handled by base class, see DigestField.HasChanged)
	// - DigestField.HasChanged = true to force relabel single/multi value UI field

	public class UIComboField : UIField
	{
		/// <summary>
		/// Last text shown, used to spot real changes before doing expensive UI updates.
		/// </summary>
		protected string LastValue;

		/// <summary>
		/// Field must hold an IComboBoxVM, or this cast throws.
		/// </summary>
		protected IComboBoxVM ComboField { get { return (IComboBoxVM)Field; } }

		protected string Value { get { return ComboField.value; } }

		protected override object GenericValue { get { return Value; } }

		/// <summary>
		/// Falls back to an empty string when the combo box has no value.
		/// </summary>
		protected override string TextForClipbloard { get { return ComboField.value ?? ""; } }

		/// <summary>
		/// Digest must be a DigestMulti&lt;string&gt;, or this cast throws.
		/// </summary>
		protected DigestMulti<string> DigestField { get { return (DigestMulti<string>)Digest; } }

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
		/// Writes the combo box text to each of the given assets.
		/// </summary>
		protected override void SaveChange(List<Asset> assets)
		{
		}
	}
}
