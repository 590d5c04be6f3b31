/*
 * Preview pane for assets. It renders the selection's info page through AssetPreview and sends
 * each new selection, as an AssetDigest, to the asset edit form. While active it watches
 * App.CUR.Assets and rebuilds the preview when that collection changes. Links on the page can run
 * asset grid commands on the selection.
 */
using System;

using Xamarin.Mac;

namespace EldaTro.Shared
{
  public class AssetPreviewVM : PreviewVM<Asset>
  {
    /// <summary>
    /// Optional; when it is not set, selection changes update only the preview.
    /// </summary>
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
        case "AssetGridCommand":
          // The parameter is the command's number; a parameter that does not parse as an integer
          // runs nothing.
          if (int.TryParse(param, out int command))
            AssetGrid.CommandExec((AssetGridCommand)command, SelectedItems);
          break;
      }
    }

    /// <summary>
    /// The info and stats of one asset, or the summary of several.
    /// </summary>
    protected override string GetInfoString(System.Collections.Generic.IList<Asset> items)
    {
      var html = new System.Text.StringBuilder();
      if (items == null || items.Count == 0)
        return "";

      if (items.Count == 1)
      {
        AssetPreview.AppendSingleInfo(html, items[0]);
        AssetPreview.AppendSingleStats(html, items[0]);
      }
      else
      {
        AssetPreview.AppendMultiInfo(html, items);
        AssetPreview.AppendMultiStats(html, items);
      }
      return html.ToString();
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
      App.CUR.Assets.CollectionChanged += Assets_CollectionChanged;
    }

    public override void OnDeactivate()
    {
      base.OnDeactivate();
      App.CUR.Assets.CollectionChanged -= Assets_CollectionChanged;
    }

    /// <summary>
    /// The preview shows the selected assets, and the edit form edits them.
    /// </summary>
    public override void SelectionChanged(System.Collections.Generic.IList<Asset> selectedItems)
    {
      base.SelectionChanged(selectedItems);
      // The form gets a digest built from the same list that the base has just stored.
      ItemsEditShow(ThrottleReason.ModelToView, new AssetDigest(selectedItems), null);
    }
    #endregion

    /// <summary>
    /// Calls the base SelectionChanged rather than this override, so only the preview is rebuilt
    /// and the edit form is left as it is. The call is moved to the main thread whichever thread
    /// raised the event.
    /// </summary>
    void Assets_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
      // A change of the shown assets shows them again.
      if (SelectedItems != null)
        Env.Platform.InvokeOnMainThread(() => base.SelectionChanged(SelectedItems));
    }


    private void ItemsEditShow(ThrottleReason reason, AssetDigest digest, Guid? token)
    {
      assetsFormVM?.ModelToView(reason, digest, token);
    }
  }
}
