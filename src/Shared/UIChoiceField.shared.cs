using System.Collections.Generic;

namespace EldaTro.Shared
{
	// a ChoiceVM-based field in the inspector
	// manages a control+status and tracks changes (only then performs expensive UI updates)

	// these UI controls are used: 
	// - Field   (also see Enable() that sets its enabled state)
	// - Status
	// - Label and Info       (handled by base class, see DigestField.HasChanged)
	// - DigestField.HasChanged = true to force relabel single/multi value UI field

	public class UIChoiceField : UIField
	{
		/// <summary>
		/// Last index shown, used to spot real changes before doing expensive UI updates.
		/// </summary>
		protected int LastValue;

		/// <summary>
		/// Field must hold an IChoiceVM, or this cast throws.
		/// </summary>
		protected IChoiceVM ChoiceField { get { return (IChoiceVM)Field; } }

		protected int Value { get { return ChoiceField.idx; } }

		protected override object GenericValue { get { return Value; } }

		/// <summary>
		/// Digest must be a DigestMulti&lt;int&gt;, or this cast throws.
		/// </summary>
		protected DigestMulti<int> DigestField { get { return (DigestMulti<int>)Digest; } }

		protected override bool Multiple { get { return DigestField.Multiple; } }

		protected override bool AllowCopyToClipboard { get { return true; } }

		/// <summary>
		/// Falls back to an empty string so that a choice with no value is never copied as null.
		/// </summary>
		protected override string TextForClipbloard { get { return ChoiceField.value ?? ""; } }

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
		/// Writes the chosen index to each of the given assets.
		/// </summary>
		protected override void SaveChange(List<Asset> assets)
		{
		}
	}
}
