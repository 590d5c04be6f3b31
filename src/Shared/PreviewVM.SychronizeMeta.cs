using System.IO;

using Path = System.IO.Path;

using Xamarin.Mac;
using CoreGraphics;

using EldaTro;
using EldaTro.Shared;

namespace EldaTro.Shared
{
  /// <summary>
  /// Preview for assets in the metadata synchronize view; its action dispatcher and activation
  /// hooks add nothing beyond the base yet.
  /// </summary>
  public class SyncPreviewVM : PreviewVM<Asset>
  {
    protected override ViewSectionID ViewSectionID
    {
      get { return ViewSectionID.PreviewSynchMeta; }
    }

    /// <summary>
    /// Not subscribed anywhere in this class, so it never runs.
    /// </summary>
    void Thumbs_ActionChanged(string action)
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

    /// <summary>
    /// No charts in this preview.
    /// </summary>
    protected override string GetChartsString(System.Collections.Generic.IList<Asset> items)
    {
      return "";
    }

    /// <summary>
    /// The sync's result: the last sync, the portfolio it fetched, the reviews, the batches waiting
    /// for reviews and the latest views and interactions.
    /// </summary>
    protected override string GetInfoString(System.Collections.Generic.IList<Asset> items)
    {
      var html = new System.Text.StringBuilder();
      SyncPreview.AppendHTML(html, ViewSectionID, PreviewMode.Info, PreviewSizeID.InfoSingle);
      return html.ToString();
    }

    protected override void ExecAction(string action, string param)
    {
      switch (action)
      {
      }
    }

    public SyncPreviewVM()
    {
    }
  }
}
