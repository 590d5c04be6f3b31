/*
 * Generic base of the preview panes. A subclass supplies the section ID, the info and chart HTML,
 * and the handling of page links, and this class routes selection, mode and slider changes to
 * them. SelectionChanged stores the items and marks the model changed. The info throttler then
 * calls ItemsInfoStatsPrepare, which wraps GetInfoString's body with PreviewPage.Wrap and caches
 * it, and ItemsInfoStatsShow points the info browser at the result through
 * AppSettings.GetResourcePath. UpdatePreview sends each mode to its own throttler or to
 * OnSliderChanged. OnActivate must run before UpdatePreviewThrottled, since it creates the event
 * throttler that method uses.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;

using Xamarin.Mac;
using ColorMine.ColorSpaces;

namespace EldaTro.Shared
{
  public abstract class PreviewVM<T> : VM
    where T : class
  {
    #region Public VM Elements

    /// <summary>
    /// When set, OnLoad hands it to ModeSelector as the control that picks the mode.
    /// </summary>
    public ChoiceVM<object> modeSegments;
    public ISliderVM slider;
    public WebBrowserVM webBrowser_Info;
    public WebBrowserVM webBrowser_Charts;
    public ITabContainerVM previewSelector;

    #endregion

    #region Private and Protected Elements

    public bool AlwaysShowSlider;
    /// <summary>
    /// The last wrapped info page. It is reused while the model is unchanged, and
    /// Phrases_LanguageChanged clears it.
    /// </summary>
    protected string webBrowser_Info_Cache;

    /// <summary>
    /// Null until the first SelectionChanged; while it is null, page links do nothing and the
    /// slider range is left alone.
    /// </summary>
    protected IList<T> SelectedItems;
    protected PreviewModeSelectorVM ModeSelector;

    /// <summary>
    /// The info and charts throttlers turn items into a page string, while the edit throttler hands
    /// the items to OnEditSelectionChanged.
    /// </summary>
    protected ItemThrottler<T, string> ItemsInfoStatsThrottler;
    protected ItemThrottler<T, string> ItemsChartsThrottler;
    protected ItemThrottler<T> ItemsEditThrottler;

    /// <summary>
    /// Created anew by each OnActivate call and null before the first one.
    /// </summary>
    EventThrottler PreviewEventThrottler;

    protected bool IsActive;
    #endregion

    #region Optional overrides

    protected bool MultiSelected
    {
      get { return SelectedItems != null && SelectedItems.Count > 1; }
    }

    protected virtual void OnEditSelectionChanged(IList<T> selectedItems) { }
    protected virtual void OnSliderChanged(int value) { }
    protected virtual void OnModeChanged(PreviewMode mode) { }

    /// <summary>
    /// The info pane's HTML body for the items (none, one or several); empty by default.
    /// </summary>
    protected virtual string GetInfoString(IList<T> items) { return ""; }

    #endregion

    #region Object Specific Elements

    /// <summary>
    /// The base constructor reads this for ModeSelector before the subclass constructor runs, so it
    /// must return a value that needs no instance state.
    /// </summary>
    protected abstract ViewSectionID ViewSectionID { get; }

    protected abstract string GetChartsString(IList<T> items);

    protected abstract void ExecAction(string action, string param);

    #endregion

    #region External API

    public void SetPreviewMode(PreviewMode mode)
    {
      ModeSelector.Mode = mode;
    }

    /// <summary>
    /// A null cache makes the next ItemsInfoStatsPrepare build the page again, even while the model
    /// flag is clear.
    /// </summary>
    void Phrases_LanguageChanged()
    {
      webBrowser_Info_Cache = null;
    }

    public void UpdatePreviewThrottled(ThrottleReason reason, Guid? token = null)
    {
      PreviewEventThrottler.Enqueue((r1, r2) => UpdatePreview(r1), reason);
    }

    void ModeSelectorVM_Changed()
    {
      SetMode();
    }

    void ItemsInfoStatsShow(ThrottleReason reason, string html, Guid? token)
    {
      if (webBrowser_Info == null) return;
      webBrowser_Info.Url = AppSettings.GetResourcePath(html);
    }

    void ItemsChartsShow(ThrottleReason reason, string json, Guid? token = null)
    {
      if (webBrowser_Charts == null) return;
      webBrowser_Charts.Url = AppSettings.GetResourcePath(json);
    }

    public void ToggleEditMode()
    {
    }

    public void SetEditMode()
    {
    }

    protected override void OnLoad()
    {
      // Page actions and script events come back from the browsers; the mode and the slider
      // redraw the preview.
      if (webBrowser_Info != null)
      {
        webBrowser_Info.Navigating += WebBrowser_ActionClicked;
        webBrowser_Info.ScriptEvent += WebBrowserVM_Stats_ScriptEvent;
      }
      if (webBrowser_Charts != null)
        webBrowser_Charts.Navigating += WebBrowser_ActionClicked;
      if (slider != null)
        slider.Changed += SliderVM_Changed;
      ModeSelector.Changed += ModeSelectorVM_Changed;
      // The pane's mode segments choose the preview's mode.
      if (modeSegments != null)
      {
        ModeSelector.Choice = modeSegments;
        ModeSelector.Load();
      }
    }

    protected override void OnUnload()
    {
      if (webBrowser_Info != null)
      {
        webBrowser_Info.Navigating -= WebBrowser_ActionClicked;
        webBrowser_Info.ScriptEvent -= WebBrowserVM_Stats_ScriptEvent;
      }
      if (webBrowser_Charts != null)
        webBrowser_Charts.Navigating -= WebBrowser_ActionClicked;
      if (slider != null)
        slider.Changed -= SliderVM_Changed;
      ModeSelector.Changed -= ModeSelectorVM_Changed;
      if (modeSegments != null)
        ModeSelector.Unload();
      // Stops any hover loop so that its timer no longer fires after unload.
      Loop(null, 0);
    }

    /// <summary>
    /// ModelChanged is not set here, so activation shows the cached page when one exists and builds
    /// a page only when none does.
    /// </summary>
    public virtual void OnActivate()
    {
      PreviewEventThrottler = new EventThrottler(UIInvoke);
      ItemsInfoStatsThrottler.Reason = ThrottleReason.ModelToView;
      ItemsInfoStatsThrottler.Invoke();
    }

    public virtual void OnDeactivate()
    {
    }

    public virtual void SelectionChanged(IList<T> selectedItems)
    {
      SelectedItems = selectedItems;

      // Marking the model changed makes ItemsInfoStatsPrepare skip the cache and build the page
      // for the new items.
      ItemsInfoStatsThrottler.ModelChanged = true;
      ItemsInfoStatsThrottler.Reason = ThrottleReason.ModelToView;
      ItemsInfoStatsThrottler.Invoke();
    }


    #endregion

    #region Internal API

    PreviewSizeID PreviewSizeID
    {
      // The cast goes by numeric value, so each PreviewMode maps to the PreviewSizeID with the
      // same number.
      get { return (PreviewSizeID)ModeSelector.Mode; }
    }

    /// <summary>
    /// The tab index equals the mode's numeric value, so tab order must follow the PreviewMode
    /// order.
    /// </summary>
    /// <summary>
    /// Shows the preview in the mode.
    /// </summary>
    protected void SetMode(PreviewMode mode) => SetMode();

    void SetMode()
    {
      previewSelector.Select((int)ModeSelector.Mode);

      // Entering InfoAndStats always rebuilds the info page rather than showing the cached one.
      if (ModeSelector.Mode == PreviewMode.InfoAndStats)
      {
        ItemsInfoStatsThrottler.ModelChanged = true;
        ItemsInfoStatsThrottler.Reason = ThrottleReason.ModelToView;
        ItemsInfoStatsThrottler.Invoke();
      }

      OnModeChanged(ModeSelector.Mode);

      AppSettings.PreviewSizeID = PreviewSizeID;
    }

    /// <summary>
    /// Hover and Synchronize redraw through the subclass's OnSliderChanged with the current slider
    /// value, so those modes need a slider.
    /// </summary>
    void UpdatePreview(ThrottleReason reason, Guid? token = null)
    {
      if (ModeSelector.Mode == PreviewMode.InfoAndStats)
      {
        ItemsInfoStatsThrottler.Invoke(SelectedItems, null, null, reason, null);
      }

      else if (ModeSelector.Mode == PreviewMode.Charts)
      {
        ItemsChartsThrottler.Invoke(SelectedItems, null, null, reason, token);
      }

      else if (ModeSelector.Mode == PreviewMode.Synchronize || ModeSelector.Mode == PreviewMode.Hover)
      {
        OnSliderChanged(slider.Value);
      }
    }

    void UpdatePreviewSlider()
    {
      if (SelectedItems != null)
      {
        var includeHidden = false;

        slider.MinValue = 0;
        slider.MaxValue = 0;

        if (ModeSelector.Mode == PreviewMode.Hover || ModeSelector.Mode == PreviewMode.Synchronize)
        {
          // Only items that are Assets of a video type count. When there are none, the range stays
          // 0 to 0 and the slider value is left as it was.
          var videoAssets = SelectedItems.OfType<Asset>()
            .Where(a => a.AssetType == AssetType.CreativeVideo ||
                        a.AssetType == AssetType.EditorialVideo);

          if (AppSettings.ShowHiddenPreviewFrames)
          {
            includeHidden = true;
          }

          if (videoAssets.Count() > 0)
          {
            // The range runs from 15% to 85% of the smallest frame-thumb count among the selected
            // videos. A smallest count of 100 gives 15 to 85, and a slider sitting at 0 then moves
            // to 85 / 2 = 42 by integer division; any other value is clamped into the range.
            slider.MinValue = (int)Math.Round(videoAssets
              .Select(a => a.GetFrameThumbCount(includeHidden))
              .Min() * 0.15);

            slider.MaxValue = (int)Math.Round(videoAssets
              .Select(a => a.GetFrameThumbCount(includeHidden))
              .Min() * 0.85);

            if (slider.Value == 0)
            {
              slider.Value = slider.MaxValue / 2;
            }

            else
            {
              slider.Value = Math.Min(Math.Max(slider.Value, slider.MinValue), slider.MaxValue);
            }
          }
        }
      }
    }

    void WebBrowserVM_Stats_ScriptEvent(string action, string param)
    {
      switch (action)
      {
        case "scroll":
          // The scroll position is parsed with the invariant culture, so a decimal point reads the
          // same under every locale.
          AppSettings.StatsScroll = double.Parse(param, CultureInfo.InvariantCulture);
          break;

        case "mouseover":
          if (ModeSelector.Mode == PreviewMode.InfoAndStats)
          {
            // Only the tab switches to Hover: the shown code leaves ModeSelector.Mode at
            // InfoAndStats and then calls NotifyModeChanged.
            previewSelector.Select((int)PreviewMode.Hover);
            // Starts a loop that invokes the edit throttler with the hover reason every 500 ms,
            // replacing any earlier loop.
            Loop(() => ItemsEditThrottler.Invoke(null, null, false, ThrottleReason.HoverModelMouseOver), 500);
            ModeSelector.NotifyModeChanged();
          }
          break;
      }
    }

    void SliderVM_Changed()
    {
      OnSliderChanged(slider.Value);
    }

    /// <summary>
    /// Actions are ignored while nothing has been selected. A link names "action:param", the
    /// parameter (a command number, a chart's metric) after the first colon.
    /// </summary>
    void WebBrowser_ActionClicked(string action)
    {
      if (SelectedItems != null)
      {
        // Split with a count of 2 keeps later colons in the parameter: a:b:c gives action a and
        // parameter b:c. With no colon the parameter is null.
        string[] parts = action.Split(':', 2);
        ExecAction(parts[0], parts.Length > 1 ? parts[1] : null);
      }
    }

    protected PreviewVM()
    {
      ModeSelector = new PreviewModeSelectorVM(ViewSectionID);
      ItemsInfoStatsThrottler = new ItemThrottler<T, string>(ItemsInfoStatsPrepare, ItemsInfoStatsShow);
      // A null items list falls back to SelectedItems as it stands when the throttler runs, not as
      // it stood when the throttler was invoked.
      ItemsChartsThrottler = new ItemThrottler<T, string>((reason, items) => GetChartsString(items ?? SelectedItems), ItemsChartsShow);
      ItemsEditThrottler = new ItemThrottler<T, IList<T>>((reason, items) => items ?? SelectedItems, (reason, items, token) => OnEditSelectionChanged(items));
    }

    /// <summary>
    /// The info page for the items (null: the selected ones): the one made before while the model
    /// has not changed, else a new one.
    /// </summary>
    string ItemsInfoStatsPrepare(ThrottleReason reason, IList<T> items)
    {
      if (!ItemsInfoStatsThrottler.ModelChanged && webBrowser_Info_Cache != null)
        return webBrowser_Info_Cache;

      // The flag is cleared before building, so later calls reuse this page until SelectionChanged
      // or SetMode marks the model changed again.
      ItemsInfoStatsThrottler.ModelChanged = false;
      webBrowser_Info_Cache = PreviewPage.Wrap(GetInfoString(items ?? SelectedItems));
      return webBrowser_Info_Cache;
    }

    /// <summary>
    /// The preview throttler's action; the throttler has already brought it to the UI thread.
    /// </summary>
    void UIInvoke(ThrottleReason reason, Guid? token)
    {
      UpdatePreview(reason, token);
    }

    /// <summary>
    /// At most one loop timer exists at a time.
    /// </summary>
    System.Threading.Timer LoopTimer;

    /// <summary>
    /// Runs the action every intervalMs milliseconds until the next Loop call or the unload; a
    /// null action only stops the running loop.
    /// </summary>
    void Loop(Action action, int intervalMs)
    {
      // The old timer is disposed before a new one is set, so a second Loop call never leaves two
      // loops running.
      LoopTimer?.Dispose();
      // A System.Threading.Timer with a due time of 0 fires at once and then once each interval,
      // on a thread-pool thread rather than the UI thread.
      LoopTimer = action == null ? null : new System.Threading.Timer(_ => action(), null, 0, intervalMs);
    }

    #endregion
  }
}
