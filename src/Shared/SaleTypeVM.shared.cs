namespace EldaTro.Shared
{
	/// <summary>
	/// Base for sale-type filters; subclasses map each multi-choice index to a stored flag.
	/// </summary>
	public abstract class SaleTypeVM : VM
	{
		public IMultiChoiceVM type;
		
		/// <summary>
		/// Entry indices in the type multi-choice, which must match the order of its entries.
		/// </summary>
		protected const int idxRegular = 0;
		protected const int idxConnect = 1;

		protected abstract bool GetValueForIndex(int idx);
		protected abstract void SetValueForIndex(int idx, bool value);

		/// <summary>
		/// Runs once after every index is set, so batched work can be done here.
		/// </summary>
		protected virtual void SetValueFinalize()
		{
		}

		protected override void OnLoad()
		{
			type.SelectionChanged += SelectionChanged;
		}
		
		protected override void OnUnload()
		{
			type.SelectionChanged -= SelectionChanged;
		}

		/// <summary>
		/// The segment the user clicked turns its flag on or off, then the finalize step runs.
		/// </summary>
		private void SelectionChanged()
		{
			int idx = type.SelectedIndex;
			if (idx < idxRegular || idx > idxConnect)
				return;
			SetValueForIndex(idx, !GetValueForIndex(idx));
			SetValueFinalize();
		}

		public void Localize()
		{
			type.Labels = new string[] { Phrases.Lookup("Regular"), Phrases.Lookup("Connect") };
		}
		
		public void ModelToView()
		{
			for (int idx = idxRegular; idx <= idxConnect; idx++)
				type.SetState(idx, GetValueForIndex(idx));
		}

		/// <summary>
		/// The flag of a statement type in a flags value of the options (bit 1 regular, bit 2 connect).
		/// </summary>
		public static bool Passes(StatementType statementType, int flags)
		{
			return (flags & (statementType == StatementType.Connect ? Options.SaleListTypeFlag_Connect : Options.SaleListTypeFlag_Regular)) != 0;
		}
	}
}
