namespace EldaTro.Shared
{
	public partial class SaleListTypeVM : SaleTypeVM
	{
		/// <summary>
		/// Called once per index, and SetValueFinalize follows after all indices are set.
		/// </summary>
		protected override void SetValueForIndex(int idx, bool value)
		{
		}

		protected override void SetValueFinalize()
		{
		}
	}
}
