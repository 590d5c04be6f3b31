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
			// Has no actions of its own (the base has none to hand on to), but the page's choice of
			// a chart's metric, "chartID:metricID" (the chart the action, the metric its parameter).
			if (System.Enum.TryParse(action, out ChartID chart) && System.Enum.TryParse(param, out ChartMetricID metric))
				ChooseChartMetric(chart, metric);
			switch(action)
			{
				default:
					break;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Assets_CollectionChanged(object sender,NotifyCollectionChangedEventArgs e)
		{}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Sales_CollectionChanged(object sender,NotifyCollectionChangedEventArgs e)
		{
			Redraw();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnLoad()
		{
			base.OnLoad();
			TypeSelector = new StatsSaleTypeVM { type = typeSegments };
			TypeSelector.Load();
			TypeSelector.Localize();
			TypeSelector.ModelToView();
			typeSegments.SelectionChanged += Type_Changed;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnUnload()
		{
			typeSegments.SelectionChanged -= Type_Changed;
			TypeSelector.Unload();
			base.OnUnload();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnActivate()
		{
			AppSettings.SaleStore.ObjectsChanged += Sales_CollectionChanged;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnDeactivate()
		{
			AppSettings.SaleStore.ObjectsChanged -= Sales_CollectionChanged;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Type_Changed()
		{
			Redraw();
		}

		/// <summary>
		/// The last page drawn: the sales' figures and the stats data of the chosen sale types.
		/// </summary>
		public string Page { get; private set; } = "";

		StatsOptions PageOptions;

		/// <summary>
		/// The section's active stats preset (its StatsOptions in the view sections, else the page's own), made on first use.
		/// </summary>
		public StatsOption ActiveOption
		{
			get
			{
				// Without view sections in the options the page's own options stand in for them.
				var sections = App.CUR.Options.ViewSections;
				ViewSection section = null;
				if (sections != null && !sections.Sections.TryGetValue(ViewSectionID, out section))
					sections.Add(section = new ViewSection(ViewSectionID));
				StatsOptions options = section != null ? section.StatsOptions ??= new StatsOptions() : PageOptions ??= new StatsOptions();
				options.Options ??= new System.Collections.Generic.List<StatsOption>();
				if (options.Options.Count == 0)
				{
					var option = new StatsOption();
					option.CreateDefaults();
					options.Add(option);
					options.Active = option;
				}
				return options.Options[System.Math.Clamp(options.ActiveIndex, 0, options.Count - 1)];
			}
		}

		/// <summary>
		/// Shows the chart with the metric on its x axis, in the active preset, and redraws the page.
		/// </summary>
		public void ChooseChartMetric(ChartID chart, ChartMetricID metric)
		{
			StatsOption option = ActiveOption;
			if (!option.charts.TryGetValue(chart, out ChartOptions chartOptions))
				option.charts[chart] = chartOptions = new ChartOptions(true, metric, new System.Collections.Generic.List<ChartMetricID>(), ChartMetricID.none, ChartMetricID.none, ChartSortDirection.down, 0);
			chartOptions.show = true;
			chartOptions.xMetricID = metric;
			Redraw();
		}

		/// <summary>
		/// Draws the local stats page again.
		/// </summary>
		public void Redraw()
		{
			Page = GetChartsString(null);
			if (webBrowser_Charts != null)
				webBrowser_Charts.Url = AppSettings.GetResourcePath(Page);
		}

		/// <summary>
		/// The figures of the sales of the included statement types (count, gross royalty, license
		/// fees) and the stats data the page's charts draw from.
		/// </summary>
		protected override string GetChartsString(System.Collections.Generic.IList<Asset> items)
		{
			var sales = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(AppSettings.SaleStore ?? new Sales(), s => s.Statement != null && (TypeSelector == null || TypeSelector.Includes(s.StatementType))));
			var stats = new SaleStats(ViewSectionID, sales);
			var html = new System.Text.StringBuilder("<table class='stats'>");
			BatchPreview.AppendInfoRow(html, Rsc.GetString("StatsSaleCount", null), sales.Count.ToString());
			BatchPreview.AppendInfoRow(html, Rsc.GetString("StatsGrossRoyalty", null), System.Linq.Enumerable.Sum(sales, s => s.GrossRoyalty).ToStringMonetaryAmount());
			BatchPreview.AppendInfoRow(html, Rsc.GetString("StatsLicenseFee", null), System.Linq.Enumerable.Sum(sales, s => s.LicenseFee).ToStringMonetaryAmount());
			var charts = System.Linq.Enumerable.ToDictionary(System.Linq.Enumerable.Where(ActiveOption.charts, c => c.Value.show), c => c.Key.ToString(), c => c.Value.xMetricID.ToString());
			html.Append("</table><script>var stats = " + stats.Json + "; var charts = " + System.Text.Json.JsonSerializer.Serialize(charts) + ";</script>");
			return html.ToString();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnModeChanged(PreviewMode mode)
		{
			// Mode changes are passed straight to SetMode.
			SetMode(mode);
		}
	}
	#endregion
}
