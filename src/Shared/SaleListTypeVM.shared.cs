/*
 * Stores the two sale-list type segments as option flags: index idxConnect maps to the connect
 * flag, and every other index maps to the regular flag.
 */
namespace EldaTro.Shared
{
	public partial class SaleListTypeVM : SaleTypeVM
	{
		protected override void SetValueForIndex(int idx, bool value)
		{
			App.CUR.Options.SetSaleListTypeFlag(value, idx == idxConnect ? Options.SaleListTypeFlag_Connect : Options.SaleListTypeFlag_Regular);
		}

		protected override bool GetValueForIndex(int idx)
		{
			return (App.CUR.Options.SaleListTypeFlags & (idx == idxConnect ? Options.SaleListTypeFlag_Connect : Options.SaleListTypeFlag_Regular)) != 0;
		}

		protected override void SetValueFinalize()
		{
		}
	}
}
