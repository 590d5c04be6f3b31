using System.Collections.Generic;

namespace EldaTro.Shared
{
	/// <summary>
	/// Base class for an editable inspector field that reflects a digest over the selected assets
	/// and saves edits back.
	/// </summary>
	public partial class UIField
	{
		/// <summary>
		/// Text edits are held this long before saving, so typing does not save on each keystroke.
		/// </summary>
		private const int TimeBeforeTextSaves = 1000; // ms

		public FieldDef FieldDef;
		
		// the UI controls-- it's quite possible that SOME of these are null in which case methods won't crash but just skip null controls

		public IControlVM Field;   // subclass are expected to also define a XXXField property or a better-named property for this one
		
		public ILabelVM Label;    // [field name] label
		
		public IFieldStatusVM Status;  // set aux/id/auto-aux button
		
		public ILabelVM Info;     // grey info text after or below the [field name]
		
		protected object Digest;

		protected SmartDelay Delay;

		protected string MultipleValuesLabel;

		/// <summary>
		/// Current control value, boxed so the base class can handle every field type.
		/// </summary>
		protected virtual object GenericValue => null;

		/// <summary>
		/// True when the selected assets hold differing values for this field.
		/// </summary>
		protected virtual bool Multiple { get { return (Digest as DigestBool)?.Multiple ?? false; } }

		protected virtual void Init(ThrottleReason reason) { }

		protected virtual void SetLabelText()
		{
		}

		/// <summary>
		/// Writes the current value to the given assets; the base version does nothing.
		/// </summary>
		protected virtual void SaveChange(List<Asset> assets)
		{
		}

		protected virtual void SetInfoText()
		{
		}

		protected virtual bool Visible { set {}}
		
		protected virtual string Placeholder { set {}}
		
		protected virtual string BackgroundColor { set {}}
		
		protected virtual bool AllowCopyToClipboard { get { return false; } }

		/// <summary>
		/// Used only when AllowCopyToClipboard is true.
		/// </summary>
		protected virtual string TextForClipbloard { get { return null; } }

		public UIField()
		{
		}

		protected void UpdateUI()
		{
		}

		protected virtual void Changed()
		{
		}

		protected virtual void LostFocus()
		{
		}

		public virtual void OnLoad()
		{
		}

		public virtual void OnUnload()
		{
		}

		/// <summary>
		/// Rebinds the field to a new digest; the reason lets subclasses skip needless updates.
		/// </summary>
		public void ModelToView(ThrottleReason reason, AssetDigest digest)
		{
		}

		public void Localize()
		{
		}

		public virtual void Enable(bool enable)
		{
		}

		private void Status_Clicked()
		{
		}

		/// <summary>
		/// The field's control.
		/// </summary>
		protected IControlVM C => Field;

		/// <summary>
		/// The asset field this control edits.
		/// </summary>
		protected FieldDef field => FieldDef;

		/// <summary>
		/// This field, as the info text helpers name it.
		/// </summary>
		protected UIField AssetField => this;

		/// <summary>
		/// True when no asset gave a value for this field.
		/// </summary>
		public bool IsEmpty => Digest == null || (Digest is DigestBool b && b.TrueCount + b.FalseCount == 0);

		/// <summary>
		/// The info text of a field whose values are properties of the assets: the multiple-values
		/// label when they differ.
		/// </summary>
		protected void SetInfoTextForProps()
		{
			if (Info != null)
				Info.Text = Multiple ? MultipleValuesLabel ?? "" : "";
		}

		/// <summary>
		/// The info text of a field whose values can be unset: the multiple-values label when they
		/// differ and some are set.
		/// </summary>
		protected void SetInfoTextForValues(bool isEmpty, System.Func<object, bool> hasValue)
		{
			if (Info != null)
				Info.Text = !isEmpty && Multiple ? MultipleValuesLabel ?? "" : "";
		}
	}
}
