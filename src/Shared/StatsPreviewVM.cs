using System.Runtime.CompilerServices;
using System.Collections.Specialized;

namespace EldaTro.Shared
{
	/// <summary>
	/// Sales statistics preview for assets, split by sale type.
	/// </summary>
	public class StatsPreviewVM : PreviewVM<Asset>
	{
		#region VIEW MODELS

		// Controls

		public IMultiChoiceVM typeSegments;

		// View Models

		protected StatsSaleTypeVM TypeSelector;

		#endregion
		#region DATA TYPES

		protected override ViewSectionID ViewSectionID => ViewSectionID.stats_preview;

		#endregion
		#region VIEW SUPPORT

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void ExecAction(string action,string param)
		{
			// Has no actions of its own; every action goes to the base class.
			switch(action)
			{
				default:
					base.ExecAction(action,param);
					break;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Assets_CollectionChanged(object sender,NotifyCollectionChangedEventArgs e)
		{}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Sales_CollectionChanged(object sender,NotifyCollectionChangedEventArgs e)
		{}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnLoad()
		{}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnUnload()
		{}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnActivate()
		{}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnDeactivate()
		{}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Type_Changed()
		{}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnModeChanged(PreviewMode mode)
		{
			// Mode changes are passed straight to SetMode.
			SetMode(mode);
		}
	}
	#endregion
}
