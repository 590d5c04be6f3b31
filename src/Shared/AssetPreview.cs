/*
 * Builds HTML fragments describing one or several assets and appends them to the caller's
 * StringBuilder. The single-asset info writes a brief-code link and country and poster fields. The
 * stats row writes type and status icons, the asset's age and a zero-height thumbnail container
 * whose placeholder image triggers a thumbnail load when it finishes loading. The multi-asset info
 * writes the fields all selected assets share, a per-type count table, a title list and an Edit
 * button. Field text goes through AppendFieldIfExistsAndNotHidden, which drops empty values and
 * fields the user has hidden.
 */
using System;
using System.Net;
using System.Text;
using System.Collections.Generic;
using System.Linq;

namespace EldaTro.Shared
{
	public partial class AssetPreview
	{
		public AssetPreview()
		{
		}

		public static void AppendSingleInfo(StringBuilder html, Asset asset)
		{
			AppendBriefCodeWithLink(html, asset);
			// The country name and the asset's shooting positions go to the comma-list helper
			// together; with no country, null is passed in its place.
			AppendFieldIfExistsAndNotHidden(html, asset, FieldDefs.ShootCountry, StringUtils.ToNonredundantCommaList(asset.ShootCountry == null ? null : Rsc.GetString(asset.ShootCountry.RscID), AssetModel.GetShootingPosNames(asset)));
			
			// The poster timecode is only shown for videos. An unset poster frame becomes an empty
			// string, which the field helper skips.
			if (asset.Type.IsVideo())
				AppendFieldIfExistsAndNotHidden(html, asset, FieldDefs.PosterTimecode, asset.PosterFrame.HasValue ? asset.PosterFrame.Value.ToString() : String.Empty);
		}

		public static void AppendBriefCodeWithLink(StringBuilder html, Asset asset)
		{
			string title;

			// The link text follows the asset's chosen display mode. Any other mode falls back to
			// the brief code, and a missing code uses a localized placeholder.
			switch (asset.ShowBatchesAs) {
				case ShowBatchesAs.BriefCode: title = asset.BriefCode ?? Rsc.GetString("BatchUploadExtraCategory", "[no brief]"); break;
				case ShowBatchesAs.Description: title = asset.Description.TruncatedForList(); break;
				case ShowBatchesAs.ProjectCode: title = asset.ProjectCode ?? Rsc.GetString("BatchUploadExtraCategory", "[no project]"); break;
				default: title = asset.BriefCode ?? Rsc.GetString("BatchUploadExtraCategory", "[no brief]"); break;
			}
			
			html.Append("<span class='refLocalFile'>");
			
			// The title is HTML-encoded for the href and the visible text and JS-escaped for the
			// onclick argument. Clicking posts the open-file-browser command with the title, and
			// the script's return value decides whether the link is followed.
			html.Append("<a href='"
							+ State.Props.DetailURLPrefix
							+ WebUtility.HtmlEncode(title)
							+ "' onclick='return postActionWithArg(\"LocalFileCommand\", {cmd:" + ((int)LocalFileCommand.OpenFileBrowserForAssets) +
							", arg:\"" + Rsc.EscapeJsString(title, true) + "\"});'>"
						+ WebUtility.HtmlEncode(title)
						+ "</a>");
			
			html.Append("</span>");
		}
		
		public static void AppendSingleStats(StringBuilder html, Asset asset)
		{
			var type = asset.Type.Singularization();
			var date = asset.UploadDate;
			var colorPair = AssetPreview.ColorPairForAccountStatus(asset.AccountStatus);
			var iconText = AssetPreview.IconDescriptionForAccountStatus(asset.AccountStatus);
			// Looks up this asset's stored file and takes its smallest thumbnail's extension,
			// which picks the placeholder icon and the cache argument below.
			var ext = Instance.Files.Get(asset.ID).Thumbnails.Smallest.Extension;
			
			var batchIcon = @"<svg class='ic-12 chart p-0 pr-1'><use xlink:href='#ic-chart' href='#ic-chart' /></svg>";
			// Maps the five listed asset types to colours by position; any other type gets the
			// last colour, sand. The symbol id comes from the singular type name computed above.
			Func<AssetType, string> typeIcon = (source) => { var types = new AssetType[] { AssetType.CreativeIllustration, AssetType.CreativeStill, AssetType.CreativeVideo, AssetType.EditorialStill, AssetType.EditorialVideo }; var index = Array.IndexOf(types, source); var colors = new string[] { "reddeep", "orangedeep", "bluedeep", "greendeep", "purpledeep", "sand" }; var color = index >= 0 ? colors[index] : colors[colors.Length - 1]; var icon = $@"<svg class='ic-12 {color} p-0 pr-1'><use xlink:href='#{type}' href='#{type}' /></svg>"; return icon; };
			var statusIcon = @"<svg class='ic-10 " + colorPair + @"'><use xlink:href='#" + iconText + @"' href='#" + iconText + @"' /></svg>";
			// Shows the medal in the warning colour when the asset is Popular by status or by
			// feature flag, is a favourite, or has a .webm thumbnail. Otherwise the medal is muted
			// and hidden with d-none.
			Func<Asset, string> persistantPopular = (candidate) => { Func<Asset, bool> filter = (Asset item) => { var record = item; if (record.AccountStatus is AccountStatus.Popular || record.Thumbnail.Extension.ToLower() == ".webm" || record.Features.HasFlag(AssetFeature.IsPopular) || record.Favorite) { return true; } return false; }; return (filter(candidate) ? "text-warning" : "text-black-50") + (filter(candidate) ? "" : " d-none"); };
			var fileType = ext.FileType();
		
			// For a .webm extension the script gets the bare token WebImage. Otherwise it gets a
			// JavaScript expression that gives an empty string when the page URL already contains
			// the thumbnail extension, and the extension otherwise.
			var thumbnailCache = ext.ToLowerInvariant() == ".webm" ? "WebImage" : $"(document.URL.indexOf('{asset.Thumbnail.Extension}') > 0 ? '' : '{asset.Thumbnail.Extension}')";

			// The ID with dashes turned into underscores, used as the element-id suffix so the ids
			// match the argument passed to the script.
			Func<Asset, string> doubleQuotes = (Asset item) => { return item.ID.ToString().Replace("-", "_"); };
			
			// The first batch with this asset's brief code; with none the number stays empty.
			html.Append(batchIcon); html.Append("<span class='image-stat-large p-0'>" + State.Batches.Records.FirstOrDefault(record => record.BriefCode == asset.BriefCode)?.ID.ToString().Split('-')[0] + "</span>"); html.Append(typeIcon(asset.Type)); html.Append("<span class='image-stat-large mr-1'>" + type + "</span>");
			// Age in rounded 30-day months: for example, 75 days gives 2.5, which Math.Round's
			// default banker's rounding takes to 2. The upload year that follows is emitted but
			// hidden.
			html.Append(statusIcon); html.Append("<div class='d-inline text-info font-weight-bolder mr-auto lh-n' style='width:28%;'>" + Math.Round((double)(DateTime.Today - date).Value.Days / 30) + "<span style='font-size:10px'>" + Rsc.GetString(7745) + "</span><span style='font-size:5px'>(S)</span></div>"); html.Append("<div class='image-stat-wider-left d-none'>" + date.Value.Year + "</div>");
			html.Append($@"<svg class='ic-12 {persistantPopular(asset)} d-inline p-0' id='inlined-popular-indicator-{doubleQuotes(asset)}'><use xlink:href='#ic-medal' href='#ic-medal' /></svg>");
			// The container starts at zero height. The hidden placeholder image's onload calls
			// loadInlinedThumbnail with the ID suffix, the cache argument and 'preview'.
			html.Append(@"<div class='persistant small w-25 mx-auto my-auto' style='height:0px;overflow:hidden;display:flex;align-items:center;justify-content:center;
						 ' id='inlined-preview-container-" + asset.ID.ToString().Replace("-", "_") + @"'>
				            <img src='" + State.Props.ThemeRootURL + fileType + ".svg' onload=\"loadInlinedThumbnail('" + doubleQuotes(asset) + "'," + thumbnailCache + @", '" + $"preview" + @"' );"" style='display:none;'/>
				           </div>");
			
			html.Append("<a href='#'></a>"); html.Append($@"<svg class='ic-12 red p-0 pl-2' id='inlined-eye-indicator-{doubleQuotes(asset)}'><use xlink:href='#ic-eye' href='#ic-eye' /></svg>");
		}

		public static void AppendSaleTables(StringBuilder html, List<Sale> sales)
		{
		}

		protected static void AppendSaleTable(StringBuilder html, IEnumerable<Sale> sales, string type)
		{
		}
		
		public static void AppendMultiInfo(StringBuilder html, IList<Asset> assets)
		{
			// Null or empty input appends nothing.
			if (assets == null || assets.Count == 0)
				return;

			// The brief link and the country show when every selected asset shares them, as the
			// single-asset info shows them for one.
			if (assets.All(a => a.BriefCode == assets[0].BriefCode && a.ShowBatchesAs == assets[0].ShowBatchesAs))
				AppendBriefCodeWithLink(html, assets[0]);
			// The country is shown only when every asset's country compares equal to the first
			// one's, including when all of them have none.
			if (assets.All(a => a.ShootCountry == assets[0].ShootCountry))
				AppendFieldIfExistsAndNotHidden(html, assets[0], FieldDefs.ShootCountry, assets[0].ShootCountry == null ? null : Rsc.GetString(assets[0].ShootCountry.RscID));

			html.Append("<table class='info'>");
			// One row per asset type, in the enum's order, with the count formatted in the
			// invariant culture.
			foreach (var byType in assets.GroupBy(a => a.Type).OrderBy(g => g.Key))
				BatchPreview.AppendInfoRow(html, byType.Key.Singularization(), byType.Count().ToString(System.Globalization.CultureInfo.InvariantCulture));
			html.Append("</table>");

			html.Append("<ul>");
			foreach (Asset asset in assets)
				html.Append("<li>" + WebUtility.HtmlEncode(String.IsNullOrEmpty(asset.Title) ? asset.Description.TruncatedForList() ?? "" : asset.Title) + "</li>");
			html.Append("</ul>");
			// When clicked, the button takes its argument from the page's selected-records
			// element, not from the assets passed in here.
			AppendActionButton(html, assets, AssetGridCommand.Edit, Rsc.GetString("Edit", null));
		}

		public static void AppendMultiStats(StringBuilder html, IList<Asset> assets)
		{
		}

		static void AppendFieldIfExistsAndNotHidden(StringBuilder html, Asset asset, FieldDef def, string value)
		{
			// Skips fields named in the hidden-field list and null or empty values; the value is
			// HTML-encoded.
			if (!State.ViewOptions.HiddenFieldNames.Contains(def.Name) && !String.IsNullOrEmpty(value))
				html.Append("<p>" + WebUtility.HtmlEncode(value) + "</p>");
		}

		static void AppendActionButton(StringBuilder html, IList<Asset> assets, AssetGridCommand cmd, string label)
		{
			// Posts the command's integer value together with the page's current selection and
			// active hotkeys, both read when the button is clicked.
			html.Append(
				"<button class='btn btn-outline-secondary btn-sm mx-1 longSelection' " +
				"onclick='postActionWithArg(\"AssetGridCommand\", {cmd:" + ((int)cmd) + ", arg:[$(\"#selected-records\").text()], " +
				"hotkeys:[$(\"#header-active-hotkeys\").text()]});'>" +
				label + "</button>");
		}

		static void AppendViewsIndication(StringBuilder html, IList<Asset> assets)
		{
		}

		#region Media Release Detail

		public static void AppendReleases(StringBuilder html, Asset asset)
		{
		}

		#endregion

		#region Component Factories

		public static void AppendCard(StringBuilder html, Asset asset, string headerClass, string headerIconFilename, string headerText, List<string> footerSnippets)
		{
			if (html.Length == 0) return;
		}

		#endregion

	}
}
