using System;
using System.Linq;
using System.Runtime.CompilerServices; // for MethodImplAttribute

namespace EldaTro.Shared
{
  /// <summary>
  /// Derives thumbnail grid size, zoom and font/icon sizes from the slider value and panel size,
  /// notifying bound views.
  /// </summary>
  public class SliderHandlerVM : VM, System.ComponentModel.INotifyPropertyChanged
  {
    public IPanelVM thumbPanel; // we need to access Panel's size upon resizing windows

    #region INotifyPropertyChanged stuff
    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    #endregion INotifyPropertyChanged stuff

    public int SliderValue = Prefs2.ThumbSize;

    private int _ThumbRows = 1;
    public int ThumbRows
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        if (value != _ThumbRows)
        {
          _ThumbRows = value;
          PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("ThumbRows"));
        }
      }
    }
    private int _ThumbColumns = 1;
    public int ThumbColumns
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        if (value != _ThumbColumns)
        {
          _ThumbColumns = value;
          PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("ThumbColumns"));
        }
      }
    }
    private float _ThumbZoom = 1.0F;
    public float ThumbZoom
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        if (value != _ThumbZoom)
        {
          _ThumbZoom = value;
          PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("ThumbZoom"));
        }
      }
    }
    /// <summary>
    /// The small and large sizes are declared next to the other property's setter, yet each setter
    /// compares against its own field.
    /// </summary>
    private float _LargeIconSize = Fmt.LargeIconSize(Prefs2.ThumbSize);
    public float SmallIconSize
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        if (value != _SmallIconSize)
        {
          _SmallIconSize = value;
          PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("SmallIconSize"));
        }
      }
    }
    private float _SmallIconSize = Fmt.SmallIconSize(Prefs2.ThumbSize);
    public float LargeIconSize
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        if (value != _LargeIconSize)
        {
          _LargeIconSize = value;
          PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("LargeIconSize"));
        }
      }
    }
    private float _FontSize = Fmt.FontSize(Prefs2.ThumbSize);
    public float FontSize
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        if (value != _FontSize)
        {
          _FontSize = value;
          PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("FontSize"));
        }
      }
    }

    private float _CheckboxHeight = Fmt.ComponentHeight(Prefs2.ThumbSize);
    public float CheckboxHeight
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        if (value != _CheckboxHeight)
        {
          _CheckboxHeight = value;
          PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("CheckboxHeight"));
        }
      }
    }
    private int _ThumbCount;
    public float SmallFontSize
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return Util.MaxOf(8.0F, _FontSize - 2); }
    }

    public void OnSliderChanged(int value) // Called from EldaTroView.SliderChanged()
    {
      SliderValue = value;
      SetThumbRowsAndColumns();
      SetThumbZoom();
      // Fields are written directly to avoid one notification per property; the null-name event
      // below refreshes them all at once.
      _SmallIconSize = Fmt.SmallIconSize(SliderValue);
      _LargeIconSize = Fmt.LargeIconSize(SliderValue);
      _FontSize = Fmt.FontSize(SliderValue);
      _CheckboxHeight = Fmt.ComponentHeight(SliderValue);
      PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(null)); // refresh all properties
    }

    public void OnThumbCountChanged(int thumbCount) // Called from DevUI.OnThumbCountChanged()
    {
      // Negative counts are clamped to 0 before comparing, so -1 and 0 are treated alike.
      if (thumbCount < 0)
        thumbCount = 0; // may happen if we switch from an empty directory (which had thumbCount == 0) to a Video library file (which had thumbCount == -1)
      if (thumbCount != _ThumbCount)
      {
        _ThumbCount = thumbCount;
        // this raises PropertyChanged:
        SetThumbRowsAndColumns(); // perform computations but don't change the StatusYellow text
        SetThumbZoom();
      }
    }

    public void OnThumbPanelSizeChanged() // Called from EldaTroView.OnSizeChanged() & IListView.ShowThumbData()
    {
      // NOTE only ThumbnailView.SetThumbSize() triggers .SliderValue changes on OnSizeChanged;
      // Notice the code not affecting .SliderValue in Env.Platform.ShowRangeSpeedDialog()

      // this raises PropertyChanged:
      SetThumbRowsAndColumns();
    }

    private void SetThumbRowsAndColumns()
    {
      // Fetched each call rather than cached, since a held panel may already be disposed.
      var thumbPanel = Env.Platform.MainWindow.ListView.GetThumbPanel(); // *every* time we may be called, since thumbPanel may be non-null, yet disposed
      if (thumbPanel != null)
      {
        // Compute new nr of rows & columns to fit thumbCount items into thumbPanel

        var thumbPanelWidth = thumbPanel.ClientSize.Width;
        // Narrow widths are ignored until a later size change supplies a usable width; rows and
        // columns keep their old values.
        if (thumbPanelWidth < 201) // Looks like bug happens when PanelWidth is < 201 (like sidebar opening/hiding)
          return; // will be readjust from*next* Env.MainWindow.OnSizeChanged() call : MainWindow.OnSizeChanged() may have set incorrect extra panel widths

        var thumbPanelHeight = thumbPanel.ClientSize.Height;

        if (thumbPanelWidth == 0 || thumbPanelHeight == 0 || thumbPanel.ErrorText != null)
        {
          ThumbRows = ThumbColumns = 1;
          return;
        }

        Env.Platform.MainWindow.ListView.GetThumbNrRowsAndColumns(out int nrRows, out int nrColumns);
        // Zero from the list view falls back to a 1 by 1 grid so later divisions stay valid.
        if (nrRows == 0 || nrColumns == 0)
        {
          ThumbRows = ThumbColumns = 1;
          return;
        }

        ThumbRows = nrRows;
        ThumbColumns = nrColumns;
      }
    }

    private void SetThumbZoom()
    {
      // Guards the divisions below against zero.
      if (_ThumbRows == 0 || _ThumbColumns == 0)
        return;

      // This checks the field, not the local panel fetched in SetThumbRowsAndColumns.
      if (thumbPanel == null || thumbPanel.NrRealized == 0) // unlikely
      {
        ThumbZoom = 1.0F;
        return;
      }

      var nrItems = Env.Platform.MainWindow.ListView.GetAssetCount();
      if (nrItems == 0) // Error label is displayed
      {
        ThumbZoom = 1.0F;
        return;
      }

      Env.Platform.MainWindow.ListView.GetThumbNrRowsAndColumns(out int bestRowsA, out int bestColumnsA);

      float rowCountZ = (float)bestRowsA / _ThumbRows;
      float colCountZ = (float)bestColumnsA / _ThumbColumns;
      // Zoom is the smaller ratio so both dimensions fit: 6 of 4 rows and 3 of 4 columns give
      // min(1.5, 0.75) = 0.75.
      ThumbZoom = Math.Min(rowCountZ, colCountZ);
    }
  }
}
