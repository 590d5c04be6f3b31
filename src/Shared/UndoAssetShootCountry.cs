/*
 * An undoable change of the shooting country. When an asset's country before the change differs
 * from the new value, its shooting positions are cleared, both after doing and after undoing.
 */
namespace EldaTro.Shared
{
	public partial class UndoAssetShootCountry : UndoAssetField<Country>
	{
		protected Country LastShootCountry;

		protected override int FieldNameRscID { get { return 7519; } }

		protected override Country GetValue(Asset record) { return record.ShootCountry; }

		protected override void SetValue(Asset record, Country value) { record.ShootCountry = value; }

		protected override void PostDo(Asset changedAsset)
		{
			// clear country positions if needed

			Country lastCountry = OrigValues[changedAsset.ID];
			if (lastCountry != Value)
				changedAsset.ShootingPos = null;
		}

		protected override void PostUndo(Asset changedAsset)
		{
			// clear country positions if needed

			Country lastCountry = OrigValues[changedAsset.ID];
			if (lastCountry != Value)
				changedAsset.ShootingPos = null;
		}
	}
}
