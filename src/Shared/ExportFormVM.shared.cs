using System;
using System.Collections.Generic;
using System.Linq;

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
			// The formats in Format_CSV, Format_TSV order, named by the format itself, after the
			// choice's placeholder the platform's window put in.
			format.AddItem(nameof(ExportFormat.csv).ToUpperInvariant(), ExportFormat.csv);
			format.AddItem(nameof(ExportFormat.tsv).ToUpperInvariant(), ExportFormat.tsv);
			ok.Clicked += Ok_Clicked;
			cancel.Clicked += Cancel_Clicked;
			what.SelectionChanged += UpdateEnableStates;
			foreach (var (checkBox, _, _) in GroupCheckboxes)
				checkBox.Changed += UpdateEnableStates;
		}
		
		protected override void OnUnload()
		{
			ok.Clicked -= Ok_Clicked;
			cancel.Clicked -= Cancel_Clicked;
			what.SelectionChanged -= UpdateEnableStates;
			foreach (var (checkBox, _, _) in GroupCheckboxes)
				checkBox.Changed -= UpdateEnableStates;
		}

		protected ExportFormat SelectedFormat => format.SelectedIndex == Format_TSV ? ExportFormat.tsv : ExportFormat.csv;
		protected List<ICheckBoxVM> TypeCheckboxes => new List<ICheckBoxVM> { assetExport, releaseExport, batchExport, termExport, boardExport, statementExport, saleExport, activityExport };

		protected int TypeSelectCount => TypeCheckboxes.Count(c => c.Checked);

		/// <summary>
		/// With no items given there is no selection: everything is exported.
		/// </summary>
		protected bool ForceExportAllItems => Items == null;

		/// <summary>
		/// The settings the form's choices are kept in.
		/// </summary>
		protected static Export Settings => App.CUR.Admin.Export ??= new Export();

		/// <summary>
		/// Each export-type check box with its type and its Export switch bit, in TypeCheckboxes order.
		/// </summary>
		protected (ICheckBoxVM checkBox, ExportType type, long group)[] TypeChoices => new[] {
			(assetExport, ExportType.Asset, Export.Group_Asset_Export),
			(releaseExport, ExportType.Release, Export.Group_Release_Export),
			(batchExport, ExportType.Batch, Export.Group_Batch_Export),
			(termExport, ExportType.Term, Export.Group_Term_Export),
			(boardExport, ExportType.Board, Export.Group_Board_Export),
			(statementExport, ExportType.Statement, Export.Group_Statement_Export),
			(saleExport, ExportType.Sale, Export.Group_Sale_Export),
			(activityExport, ExportType.Activity, Export.Group_Activity_Export),
		};

		/// <summary>
		/// Each column-group check box with its export type and its Export group bit.
		/// </summary>
		protected (ICheckBoxVM checkBox, ExportType type, long group)[] ColumnChoices => new[] {
			(assetGeneral, ExportType.Asset, Export.Group_Asset_General), (assetCollections, ExportType.Asset, Export.Group_Asset_Collections),
			(assetPaths, ExportType.Asset, Export.Group_Asset_Paths), (assetMetrics, ExportType.Asset, Export.Group_Asset_Metrics),
			(assetVideo, ExportType.Asset, Export.Group_Asset_Video), (assetIptc, ExportType.Asset, Export.Group_Asset_Iptc),
			(assetStats, ExportType.Asset, Export.Group_Asset_Stats), (assetMoreStats, ExportType.Asset, Export.Group_Asset_MoreStats),
			(assetReleases, ExportType.Asset, Export.Group_Asset_Releases), (assetKeywords, ExportType.Asset, Export.Group_Asset_Keywords),
			(releaseGeneral, ExportType.Release, Export.Group_Release_General), (releasePaths, ExportType.Release, Export.Group_Release_Paths),
			(batchGeneral, ExportType.Batch, Export.Group_Batch_General), (batchPaths, ExportType.Batch, Export.Group_Batch_Paths),
			(batchStats, ExportType.Batch, Export.Group_Batch_Stats), (batchMoreStats, ExportType.Batch, Export.Group_Batch_MoreStats),
			(termGeneral, ExportType.Term, Export.Group_Term_General), (termStats, ExportType.Term, Export.Group_Term_Stats),
			(termMoreStats, ExportType.Term, Export.Group_Term_MoreStats),
			(boardGeneral, ExportType.Board, Export.Group_Board_General), (boardStats, ExportType.Board, Export.Group_Board_Stats),
			(boardMoreStats, ExportType.Board, Export.Group_Board_MoreStats),
			(statementGeneral, ExportType.Statement, Export.Group_Statement_General), (statementStats, ExportType.Statement, Export.Group_Statement_Stats),
			(statementMoreStats, ExportType.Statement, Export.Group_Statement_MoreStats),
			(saleGeneral, ExportType.Sale, Export.Group_Sale_General), (salePaths, ExportType.Sale, Export.Group_Sale_Paths),
		};

		/// <summary>
		/// Every check box of the form with the Export group bit it stands for.
		/// </summary>
		protected (ICheckBoxVM checkBox, ExportType type, long group)[] GroupCheckboxes => TypeChoices.Concat(ColumnChoices).ToArray();

		/// <summary>
		/// The Export type whose rows a chosen export type writes: the history grid's rows are
		/// history items, which the activity switch stands for.
		/// </summary>
		protected static ExportType ChoiceOf(ExportType type) => type == ExportType.History ? ExportType.Activity : type;

		/// <summary>
		/// The paths of the files the last OK wrote.
		/// </summary>
		public List<string> FilesWritten { get; } = new List<string>();

		/// <summary>
		/// Fills the dialog for one export type and an optional item list, where null stands for
		/// all items.
		/// </summary>
		public void ModelToView(ExportType type, IEnumerable<PersistableObject> items)
		{
			Type = type;
			Items = items;
			DoSilent(() =>
			{
				// The remembered groups check their boxes; a form opened for one type exports
				// just that type.
				foreach (var (checkBox, _, group) in GroupCheckboxes)
					checkBox.Checked = Settings.IsGroupWanted(group);
				if (type != ExportType.Any)
					foreach (var (checkBox, choiceType, _) in TypeChoices)
						checkBox.Checked = choiceType == ChoiceOf(type);
				format.SelectedIndex = Settings.ExportFormat == ExportFormat.tsv ? Format_TSV : Format_CSV;
				what.SelectedIndex = ForceExportAllItems ? What_ALL : What_SEL;
			});
			filesWritten.Text = "";
			UpdateEnableStates();
		}

		private void UpdateEnableStates()
		{
			// A form opened for one type offers no other; the groups follow their type's switch.
			foreach (var (checkBox, choiceType, _) in TypeChoices)
				checkBox.Enabled = Type == ExportType.Any || choiceType == ChoiceOf(Type);
			foreach (var (checkBox, type, _) in ColumnChoices)
				checkBox.Enabled = TypeChoices.Any(t => t.type == type && t.checkBox.Checked);
			ok.Enabled = TypeSelectCount > 0;
		}

		private void Ok_Clicked()
		{
			// The choices are remembered with the account.
			foreach (var (checkBox, _, group) in GroupCheckboxes)
				Settings.SetGroupWanted(group, checkBox.Checked);
			Settings.ExportFormat = SelectedFormat;
			App.CUR.Admin.Persist();

			FilesWritten.Clear();
			var items = what.SelectedIndex == What_SEL && !ForceExportAllItems ? Items : null;
			foreach (var (checkBox, choiceType, _) in TypeChoices)
			{
				if (!checkBox.Checked)
					continue;
				ExportType exportType = Type == ExportType.History ? Type : choiceType;
				string path = AskForFile(exportType);
				// A cancelled save panel writes nothing.
				if (path == null)
					continue;
				Settings.WriteExportFile(path, exportType, items);
				FilesWritten.Add(path);
				App.CUR.Admin.LastPathExport = System.IO.Path.GetDirectoryName(path);
			}
			if (FilesWritten.Count > 0)
				App.CUR.Admin.Persist();
			filesWritten.Text = string.Join(Environment.NewLine, FilesWritten);
		}

		private void Cancel_Clicked()
		{
			Done?.Invoke();
		}

		/// <summary>
		/// Asks where to write the export of the type, starting in the folder of the last export;
		/// null when the user cancels.
		/// </summary>
		protected string AskForFile(ExportType type)
		{
			string extension = SelectedFormat.ToString();
			var panel = new AppKit.NSSavePanel {
				NameFieldStringValue = type + "." + extension,
				AllowedFileTypes = new[] { extension },
				CanCreateDirectories = true,
			};
			string folder = App.CUR.Admin.LastPathExport;
			if (!string.IsNullOrEmpty(folder) && System.IO.Directory.Exists(folder))
				panel.DirectoryUrl = Foundation.NSUrl.FromFilename(folder);
			return panel.RunModal() == (nint)(long)AppKit.NSModalResponse.OK ? panel.Url?.Path : null;
		}
	}
}
