/*
 * Builds the upload statistics part of the preview. AppendHTML counts assets per upload month and
 * per type while holding a lock on the asset list, keying months by year times 12 plus month, and
 * extends the last month to the current month. The table helpers work by replacing placeholder
 * words and exact tag text in a template already in the builder, rather than by appending. The
 * date table fills in the time controls, a year header, month names and per-type count rows. The
 * other helpers fill in totals and the collection and membership tables, or blank sections out.
 * CountsPerType holds the per-type tallies they share.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace EldaTro.Shared
{
	public class UploadPreview
	{
		#region Get HTML

		public static void AppendHTML(StringBuilder html, ViewSectionID viewSectionID, PreviewSizeID previewSizeID)
		{
			// The current date here sets the last month of the range.
			DateTime today = Actions.Today;

			// group and count assets per upload month

			CountsPerType totals = new CountsPerType();
			// Maps a month index to its tallies. Months without uploads have no entry and are
			// later treated as zero.
			Dictionary<int, CountsPerType> countsPerMonthType = new Dictionary<int, CountsPerType>();
			int maxMonthIdx = 0;

			lock (State.Assets) {
				foreach (Asset asset in State.Assets) {
					// Assets without an upload date are left out of every count.
					if (asset.UploadDate.HasValue) {
						// Year*12+month makes consecutive months consecutive integers across year
						// ends: December of year Y is Y*12+12, and January of the next year is
						// Y*12+13.
						int monthIdx = asset.UploadDate.Value.Year * 12 + asset.UploadDate.Value.Month;

						// Each month's tally is created once and then reused.
						if (!countsPerMonthType.TryGetValue(monthIdx, out CountsPerType itemsForMonth)) {
							itemsForMonth = new CountsPerType();
							countsPerMonthType.Add(monthIdx, itemsForMonth);
						}

						itemsForMonth.IncrementForType(asset.Type);
						// The totals count every dated asset, whatever its type.
						totals.IncrementForType(asset.Type);

						if (monthIdx > maxMonthIdx)
							maxMonthIdx = monthIdx;
					}
					else
						continue;
				}
			}

			int currMonthIdx = today.Year * 12 + today.Month;
			// The range ends at the current month even when no asset was uploaded this month.
			if (currMonthIdx > maxMonthIdx) maxMonthIdx = currMonthIdx;
		}

		#region Upload Date Tables

		/// <summary>
		/// minMonthIdx and maxMonthIdx are inclusive month indexes in the year*12+month form;
		/// months missing from the dictionary count as zero.
		/// </summary>
		static void AppendUploadDateTable(StringBuilder html, Dictionary<int, CountsPerType> months, int minMonthIdx, int maxMonthIdx)
		{
			// Replace edits the caller's template in place. Each placeholder word is removed, or
			// replaced with null, which StringBuilder treats as removal.
			html.Replace("AggregateUploadTable", "");

			html.Replace("YearRadioButtonControls", null);
			html.Replace("QuarterRangeSlider", null);
			html.Replace("MonthRangeSlider", null);

			StringBuilder timeControls = new StringBuilder();

			// Three scale buttons with values 1, 4 and 0, the first one active, and a range
			// slider; the labels come from resources.
			timeControls.Append(@"
				<div class='row p-2 ml-2'>
					<div class='btn-group d-inline-block col-auto my-auto' role='group' aria-label='..."); timeControls.Append(Rsc.GetString(7800)); timeControls.Append(@"'>
						<button type='button' class='btn btn-outline-secondary adj-time-scale btn-sm active' value='1'>"); timeControls.Append(Rsc.GetString(7849)); timeControls.Append(@"</button>
						<button type='button' class='btn btn-outline-secondary adj-time-scale btn-sm' value='4'>"); timeControls.Append(Rsc.GetString(7847)); timeControls.Append(@"</button>
						<button type='button' class='btn btn-outline-secondary adj-time-scale btn-sm' value='0'>"); timeControls.Append(Rsc.GetString(7848)); timeControls.Append(@"</button>
					</div>
					<div class='col-auto my-auto'>
						<div id='time-range-slider' class='my-2'>
							<input type='range' id='range-slider' class='mx-4' step='1'>
						</div>
					</div>
				</div>");

			// The controls are inserted only if the template contains this exact empty div.
			html.Replace("<div id='time-range-controls'></div>", timeControls.ToString());

			// iterate time range from most recent to oldest
			// rows: years and months for the past 10 years
			// columns: asset types

			html.Replace("UploadDateCaption", Rsc.GetString(7520));

			// header

			StringBuilder tableDates = new StringBuilder();

			tableDates.Append("<table id='upload-dates-table' class='tight-table table-sm rounded-lg int-height tmargin'>");
			
			// fiscal years

			string year = null;
			int yearRange = 0;

			// Walks the months from newest to oldest and counts runs with the same year, so each
			// year's header cell spans its months. For example, if each index maps to a date in
			// its own month, a range from month 3 of one year to month 2 of the next gives a span
			// of 2 and then 10.
			for (int monthIdx = maxMonthIdx; monthIdx >= minMonthIdx; --monthIdx) {
				var strippedYear = FrameUtils.NormalizeDate(DateUtils.GetDateForMonthIdx(monthIdx)).Year.ToString();

				if (strippedYear != year) {

					// flush previous record

					if (year != null) {
						// A header cell is written only when the year changes, so the last run is
						// still open after the loop.
						tableDates.Append("<th colspan='" + yearRange + "' class='px-2 py-1 trailing'>" + year + "</th>");
					}

					// new record

					year = strippedYear;
					yearRange = 1;
				}
				else
					++yearRange;
			}

			// Closes the final year's run. With an empty range, where minMonthIdx is above
			// maxMonthIdx, the span is 0 and the year is null.
			tableDates.Append("<th colspan='" + yearRange + "' class='px-2 py-1 trailing'>" + year + "</th>");
			tableDates.Append("</tr></thead>");

			// table construct

			int month = 0;
			// A second pass over the same range writes one month-name header cell per month,
			// newest first.
			for (int monthIdx = maxMonthIdx; monthIdx >= minMonthIdx; --monthIdx) {

				// get count data for month

				if (!months.TryGetValue(monthIdx, out CountsPerType countsForMonth)) {
					countsForMonth = new CountsPerType();
				}

				// emit month table head row

				if (month == 0) {
					// month counts 0 to 11 and wraps at 12, so this head markup is written at the
					// start of the range and again every twelfth month.
					DateTime date = DateUtils.GetDateForMonthIdx(monthIdx);

					tableDates.Append(@"<thead>
						<tr>
							<th class='px-2 py-1 text-nowrap my-auto'></th>
							<th scope='col' class='px-2 py-1 text-nowrap my-auto'></th>");

					year = date.Year.ToString();
				}

				// Month names come from the Japanese list when the current culture is Rsc's
				// Japanese culture, otherwise from the English list; subtracting 1 turns the month
				// into an array index.
				tableDates.Append(@"
					<th scope='col' class='px-2 py-1 text-nowrap my-auto x-small'>" + (CultureInfo.CurrentCulture == Rsc.Japanese ? MonthNames.FullJapaneseNames : MonthNames.FullEnglishNames)[DateUtils.GetDateForMonthIdx(monthIdx).Month - 1] + @"</th>");

				// flush the row

				if (++month == 12) {
					month = 0;
				}
			}

			// compute max counts

			CountsPerType maxCountsPerMonth = new CountsPerType { CreativeStill = 1, CreativeIllustration = 1, CreativeVideo = 1 };

			for (int monthIdx = 0; monthIdx <= maxMonthIdx; ++monthIdx) {
				if (months.TryGetValue(monthIdx, out CountsPerType count)) {
					maxCountsPerMonth.CreativeStill = Math.Max(maxCountsPerMonth.CreativeStill, count.CreativeStill);
					maxCountsPerMonth.CreativeIllustration = Math.Max(maxCountsPerMonth.CreativeIllustration, count.CreativeIllustration);
					maxCountsPerMonth.CreativeVideo = Math.Max(maxCountsPerMonth.CreativeVideo, count.CreativeVideo);
				}
			}

			// table body

			tableDates.Append("</thead><tbody>");
			bool addBuiltinRows = true;

			if (addBuiltinRows) {
				TinyColorMineHSV bkHsv = State.ActiveSkin.PaletteBackground.ToColorModel<TinyColorMineHSV>();
				// Row background is the skin's background in HSV with its value lowered by 0.05,
				// but not below 0.05: for example, V 0.9 gives 0.85 and V 0.08 gives 0.05. It is
				// then converted to the 8-bit RGB model and prefixed with #.
				string evenRowBkColor = ("#" + new TinyColorMineHSV(bkHsv.H, bkHsv.S, Math.Max(0.05, (bkHsv.V - 0.05))).ToColorModel<TinyColor8BitRGB>()); ;

				// image library

				tableDates.Append(@"
					<tr class='ext-row' style='background-color:" + evenRowBkColor + @"'>
						<th scope='row' rowspan='3' class='px-2 py-1 text-nowrap align-middle'>Library</th>
						<th scope='row' class='px-2 py-1 text-nowrap my-auto'>" + Rsc.GetString(7523) + @"</th>");

				// The three library rows, creative stills, illustrations and videos, share one
				// rowspan-3 label. Each row has one cell per month, newest first, to line up with
				// the header.
				for (int monthIdx = maxMonthIdx; monthIdx >= minMonthIdx; --monthIdx) {

					// get count data for month

					if (!months.TryGetValue(monthIdx, out CountsPerType countsForMonth)) {
						countsForMonth = new CountsPerType();
					}

					tableDates.Append(@"
						<td class='leg'>" + (countsForMonth.CreativeStill > 0 ? countsForMonth.CreativeStill.ToString() : "") + @"</td>");
				}

				tableDates.Append(@"
						</tr>
					<tr style='background-color:" + evenRowBkColor + @"'>
						<th scope='row' class='px-2 py-1 text-nowrap my-auto'>" + Rsc.GetString(7591) + @"</th>");

				for (int monthIdx = maxMonthIdx; monthIdx >= minMonthIdx; --monthIdx) {

					// get count data for month

					if (!months.TryGetValue(monthIdx, out CountsPerType countsForMonth)) {
						countsForMonth = new CountsPerType();
					}

					tableDates.Append(@"
						<td class='leg'>" + (countsForMonth.CreativeIllustration > 0 ? countsForMonth.CreativeIllustration.ToString() : "") + @"</td>");
				}

				tableDates.Append(@"
						</tr>
					<tr class='ext-row' style='background-color:" + evenRowBkColor + @"'>
						<th scope='row' class='px-2 py-1 text-nowrap my-auto'>" + Rsc.GetString(7524) + @"</th>");

				for (int monthIdx = maxMonthIdx; monthIdx >= minMonthIdx; --monthIdx) {

					// get count data for month

					if (!months.TryGetValue(monthIdx, out CountsPerType countsForMonth)) {
						countsForMonth = new CountsPerType();
					}

					tableDates.Append(@"
						<td class='leg'>" + (countsForMonth.CreativeVideo > 0 ? countsForMonth.CreativeVideo.ToString() : "") + @"</td>");
				}

				tableDates.Append("</tr>");

				// NEWS release, if tracking for it is enabled

				if (State.TaldaLixSettings.AppIsNonReporter) {
					tableDates.Append(@"
						<tr class='ext-row' style='background-color:" + evenRowBkColor + @"'>
							<th scope='row' rowspan='3' class='px-2 py-1 text-nowrap align-middle'>News</th>
							<th scope='row' class='px-2 py-1 text-nowrap my-auto'>" + Rsc.GetString(7523) + @"</th>");

					for (int monthIdx = maxMonthIdx; monthIdx >= minMonthIdx; --monthIdx) {

						// get count data for month

						if (!months.TryGetValue(monthIdx, out CountsPerType countsForMonth)) {
							countsForMonth = new CountsPerType();
						}

						tableDates.Append(@"
						<td class='leg'>" + (countsForMonth.EditorialStill > 0 ? countsForMonth.EditorialStill.ToString() : "") + @"</td>");
					}

					tableDates.Append(@"
						</tr>
						<tr style='background-color:" + evenRowBkColor + @"'>
							<th scope='row' class='px-2 py-1 text-nowrap my-auto'>" + Rsc.GetString(7591) + @"</th>");

					for (int monthIdx = maxMonthIdx; monthIdx >= minMonthIdx; --monthIdx) {

						// No editorial asset is an illustration, so this row's cells stay empty.

						tableDates.Append(@"
						<td class='leg'></td>");
					}

					tableDates.Append(@"
						</tr>
						<tr class='ext-row' style='background-color:" + evenRowBkColor + @"'>
							<th scope='row' class='px-2 py-1 text-nowrap my-auto'>" + Rsc.GetString(7524) + @"</th>");

					for (int monthIdx = maxMonthIdx; monthIdx >= minMonthIdx; --monthIdx) {

						// get count data for month

						if (!months.TryGetValue(monthIdx, out CountsPerType countsForMonth)) {
							countsForMonth = new CountsPerType();
						}

						tableDates.Append(@"
						<td class='leg'>" + (countsForMonth.EditorialVideo > 0 ? countsForMonth.EditorialVideo.ToString() : "") + @"</td>");
					}
					tableDates.Append("</tr>");
				}
			}

			tableDates.Append("</tbody></table>");

			// customs

			html.Replace("AggregateCustomTable", tableDates.ToString());
		}

		static void AppendStatusTable(StringBuilder html)
		{
			// Active Contributions Table

			html.Replace("AggregateStatusTable",
				ActiveContributionsUtils.GetPartialHTML());
		}
		static void AppendIstockCollectionTable(StringBuilder html)
		{
			// Istock Collection Archive Table

			StringBuilder totalHtml = new StringBuilder(), tableHtml = new StringBuilder();
			var collections = CollectionsUtils.GetAllCollections();
			var collectionToDesired = CollectionsUtils.LoadDesiredForAllCollections();

			decimal total = CollectionsUtils.GetBalance(collections);

			// The balance is stored in shared state, and the membership table reads it from there.
			// That table therefore shows this figure only when this method has run first.
			State.ProPortraitContributorRunningTotal = total;

			totalHtml.Append("<div class='d-flex px-2 py-1 col-4 my-auto text-light align-middle bottom-shadow rounded' style='height:54px;background:#473d5f;'>");
			totalHtml.Append($"<h4 class='pt-2 mb-0 text-nowrap font-weight-lighter' style='text-shadow: 1px 1px 2px black;'>{Rsc.GetString(7885)}</h4>");
			totalHtml.Append($"<h4 class='pt-2 mb-0 mx-auto text-nowrap font-weight-lighter' style='text-shadow: 1px 1px 2px black;'>{GeneralUtils.ToDollars(total)}</h4>");
			totalHtml.Append("</div>");

			tableHtml.Append("<table class='table table-sm text-dark d-flex'>");
			tableHtml.Append($"<thead><tr>");
			tableHtml.Append($"<th scope='col' class='px-2 py-1 text-nowrap my-auto x-small'>{Rsc.GetString(7627)}</th>");
			tableHtml.Append($"<th scope='col' class='px-2 py-1 text-nowrap my-auto x-small'>{Rsc.GetString(7886)}</th>");
			tableHtml.Append($"<th scope='col' class='px-2 py-1 text-nowrap my-auto x-small' colspan='3'>{Rsc.GetString(7887)}</th>");
			tableHtml.Append($"<th scope='col' class='px-2 py-1 text-nowrap my-auto x-small text-stroked-red'>{Rsc.GetString(7888)}</th>");
			tableHtml.Append($"</tr></thead>");
			tableHtml.Append("</th></thead>");
			tableHtml.Append("<tbody>");

			// Years newest first; within a year, collections are ordered by name.
			foreach (var year in collectionToDesired.OrderByDescending(x => x.Key).Select(x => x).ToList()) {
				var desired = year.Key;
				foreach (var collection in year.Value.OrderBy(x => x.collectionName).ToList()) {

					var dot = new Func<bool, string>((bool ok) => ok ? @"<span class='px-2 align-middle' style='height:5px;width:5px;'><svg class='ic-10 circ-red'><use xlink:href='#ic-circ-green' href='#ic-circ-green' /></svg></span> " : @"<span class='px-2' style='height:5px;width:5px;'><svg class='ic-12 circ-red'><use xlink:href='#ic-circ-red' href='#ic-circ-red' /></svg></span> ");

					// Rows with nothing paid get the opaque class; the fixed @ cell passes 0, so
					// it always gets it.
					Func<int, string> valueIndicator = (int pay) => pay > 0 ? "" : "opaque";

					// The green symbol is shown when the desired quantity fits within the year's
					// count and the paid fee covers the year's fee; otherwise the red one is
					// shown.
					var desiredOk = collection.quantityDesired <= desired.Count && collection.feePaid >= desired.Fee;

					// The quantity cell shows the desired amount plus the rest up to the year's
					// count; for example, a count of 10 and a desired 7 reads 7 + 3.
					tableHtml.Append($@"
									<tr>
										<th scope='row' class='px-2 py-1 col-1 small {valueIndicator(collection.feePaid)}'>{desired.Year}</th>
										<td class='px-2 py-1 small col-6 {valueIndicator(collection.feePaid)}'>{collection.collectionName}</td>
										<td class='px-2 py-1 small col-3 text-right {valueIndicator(collection.feePaid)}'>{dot(desiredOk)}{collection.quantityDesired} + {desired.Count - collection.quantityDesired}</td>
										<td class='px-2 py-1 small col-1 text-center {valueIndicator(0)}'> @ </td>
										<td class='px-2 py-1 small col-1 text-left {valueIndicator(collection.feePaid)}'>{GeneralUtils.ToDollars(desired.Fee)}</td>
										<td class='px-2 py-1 small text-right {valueIndicator(collection.feePaid)}'>{GeneralUtils.ToDollars(collection.feePaid)}</td>
									</tr>");
				}
			}

			tableHtml.Append("</tbody></table>");

			// Replace removes the placeholders, so each one is filled only once; the membership
			// table targets the same total placeholder.
			html.Replace("IstockTotal", totalHtml.ToString());
			html.Replace("AggregateCollectionTable", tableHtml.ToString());
		}
		static void AppendGettyCollectionTable(StringBuilder html)
		{
			// Memberships Collection Archive Table

			StringBuilder totalHtml = new StringBuilder(), tableHtml = new StringBuilder();
			var memberships = MemberUtils.GetAllMemberships();
			var collections = CollectionsUtils.GetAllCollections();
			// For each member name, the first membership's paid fee plus 220, rounded to cents
			// with halves rounded away from zero; for example, 15.005 paid gives 235.01.
			var memberIndex = memberships.GroupBy(x => x.memberName).ToDictionary(x => x.Key, x => decimal.Round(x.First().feePaid + 220, 2, MidpointRounding.AwayFromZero));
			// Every collection name group gets the same value: the stored balance rounded to
			// cents, minus 220 and 60. For example, a balance of 500 gives 220.
			var collectionIndex = collections.GroupBy(x => x.collectionName.FiltratedCollectionName()).ToDictionary(x => x.Key, x => decimal.Round(State.ProPortraitContributorRunningTotal, 2, MidpointRounding.AwayFromZero) - 220 - 60);
			var members = MemberUtils.LoadDesiredForAllMembers();

			// Only member names that are non-empty and contain no dash, space or dot are listed.
			var memberIds = members.ToDictionary(x => x.Key, x => !string.IsNullOrEmpty(x.Key) && (!x.Key.Contains("-") && !x.Key.Contains(" ") && !x.Key.Contains("."))).Where(x => x.Value).Select(x => x.Key).Where(x => x != null).ToList();
			// Applies the same rule to collection names, tested on the filtered form and returned
			// in that form so they match the index keys. ToDictionary needs distinct names, and a
			// repeated name throws.
			var collectionIds = collections.ToDictionary(x => x.collectionName, x => !string.IsNullOrEmpty(x.collectionName) && (!x.collectionName.FiltratedCollectionName().Contains("-") && !x.collectionName.FiltratedCollectionName().Contains(" ") && !x.collectionName.FiltratedCollectionName().Contains("."))).Where(x => x.Value).Select(x => x.Key.FiltratedCollectionName());

			var runningTotal = 0M;

			StringBuilder collectionRows = new StringBuilder().Append("<tbody>");
			StringBuilder memberRows = new StringBuilder().Append("<tbody>");

			// The collection rows become a tooltip below, HTML-encoded into the title attribute.
			foreach (var pair in collectionIndex) {
				if (collectionIds.Contains(pair.Key)) {
					collectionRows.Append($"<tr><td class='px-2 text-left'>{pair.Key}</td><td class='px-2'> - </td><td class='px-2 text-right'>{decimal.Round(pair.Value, 2, MidpointRounding.AwayFromZero)}</td></tr>");
				}
			}
			foreach (var pair in memberIndex) {
				if (memberIds.Contains(pair.Key)) {
					memberRows.Append($"<tr><td class='px-2 text-left'>{pair.Key}</td><td class='px-2'> - </td><td class='px-2 text-right'>{decimal.Round(pair.Value, 2, MidpointRounding.AwayFromZero)}</td></tr>");
				}
			}

			collectionRows.Append("</tbody>"); memberRows.Append("</tbody>");

			totalHtml.Append($"<div class='d-flex'><div class='d-flex px-2 py-1 col-4 my-auto text-light align-middle bottom-shadow rounded' style='height:14px;background:#473d5f;'>");
			totalHtml.Append($"<p class='pt-0 mb-0 text-nowrap font-weight-lighter' style='text-shadow: 1px 1px 2px black;'>" +
				$"<svg data-toggle='tooltip' class='ic-14' style='margin-top:11%;margin-left:20%;height:100%;display:inline-block;cursor:pointer;opacity:1;' title='{System.Net.WebUtility.HtmlEncode(collectionRows.ToString())}'>" +
				$"{Rsc.GetString(7900)}" +
				$"</svg>" +
				$"</p>");
			totalHtml.Append($"<h4 class='pt-0 mb-0 mx-auto text-nowrap font-weight-lighter' style='text-shadow: 1px 1px 2px black;'>");

			// The first total sums the listed collections' rounded values.
			foreach (var pair in collectionIndex) {
				if (collectionIds.Contains(pair.Key)) {
					runningTotal = runningTotal + decimal.Round(pair.Value, 2, MidpointRounding.AwayFromZero);
				}
			}

			totalHtml.Append(runningTotal);
			totalHtml.Append($"</h4>");
			totalHtml.Append("</div><div class='d-flex'></div>");

			totalHtml.Append($"<div class='d-flex px-2 py-1 col-8 my-auto text-light align-middle bottom-shadow rounded' style='height:54px;background:#473d5f;'>");
			totalHtml.Append($"<p class='pt-2 mb-0 text-nowrap font-weight-lighter' style='text-shadow: 1px 1px 2px black;'>" +
				$"<svg data-toggle='tooltip' class='ic-14' style='margin-top:17%;margin-left:20%;height:100%;display:inline-block;cursor:pointer;opacity:1;' title='{System.Net.WebUtility.HtmlEncode(memberRows.ToString())}'>" +
				$"{Rsc.GetString(7889)}" +
				$"</svg>" +
				$"</p>");
			totalHtml.Append($"<h4 class='pt-0 mb-0 mx-auto text-nowrap font-weight-lighter' style='text-shadow: 1px 1px 2px black;'>");

			// runningTotal is not reset, so the second figure is collections plus members; for
			// example, 220 and 235.01 show 220 and then 455.01.
			foreach (var pair in memberIndex) {
				if (memberIds.Contains(pair.Key)) {
					runningTotal = runningTotal + decimal.Round(pair.Value, 2, MidpointRounding.AwayFromZero);
				}
			}

			totalHtml.Append(runningTotal);
			totalHtml.Append("</h4></div>");
			totalHtml.Append("</div>");

			tableHtml.Append("<table class='table table-sm text-dark d-flex'>");
			tableHtml.Append($"<thead><tr>");
			tableHtml.Append($"<th scope='col' class='px-2 py-1 text-nowrap my-auto x-small'>Start</th>");
			tableHtml.Append($"<th scope='col' class='px-2 py-1 text-nowrap my-auto x-small'>{Rsc.GetString(7890)}</th>");
			tableHtml.Append($"<th scope='col' class='px-2 py-1 text-nowrap my-auto x-small'>{Rsc.GetString(7891)}</th>");
			tableHtml.Append($"<th scope='col' class='px-2 py-1 text-nowrap my-auto x-small text-stroked-red'>{Rsc.GetString(7892)}</th>");
			tableHtml.Append($"</tr></thead>");
			tableHtml.Append("<tbody>");

			tableHtml.Append($"<tr>");
			tableHtml.Append($"<th scope='col' class='px-2 py-1 text-nowrap my-auto x-small text-muted remedyin-medium'>?</th>");
			tableHtml.Append($"<td scope='col' class='px-2 py-1 text-nowrap my-auto x-small text-center'>Roll-in</td>");
			tableHtml.Append($"<td scope='col' class='px-2 py-1 text-nowrap my-auto x-small text-muted remedyin-medium'>=</td>");
			// The first row shows the stored balance, unrounded, as the starting figure.
			tableHtml.Append($"<th scope='col' class='px-2 py-1 text-nowrap my-auto x-small text-right'>$" + State.ProPortraitContributorRunningTotal + "</th>");
			tableHtml.Append($"</tr>");

			// These rows are the same collection and member rows used in the tooltips.
			foreach (var pair in collectionIndex) {
				if (collectionIds.Contains(pair.Key)) {
					tableHtml.Append($"<tr><td class='px-2 text-left'>{pair.Key}</td><td class='px-2'> - </td><td class='px-2 text-right'>{decimal.Round(pair.Value, 2, MidpointRounding.AwayFromZero)}</td></tr>");
				}
			}
			foreach (var pair in memberIndex) {
				if (memberIds.Contains(pair.Key)) {
					tableHtml.Append($"<tr><td class='px-2 text-left'>{pair.Key}</td><td class='px-2'> - </td><td class='px-2 text-right'>{decimal.Round(pair.Value, 2, MidpointRounding.AwayFromZero)}</td></tr>");
				}
			}

			tableHtml.Append("</tbody></table>");

			// Both totals go into the same placeholder as the collection table's total, so
			// whichever of the two methods runs first fills it.
			html.Replace("IstockTotal", totalHtml.ToString());
			html.Replace("AggregateMemberTable", tableHtml.ToString());
		}
		static void AppendPortfolioTable(StringBuilder html) { }

		/// <summary>
		/// The artist section is blanked out.
		/// </summary>
		static void AppendArtistTable(StringBuilder html)
		{
			// Artist Table

			html.Replace("AggregateArtistTable", "");
		}

		/// <summary>
		/// The country section is blanked out.
		/// </summary>
		static void AppendCountryTable(StringBuilder html)
		{
			// Location Table

			html.Replace("AggregateCountryTable", "");
		}

		static void AppendTypeHeader(StringBuilder html, bool addActiveColumn = false, bool addPercentColumn = false)
		{
			// Widens header cells by replacing exact tag text. The search strings, including the
			// localized labels, must match the template character for character, or nothing
			// changes.
			html.Replace("<th scope='col' class='px-3 py-1 text-nowrap my-auto'>&nbsp;</th>", "<th scope='col' class='px-3 py-1 text-nowrap my-auto x-wide' width='25%'>" + Rsc.GetString(7627) + "</th>");

			// column_active and column_percent are placeholders that become a header cell or are
			// removed.
			if (addActiveColumn)
				html.Replace("column_active", "<th scope='col' class='px-3 py-1 text-nowrap my-auto x-wide' width='20%'>" + Rsc.GetString(7818) + "</th>");
			else
				html.Replace("column_active", "");

			html.Replace("<th scope='col' role='columnheader' class='px-3 py-1 text-nowrap my-auto' width='20%'>" + Rsc.GetString(7505) + "</th>", "<th scope='col' role='columnheader' class='px-3 py-1 text-nowrap my-auto x-wide' width='20%'>" + Rsc.GetString(7505) + "</th>");
			html.Replace("<th scope='col' role='columnheader' class='px-3 py-1 text-nowrap my-auto' width='15%'>" + Rsc.GetString(7744) + "</th>", "<th scope='col' role='columnheader' class='px-3 py-1 text-nowrap my-auto x-wide' width='15%'>" + Rsc.GetString(7744) + "</th>");
			html.Replace("<th scope='col' role='columnheader' class='px-3 py-1 text-nowrap my-auto' width='20%'>" + Rsc.GetString(7506) + "</th>", "<th scope='col' role='columnheader' class='px-3 py-1 text-nowrap my-auto x-wide' width='20%'>" + Rsc.GetString(7506) + "</th>");
			html.Replace("<th scope='col' role='columnheader' class='px-3 py-1 text-nowrap my-auto' width='20%'>" + Rsc.GetString(7507) + "</th>", "<th scope='col' role='columnheader' class='px-3 py-1 text-nowrap my-auto x-wide' width='20%'>" + Rsc.GetString(7507) + "</th>");
			html.Replace("<th scope='col' role='columnheader' class='px-3 py-1 text-nowrap my-auto' width='5%'>" + Rsc.GetString(7541) + "</th>", "<th scope='col' role='columnheader' class='px-3 py-1 text-nowrap my-auto x-wide' width='5%'>" + Rsc.GetString(7541) + "</th>");

			if (addPercentColumn) html.Replace("column_percent", "<th scope='col' class='px-3 py-1 text-nowrap my-auto x-wide' width='5%'>%</th>");
			else html.Replace("column_percent", "");
		}

		static void AppendTypeRow(StringBuilder html, string label, CountsPerType counts, bool addActiveColumn = false, bool addPercentColumn = false, string cssClass = "", CountsPerType totals = null)
		{
			// Each call fills the next empty leg span in the template, in the fixed order creative
			// still, illustration, video, editorial still, editorial video. The five calls use up
			// five spans, so the template row's span order must match.
			ReplaceFirst(html, "<span class='leg'></span>", counts.CreativeStill.ToString() /*statCreativeStill*/ );
			ReplaceFirst(html, "<span class='leg'></span>", counts.CreativeIllustration.ToString() /*statCreativeIllustration*/ );
			ReplaceFirst(html, "<span class='leg'></span>", counts.CreativeVideo.ToString() /*statCreativeVideo*/ );
			ReplaceFirst(html, "<span class='leg'></span>", counts.EditorialStill.ToString() /*statEditorialStill*/ );
			ReplaceFirst(html, "<span class='leg'></span>", counts.EditorialVideo.ToString() /*statEditorialVideo*/ );

			// Replace affects every remaining column_active placeholder in the builder, not only
			// this row's.
			html.Replace("column_active", addActiveColumn ? "<td class='px-3 py-1 leg'>" + counts.Active + "</td>" : "");
			// Active as a share of totals.Active, with one decimal in the current culture's
			// percent format; for example, 25 of 200 gives 12.5%. totals must not be null when
			// addPercentColumn is true.
			html.Replace("column_percent", addPercentColumn ? "<td class='px-3 py-1 leg'>" + ((double)counts.Active / totals.Active).ToString("P1") + "</td>" : "");
		}

		private static void ReplaceFirst(StringBuilder sb, string oldValue, string newValue)
		{
			// Searches the whole text ordinally on each call. Only the first match is swapped, and
			// a missing value leaves the builder unchanged.
			int index = sb.ToString().IndexOf(oldValue, StringComparison.Ordinal);
			if (index >= 0)
				sb.Remove(index, oldValue.Length).Insert(index, newValue);
		}
		#endregion

		#region Upload Bar Chart

		static void AppendUploadChart(StringBuilder html, Dictionary<int, CountsPerType> months, int minMonthIdx, int maxMonthIdx, ViewSectionID viewSectionID, PreviewSizeID previewSizeID)
		{
			
		}

		#endregion

		#endregion

		/// <summary>
		/// Tallies per asset type. Total counts every increment, and Active counts every one whose
		/// type is not Unknown.
		/// </summary>
		protected class CountsPerType
		{
			public int CreativeStill;
			public int CreativeIllustration;
			public int CreativeVideo;
			public int EditorialStill;
			public int EditorialVideo;
			public int Total;
			public int Active;

			public void IncrementForType(AssetType type)
			{
				// A type outside the five named cases changes no per-type counter but still raises
				// Total, and Active too unless it is Unknown. For example, a CreativeStill raises
				// CreativeStill, Total and Active.
				switch (type) {
					case AssetType.CreativeStill: ++CreativeStill; break;
					case AssetType.CreativeIllustration: ++CreativeIllustration; break;
					case AssetType.CreativeVideo: ++CreativeVideo; break;
					case AssetType.EditorialStill: ++EditorialStill; break;
					case AssetType.EditorialVideo: ++EditorialVideo; break;
				}
				++Total;
				if (type != AssetType.Unknown)
					++Active;
			}
		}
	}
}
