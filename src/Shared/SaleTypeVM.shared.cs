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
		}
		
		protected override void OnUnload()
		{
		}

		private void SelectionChanged()
		{
		}

		public void Localize()
		{
		}
		
		public void ModelToView()
		{
		}
	}
}
