using System;
using System.Collections.Generic;

namespace EldaTro.Shared
{
	/// <summary>
	/// View model for the export dialog; options are read from the check boxes and choices below.
	/// </summary>
	public class ExportFormVM : VM
	{
		protected ExportType Type;

		/// <summary>
		/// A null value means every item is exported, not just a selection.
		/// </summary>
		protected IEnumerable<PersistableObject> Items; // null if everything

		public IPanelVM panel;
		public ILabelVM _whatToExport;
		public ILabelVM filesWritten;
		public IButtonVM cancel;
		public IButtonVM ok;

		public ICheckBoxVM assetExport;
		public ICheckBoxVM releaseExport;
		public ICheckBoxVM batchExport;
		public ICheckBoxVM termExport;
		public ICheckBoxVM boardExport;
		public ICheckBoxVM statementExport;
		public ICheckBoxVM saleExport;
		public ICheckBoxVM activityExport;

		public IImageVM assetIcon;
		public IImageVM releaseIcon;
		public IImageVM batchIcon;
		public IImageVM termIcon;
		public IImageVM boardIcon;
		public IImageVM statementIcon;
		public IImageVM saleIcon;

		public ICheckBoxVM assetGeneral;
		public ICheckBoxVM assetCollections;
		public ICheckBoxVM assetPaths;
		public ICheckBoxVM assetMetrics;
		public ICheckBoxVM assetVideo;
		public ICheckBoxVM assetIptc;
		public ICheckBoxVM assetStats;
		public ICheckBoxVM assetMoreStats;
		public ICheckBoxVM assetReleases;
		public ICheckBoxVM assetKeywords;

		public ICheckBoxVM releaseGeneral;
		public ICheckBoxVM releasePaths;

		public ICheckBoxVM batchGeneral;
		public ICheckBoxVM batchPaths;
		public ICheckBoxVM batchStats;
		public ICheckBoxVM batchMoreStats;

		public ICheckBoxVM termGeneral;
		public ICheckBoxVM termStats;
		public ICheckBoxVM termMoreStats;

		public ICheckBoxVM boardGeneral;
		public ICheckBoxVM boardStats;
		public ICheckBoxVM boardMoreStats;

		public ICheckBoxVM statementGeneral;
		public ICheckBoxVM statementStats;
		public ICheckBoxVM statementMoreStats;

		public ICheckBoxVM saleGeneral;
		public ICheckBoxVM salePaths;

		public IChoiceVM what;
		public IChoiceVM format;

		public event EventHandler Done;

		/// <summary>
		/// Index values of the "what" choice; these must match the order of its entries.
		/// </summary>
		protected const int What_SEL = 0;
		protected const int What_ALL = 1;

		/// <summary>
		/// Index values of the "format" choice; these must match the order of its entries.
		/// </summary>
		protected const int Format_CSV = 0;
		protected const int Format_TSV = 1;

		protected override void OnLoad()
		{
		}
		
		protected override void OnUnload()
		{
		}

		protected ExportFormat SelectedFormat { get; }
		protected List<ICheckBoxVM> TypeCheckboxes { get; }

		protected int TypeSelectCount { get; }

		protected bool ForceExportAllItems { get; }

		/// <summary>
		/// Fills the dialog for one export type and an optional item list, where null stands for
		/// all items.
		/// </summary>
		public void ModelToView(ExportType type, IEnumerable<PersistableObject> items)
		{
		}

		private void UpdateEnableStates()
		{
		}

		private void Ok_Clicked()
		{
		}
	}
}
