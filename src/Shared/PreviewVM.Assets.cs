using System;

using Xamarin.Mac;

namespace EldaTro.Shared
{
  /// <summary>
  /// Preview for assets, linking the edit form and data grid to the preview.
  /// </summary>
  public class AssetPreviewVM : PreviewVM<Asset>
  {
    public AssetsFormVM assetsFormVM;
    public IDataGridVM<Asset> DataGridVM;

    #region Internal API

    protected override ViewSectionID ViewSectionID
    {
      get { return ViewSectionID.PreviewAssets; }
    }

    protected override void ExecAction(string action, string param)
    {
      switch (action)
      {
      }
    }

    /// <summary>
    /// Assets have no charts of their own.
    /// </summary>
    protected override string GetChartsString(System.Collections.Generic.IList<Asset> items)
    {
      return "";
    }

    protected override void OnSliderChanged(int value)
    {
    }

    #endregion

    #region External API

    public AssetPreviewVM()
    {
    }

    public override void OnActivate()
    {
      base.OnActivate();
    }

    public override void OnDeactivate()
    {
      base.OnDeactivate();
    }
    #endregion

    void Assets_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
    }


    private void ItemsEditShow(ThrottleReason reason, AssetDigest digest, Guid? token)
    {
    }
  }
}
