using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using AppKit;
using Foundation;
using EldaTro.Shared;
using Xunit;

namespace EldaTro.Tests
{
	/// <summary>
	/// The asset edit form (AssetsFormVM) in the running program: the contributor service's field
	/// restrictions and controlled values in the editor, the Assets section's preview, and the
	/// release pane assigning a release.
	/// </summary>
	public class AssetEditorTests2
	{
		static MainWindowController Main => MacPlatform.Default.MainWindowController;

		/// <summary>
		/// Adds a batch with a creative still of that title, shows the Assets section and selects it.
		/// </summary>
		static (AssetListController, Asset) ShowAsset(ProgramRunner program, string title)
		{
			AssetListController pane = null;
			Asset asset = null;
			program.OnMainThread(() =>
			{
				var batch = new Batch { ID = Guid.NewGuid(), Name = "Alps" };
				App.CUR.Batches.Add(batch);
				asset = new Asset { ID = Guid.NewGuid(), Title = title, Type = AssetType.CreativeStill, FileOrigPath = "/pictures/" + title + ".jpg" };
				asset.SetBatchID(batch.ID);
				App.CUR.Assets.Add(asset);
				var sourceList = ProgramRunner.Outlet<SourceListView>(Main, "sourceList");
				sourceList.SelectRow(sourceList.Items.FindIndex(item => item.Section == UISection.Assets), false);
				pane = (AssetListController)Main.SectionController;
				ProgramRunner.Outlet<NSDMTableView>(pane, "grid").SelectRow(pane.Grid.Items.IndexOf(asset), false);
			});
			return (pane, asset);
		}

		[Fact]
		public void TheServicesRestrictionsAndControlledValuesReachTheEditorsChoicesAndChecks()
		{
			var (program, services) = ContributorServiceTests.Start();
			try
			{
				ContributorServiceTests.Post(services.Root + "standin/field_restrictions/" + AssetAPIType.istock_creative_still, new JsonObject
				{
					["model_class"] = "image",
					["body"] = new JsonObject
					{
						["caption"] = new JsonObject { ["required_for_publish"] = true },
						["city"] = new JsonObject { ["restriction"] = "read_only" },
						["rank"] = new JsonObject { ["restriction"] = "hidden" },
					},
				}.ToJsonString());
				ContributorServiceTests.Post(services.Root + "standin/controlled_values", new JsonObject { ["visual_color"] = new JsonArray("Color", "Black and white") }.ToJsonString());
				ContributorServiceTests.SignIn(program, "ida", "pw");
				Assert.True(ProgramRunner.WaitFor(() => App.CUR.Admin.FieldRestrictions != null && App.CUR.Admin.LastFieldRestrictionFetch != null));

				var (pane, asset) = ShowAsset(program, "Lake");
				var visualColor = ProgramRunner.Outlet<NSPopUpButton>(pane, "visualColor");
				Assert.True(ProgramRunner.WaitFor(() => Enumerable.Range(0, (int)visualColor.ItemCount).Any(i => visualColor.ItemTitle(i) == "Black and white")));
				// The pick is kept as the value's place in the service's values.
				program.OnMainThread(() => { visualColor.SelectItem(Enumerable.Range(0, (int)visualColor.ItemCount).First(i => visualColor.ItemTitle(i) == "Black and white")); visualColor.PerformClick(null); });
				Assert.True(ProgramRunner.WaitFor(() => asset.VisualColor == 2));
				// A description the service requires is missing: its status says so.
				var descriptionStatus = ProgramRunner.Outlet<NSDMImageView>(pane, "descriptionStatus");
				Assert.False(string.IsNullOrEmpty(descriptionStatus.ToolTip));
				// The read-only city cannot be changed; the hidden rank is not shown.
				var city = ProgramRunner.Outlet<NSComboBox>(pane, "city");
				Assert.False(city.Enabled);
				Assert.True(ProgramRunner.Outlet<NSPopUpButton>(pane, "rank").Hidden);
				program.OnMainThread(() => { city.StringValue = "Bern"; city.EndEditing(); });
				Assert.Null(asset.City);

				// Picking a controlled value sets it; a description clears the error.
				var description = ProgramRunner.Outlet<NSTextView>(pane, "description");
				program.OnMainThread(() => { description.Value = "A lake"; description.Delegate.TextDidChange(null); });
				Assert.Equal("A lake", asset.Description);
				Assert.True(ProgramRunner.WaitFor(() => string.IsNullOrEmpty(descriptionStatus.ToolTip)));
			}
			finally
			{
				ContributorServiceTests.Stop(program, services);
			}
		}

		[Fact]
		public void ThePreviewAndTheFormsCountsShowTheSelectedAsset()
		{
			ProgramRunner.NewDataFolder();
			var program = ProgramRunner.Start();
			try
			{
				Assert.True(program.Printed("window shown: MainWindow"), program.Output.ToString());
				var (pane, asset) = ShowAsset(program, "Glacier");
				var webView = ProgramRunner.Outlet<WebKit.WebView>(pane, "webViewInfo");
				// The form counts the selection by type.
				Assert.Equal("1", ProgramRunner.Outlet<NSButton>(pane, "creativeImageCount").Title);
				Assert.Equal("0", ProgramRunner.Outlet<NSButton>(pane, "creativeVideoCount").Title);
				// The page marks the asset by its ID; the place it was shot shows when it is set.
				string id = asset.ID.ToString().Replace("-", "_");
				Assert.True(ProgramRunner.WaitFor(() => webView.LastRequestUrl != null
					&& System.IO.File.ReadAllText(webView.LastRequestUrl.Path).Contains(id)), program.Output.ToString());
				// A city typed in the editor shows in the preview.
				var city = ProgramRunner.Outlet<NSComboBox>(pane, "city");
				program.OnMainThread(() => { city.StringValue = "Zermatt"; city.EndEditing(); });
				Assert.Equal("Zermatt", asset.City);
				Assert.True(ProgramRunner.WaitFor(() => System.IO.File.ReadAllText(webView.LastRequestUrl.Path).Contains("Zermatt")));
			}
			finally
			{
				program.Quit();
			}
		}

		[Fact]
		public void TheReleasesTabAssignsAReleaseToTheAssetAsOneUndoStep()
		{
			ProgramRunner.NewDataFolder();
			var program = ProgramRunner.Start();
			try
			{
				Assert.True(program.Printed("window shown: MainWindow"), program.Output.ToString());
				var release = new Release { Name = "Model Ann" };
				program.OnMainThread(() => App.CUR.Releases.Add(release));
				var (pane, asset) = ShowAsset(program, "Lake");
				var grid = ProgramRunner.Outlet<NSTableView>(pane, "releaseGrid");
				program.OnMainThread(() =>
				{
					ProgramRunner.Outlet<NSTabView>(pane, "tabPanel").SelectAt(2);
					var showAll = ProgramRunner.Outlet<NSButton>(pane, "showAllReleases");
					showAll.State = NSCellStateValue.On;
					showAll.PerformClick(null);
				});
				Assert.Equal(1, (int)grid.RowCount);
				program.OnMainThread(() => ObjCRuntime.Runtime.TrySend(grid.DataSource, "tableView:setObjectValue:forTableColumn:row:",
					new object[] { grid, new NSNumber(1), null, (nint)0 }, out _));
				Assert.Equal(new[] { release.ID }, asset.ReleaseIDs);
				program.OnMainThread(() => Main.Undo(null));
				Assert.Empty(asset.ReleaseIDs);
			}
			finally
			{
				program.Quit();
			}
		}

		[Fact]
		public void TheAssetsWindowsUndoPanelNamesTheEditItWouldUndoAndUndoesIt()
		{
			ProgramRunner.NewDataFolder();
			var program = ProgramRunner.Start();
			try
			{
				Assert.True(program.Printed("window shown: MainWindow"), program.Output.ToString());
				var (pane, asset) = ShowAsset(program, "Lake");
				program.OnMainThread(() => pane.Exec(AssetGridCommand.Edit));
				Assert.True(program.Printed("window shown: AssetsWindow"), program.Output.ToString());
				var window = MacPlatform.Default.AssetsWindowController;
				var undo = ProgramRunner.Outlet<NSDMButton>(window, "undo");
				var lastAction = ProgramRunner.Outlet<NSTextField>(window, "lastAction");
				Assert.False(undo.Enabled);

				var title = ProgramRunner.Outlet<NSComboBox>(window, "title");
				program.OnMainThread(() => { title.StringValue = "Peak"; title.EndEditing(); });
				Assert.Equal("Peak", asset.Title);
				Assert.True(undo.Enabled);
				// Over the button, the panel counts the edits it would undo; leaving it shows the
				// last change again.
				program.OnMainThread(() => undo.MouseEntered(null));
				Assert.StartsWith("Undo #1", lastAction.StringValue);
				Assert.Equal(1, (int)undo.AlphaValue);
				program.OnMainThread(() => undo.MouseExited(null));
				Assert.DoesNotContain("#", lastAction.StringValue);
				program.OnMainThread(() => undo.PerformClick(null));
				Assert.True(ProgramRunner.WaitFor(() => asset.Title == "Lake" && !undo.Enabled));

				// The window's release pane hides the File menu while it is loaded; closing the
				// window unloads it.
				Assert.True(AppManager.GUI.FileMenu.Hidden);
				program.OnMainThread(() => window.Window.Close());
				Assert.False(AppManager.GUI.FileMenu.Hidden);
			}
			finally
			{
				program.Quit();
			}
		}

		[Fact]
		public void ShootDateAndCountryAreSetThroughTheGeneralPane()
		{
			ProgramRunner.NewDataFolder();
			var program = ProgramRunner.Start();
			try
			{
				Assert.True(program.Printed("window shown: MainWindow"), program.Output.ToString());
				var (pane, asset) = ShowAsset(program, "Lake");
				var shootDate = ProgramRunner.Outlet<NSComboBox>(pane, "shootDate");
				program.OnMainThread(() => { shootDate.StringValue = "2024-05-17"; shootDate.EndEditing(); });
				Assert.True(ProgramRunner.WaitFor(() => asset.ShootDate == new DateTime(2024, 5, 17)));
				// Text that is no date keeps the stored one and shows the field's error.
				program.OnMainThread(() => { shootDate.StringValue = "2021-02-30"; shootDate.EndEditing(); });
				Assert.Equal(new DateTime(2024, 5, 17), asset.ShootDate);
				Assert.False(string.IsNullOrEmpty(ProgramRunner.Outlet<NSDMImageView>(pane, "shootDateStatus").ToolTip));

				// The country list starts with the empty placeholder, then the catalogue's countries.
				var country = ProgramRunner.Outlet<NSPopUpButton>(pane, "shootCountry");
				Country second = App.CUR.Refs.Countries.SortedCountries[1];
				Assert.Equal("", country.ItemTitle(0));
				program.OnMainThread(() => { country.SelectItem(2); country.PerformClick(null); });
				Assert.True(ProgramRunner.WaitFor(() => asset.ShootCountry == second));
				program.OnMainThread(() => Main.Undo(null));
				Assert.True(ProgramRunner.WaitFor(() => asset.ShootCountry == null));
			}
			finally
			{
				program.Quit();
			}
		}

		[Fact]
		public void TheThumbnailSliderSetsAVideosPosterTimecode()
		{
			string video = MediaFiles.Video(MediaFiles.NewFolder(), "waves.mov");
			ProgramRunner.NewDataFolder();
			var program = ProgramRunner.Start();
			try
			{
				Assert.True(program.Printed("window shown: MainWindow"), program.Output.ToString());
				AssetListController pane = null;
				Asset asset = null;
				program.OnMainThread(() =>
				{
					asset = new Asset { ID = Guid.NewGuid(), Title = "Waves", Type = AssetType.CreativeVideo, FileOrigPath = video };
					// The catalogue holds the clip's thumbnail.
					string thumb = Img.GetPath(ImgSize.SmallThumb, asset.ID, ImgType.jpg);
					System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(thumb));
					System.IO.File.WriteAllBytes(thumb, new byte[] { 1 });
					App.CUR.Assets.Add(asset);
					var sourceList = ProgramRunner.Outlet<SourceListView>(Main, "sourceList");
					sourceList.SelectRow(sourceList.Items.FindIndex(item => item.Section == UISection.Assets), false);
					pane = (AssetListController)Main.SectionController;
					ProgramRunner.Outlet<NSDMTableView>(pane, "grid").SelectRow(0, false);
				});
				var slider = ProgramRunner.Outlet<NSSlider>(pane, "thumbnailSlider");
				Assert.True(ProgramRunner.WaitFor(() => slider.MaxValue == 2));
				// Showing the clip sets no timecode (the form saves a second after a change); moving
				// the slider does, once it rests.
				System.Threading.Thread.Sleep(1500);
				Assert.Null(asset.PosterFrame);
				program.OnMainThread(() => { slider.DoubleValue = 1; slider.PerformClick(null); });
				Assert.True(ProgramRunner.WaitFor(() => asset.PosterFrame == TimeSpan.FromSeconds(1)), asset.PosterFrame?.ToString());
				// Moves made while a frame is extracted: the last one is kept.
				foreach (double position in new[] { 2.0, 0, 2, 0, 2 })
				{
					program.OnMainThread(() => { slider.DoubleValue = position; slider.PerformClick(null); });
					System.Threading.Thread.Sleep(20);
				}
				Assert.True(ProgramRunner.WaitFor(() => asset.PosterFrame == TimeSpan.FromSeconds(2)), asset.PosterFrame?.ToString());
				program.OnMainThread(() => Main.Undo(null));
				Assert.Null(asset.PosterFrame);
			}
			finally
			{
				program.Quit();
			}
		}

		[Theory]
		[InlineData("read_only", true, "none", false, true, true)]
		[InlineData("hidden", false, null, true, false, false)]
		[InlineData(null, false, null, false, false, false)]
		public void AServiceRuleIsReadIntoTheFieldsRestriction(string restriction, bool required, string defaultValue, bool hidden, bool readOnly, bool hasDefault)
		{
			var rules = new FieldRestrictions();
			var reply = new ESP_FieldRestrictions { body = new Dictionary<string, ESP_FieldRestriction>
			{
				["caption"] = new ESP_FieldRestriction { restriction = restriction, required_for_publish = required, default_value = defaultValue },
				["no_such_field"] = new ESP_FieldRestriction { restriction = "hidden" },
			} };
			rules.Read(AssetAPIType.istock_creative_still, reply);
			FieldRestriction rule = rules.Get(AssetAPIType.istock_creative_still, FieldDef.caption);
			Assert.Equal((required, hidden, readOnly, hasDefault, defaultValue), (rule.Required, rule.Hidden, rule.ReadOnly, rule.HasDefault, rule.DefaultAsString));
			// Other asset types, and fields the program does not know, have no rule.
			Assert.Null(rules.Get(AssetAPIType.istock_creative_video, FieldDef.caption));
			Assert.Null(rules.Get(AssetAPIType.istock_creative_still, FieldDef.headline));
		}
	}
}
