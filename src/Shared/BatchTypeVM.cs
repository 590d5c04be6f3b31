using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
	{
	public class BatchTypeVM : VM
		{
		public ChoiceVM<object>			type;
		public ILabelVM					selectedType;
		public ILabelVM					selectedRights;
		public IImageVM					exclusive;

		public event EventHandler		SelectionChanged;

		/// <summary>
		/// The selection events of this VM carry their sender.
		/// </summary>
		public new delegate void		EventHandler(object sender, EventArgs e);

		/// <summary>
		/// Raised when the type is set.
		/// </summary>
		public event VM.EventHandler	Changed;

		BatchType?						chosen;
		IFieldStatusVM					status;
		Func<BatchTypeVM, bool>			isValid;

		/// <summary>
		/// The batch type: the clicked segment's, else the one set; 0 (no type) until one is set or chosen.
		/// </summary>
		public BatchType				Text
			{
			get { return (type != null ? SelectedBatchType : null) ?? chosen ?? default; }
			set { chosen = value; type?.SetSelectedValue(value); Check(); DoEvent(() => Changed?.Invoke()); }
			}

		/// <summary>
		/// The type's name, "" with no type.
		/// </summary>
		public string					Type										=> Enum.IsDefined(Text) ? Text.ToString() : "";

		/// <summary>
		/// The field the form checks: this VM.
		/// </summary>
		public BatchTypeVM				Field										=> this;

		/// <summary>
		/// Sets the type from its name without raising Changed; "" clears it.
		/// </summary>
		public string					SilentValue									{ set { chosen = Enum.TryParse(value, out BatchType t) ? t : (BatchType?)null; Check(); } }

		/// <summary>
		/// Checks the type with valid now and on each change, and shows the result on status.
		/// </summary>
		public void						AddField(IFieldStatusVM status, Func<BatchTypeVM, bool> valid)
			{
			this.status = status;
			isValid = valid;
			Check();
			}

		void							Check()
			{
			if (status != null && isValid != null)
				status.RevealError = !isValid(this);
			}


		private const int				idxCreativeImage = 0;
		private const int				idxEditorialImage = 1;
		private const int				idxCreativeVideo = 2;
		private const int				idxCreaIlluOrEdiVid = 3;

		public BatchType?				SelectedBatchType											{ [MethodImpl(MethodImplOptions.NoInlining)] get { return type.SelectedChoices.FirstOrDefault() as BatchType?; } }

		public bool						Enabled														{ [MethodImpl(MethodImplOptions.NoInlining)] set {
																																			selectedType.Parent.Enabled				= value;
																																			selectedRights.Parent.Enabled			= value;

																																			Localize();
																																			} }
		public string					Error														{ [MethodImpl(MethodImplOptions.NoInlining)] get { return type.Error; } }
		public bool						HasError													{ [MethodImpl(MethodImplOptions.NoInlining)] get { return type.HasError; } }

		public string					UploadRightsStr												{ [MethodImpl(MethodImplOptions.NoInlining)] get { return SelectedBatchType?.UploadRightsStr; } }
		public bool						UserCanUpload												{ [MethodImpl(MethodImplOptions.NoInlining)] get { return UploadRightsStr == LocStr.CanUpload; } }
		public bool						UserIsExclusive												{ [MethodImpl(MethodImplOptions.NoInlining)] get { return UploadRightsStr == LocStr.CanNotUpload; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void			OnLoad()
			{
			type										= widget<ChoiceVM<object>>		("type");
			selectedType								= widget<ILabelVM>				("selectedType");
			selectedRights								= widget<ILabelVM>				("selectedRights");
			exclusive									= widget<IImageVM>				("exclusive");
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void			OnUnload()
			{
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void						Localize()
			{
			type.LocalizeChoice(idxCreativeImage,		BatchType.CreativeImage.Str);
			type.LocalizeChoice(idxEditorialImage,		BatchType.EditorialImage.Str);
			type.LocalizeChoice(idxCreativeVideo,		BatchType.CreativeVideo.Str);
			type.LocalizeChoice(idxCreaIlluOrEdiVid,	BatchType.CreaIlluOrEdiVid.Str);

			UpdateSelectedLabels();
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void						ModelToView(BatchType batchType)
			{
			type.Choice<IChoiceItemVM>(idxCreativeImage).Selected		= batchType == BatchType.CreativeImage;
			type.Choice<IChoiceItemVM>(idxEditorialImage).Selected		= batchType == BatchType.EditorialImage;
			type.Choice<IChoiceItemVM>(idxCreativeVideo).Selected		= batchType == BatchType.CreativeVideo;
			type.Choice<IChoiceItemVM>(idxCreaIlluOrEdiVid).Selected	= batchType == BatchType.CreaIlluOrEdiVid;
			type.SelectionChanged		+= TypeSelect_SelectionChanged;

#if DEVELOP || DEBUG
			exclusive.View.Hidden		= false;
#endif
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void					TypeSelect_SelectionChanged()
			{
			UpdateSelectedLabels();

			SelectionChanged?.Invoke(this, EventArgs.Empty);
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void					UpdateSelectedLabels()
			{
			string typeStr = type.SelectedChoices.FirstOrDefault() is BatchType batchType ? batchType.Str : null;

			if (typeStr == null)
				{
				selectedType.Text				= LocStr.NoBatchType;
				selectedRights.Text				= "";
				exclusive.Visible				= false;
				}
			else
				{
				selectedType.Text				= typeStr;
				selectedType.Attr("style", "color: #F2284A;");
				selectedRights.Attr("style", SelectedBatchType.UploadRightsColor == LocStr.Green ? "color: #007CBA;" : "color: #9ebdd2;");
				exclusive.Visible				= SelectedBatchType.UploadRightsStr == LocStr.CanNotUpload;
				selectedRights.Text				= SelectedBatchType.UploadRightsStr;
				}
			}
		}
	}
