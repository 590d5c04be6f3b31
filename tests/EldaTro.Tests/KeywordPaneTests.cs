/*
 * Builds AssetsKeywordPaneVM by hand from bare AppKit controls, loads it, and shows assets through
 * ModelToView as a selection change. Each test then types into its keyword field and checks the
 * suggestion panel, the assets' keywords and term IDs, and the undo history. Offline runs a test
 * against a fresh program with no services, while the service tests reuse
 * ContributorServiceTests.Start, SignIn and Post. Catalogue terms, tags and assets are added on
 * the main thread. Every pane built goes into Panes, so Close can unload it on the main thread
 * before the program quits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using AppKit;
using EldaTro.Shared;
using Xunit;

namespace EldaTro.Tests
{
	/// <summary>
	/// The keyword pane (AssetsKeywordPaneVM) in the running program, built as a window builds it:
	/// its suggestion box from the catalogue's terms and tags and from the contributor service,
	/// keywords added to the selected assets through the undo history, and its rules.
	/// </summary>
	public class KeywordPaneTests
	{
		/// <summary>
		/// A status whose click the test makes.
		/// </summary>
		class ClickableStatus : GenericFieldStatusVM, IFieldStatusVM
		{
			/// <summary>
			/// Clicked is implemented explicitly, so the pane subscribes through IFieldStatusVM.
			/// Click raises it as a user's click would, and does nothing when no one has
			/// subscribed.
			/// </summary>
			event VM.EventHandler clicked;
			event VM.EventHandler IFieldStatusVM.Clicked { add => clicked += value; remove => clicked -= value; }
			public void Click() => clicked?.Invoke();
		}

		/// <summary>
		/// The pane with a window's controls, loaded and showing the assets.
		/// </summary>
		static AssetsKeywordPaneVM Pane(NSTextField field, ClickableStatus status, params Asset[] assets)
		{
			// Every control the pane uses is set before Load. Each wraps a fresh control, so only
			// the keyword field passed in is driven by the test.
			var pane = new AssetsKeywordPaneVM
			{
				_keywords = new LabelVM(new NSTextField()),
				_terms = new LabelVM(new NSTextField()),
				_tags = new LabelVM(new NSTextField()),
				keywordField = new TextFieldVM(field),
				addKeywords = new ButtonVM(new NSButton()),
				termPanel = new FlowPanelListVM<Term>(),
				tagPanel = new FlowPanelListVM<string>(),
				deleteAllTerms = new ButtonVM(new NSButton()),
				termsStatus = status,
				deleteAllTags = new ButtonVM(new NSButton()),
				suggestionPrefs = new ButtonVM(new NSButton()),
				keywordRefineType = new KeywordRefineTypeVM(),
			};
			// The refine type is loaded before the pane, and the pane before ModelToView.
			// SelectionChanged shows the given assets as if they had just been selected.
			pane.keywordRefineType.Load();
			pane.Load();
			// The pane is recorded before assets are shown, so Close still unloads it if
			// ModelToView throws.
			Panes.Add(pane);
			pane.ModelToView(ThrottleReason.SelectionChanged, new AssetDigest(assets));
			return pane;
		}

		/// <summary>
		/// The panes a test built; they are unloaded (as their window closes) before the program quits.
		/// </summary>
		static readonly List<AssetsKeywordPaneVM> Panes = new List<AssetsKeywordPaneVM>();

		static void Close(ProgramRunner program)
		{
			program.OnMainThread(() => Panes.ForEach(p => p.Unload()));
			Panes.Clear();
		}

		static Asset NewAsset(params string[] keywords)
		{
			// Each asset gets its own path. It is added to App.CUR.Assets on the main thread, as
			// every caller runs it there.
			var asset = new Asset { ID = Guid.NewGuid(), Title = "Harbour", FileOrigPath = "/pictures/" + Guid.NewGuid() + ".jpg", KeywordList = keywords };
			App.CUR.Assets.Add(asset);
			return asset;
		}

		/// <summary>
		/// App.CUR.Terms is cast to IPersistableCollection to reach its Add; AddTag does the same
		/// for tags.
		/// </summary>
		static void AddTerm(int id, string text) => ((IPersistableCollection<Term>)App.CUR.Terms).Add(new Term { ID = id, EnglishText = text });

		static void AddTag(string text) => ((IPersistableCollection<Tag>)App.CUR.Tags).Add(new Tag { Text = text });

		/// <summary>
		/// AllItems is the suggestion panel's text items, in the order shown.
		/// </summary>
		static List<string> Shown(AssetsKeywordPaneVM pane) => pane.suggestionPanel.AllItems;

		/// <summary>
		/// Starts the program on a fresh data folder, runs the test on it and quits it.
		/// </summary>
		static void Offline(Action<ProgramRunner> test)
		{
			ProgramRunner.NewDataFolder();
			var program = ProgramRunner.Start();
			try
			{
				Assert.True(program.Printed("window shown: MainWindow"));
				test(program);
			}
			finally
			{
				// Panes are unloaded before Quit; Quit's result is not asserted here.
				Close(program);
				program.Quit();
			}
		}

		[Fact]
		public void TypingAKeywordShowsTheCataloguesMatchingTermsAndTags()
		{
			Offline(program =>
			{
				var field = new NSTextField();
				AssetsKeywordPaneVM pane = null;
				program.OnMainThread(() =>
				{
					AddTerm(1, "harbour");
					AddTerm(2, "harbour wall");
					AddTerm(3, "boat");
					AddTag("harbourside");
					pane = Pane(field, new ClickableStatus(), NewAsset("harbour"));
					// Only the text after the last comma, 'harb', is matched. The term 'harbour'
					// is left out because the asset already carries it, leaving 'harbour wall' and
					// the tag 'harbourside'.
					field.TypeText("boat, harb");
				});
				Assert.Equal(new[] { "harbour wall", "harbourside" }, Shown(pane));
			});
		}

		[Fact]
		public void TheServicesKeywordsReachTheSuggestionBoxAndLookUpEnteredKeywords()
		{
			var (program, services) = ContributorServiceTests.Start();
			try
			{
				ContributorServiceTests.SignIn(program, "kim", "pw");
				Assert.True(ProgramRunner.WaitFor(() => ESPAuth.Default.IsLoggedIn));
				ContributorServiceTests.Post(services.Root + "standin/keywords", new JsonArray(
					new JsonObject { ["term_id"] = "42", ["term"] = "harbour", ["aliases"] = new JsonArray("port") },
					new JsonObject { ["term_id"] = "7", ["term"] = "boat" }).ToJsonString());
				var field = new NSTextField();
				AssetsKeywordPaneVM pane = null, beside = null;
				Asset asset = null;
				program.OnMainThread(() =>
				{
					asset = NewAsset();
					pane = Pane(field, new ClickableStatus(), asset);
					// another pane open on another asset (as the Assets window beside the Assets section's editor)
					beside = Pane(new NSTextField(), new ClickableStatus(), NewAsset());
					field.TypeText("harbour at dusk");
				});
				// Service suggestions arrive after typing, so they are polled. 'boat' is a service
				// term that does not occur in the text.
				Assert.True(ProgramRunner.WaitFor(() => Shown(pane).Contains("harbour")), string.Join(",", Shown(pane)));
				Assert.DoesNotContain("boat", Shown(pane));
				// An empty main-thread call lets queued work run before the other pane is checked,
				// so its empty box means it got nothing, not that it is early.
				program.OnMainThread(() => { });
				Assert.Empty(Shown(beside));

				// EndEditing commits the line. 'port' resolves to service term 42 and is stored as
				// its text 'harbour', while 'sky' stays a free keyword.
				program.OnMainThread(() => { field.TypeText("port, sky"); field.EndEditing(); });
				Assert.True(ProgramRunner.WaitFor(() => asset.KeywordList.Length == 2), string.Join(",", asset.KeywordList));
				Assert.Equal(new[] { 42 }, asset.TermIDs);
				Assert.Equal(new[] { "harbour", "sky" }, asset.KeywordList.OrderBy(k => k));
				// The service's term 42 is added to the catalogue's terms with its text.
				Assert.Equal("harbour", App.CUR.Terms[42].Text);
			}
			finally
			{
				Close(program);
				ContributorServiceTests.Stop(program, services);
			}
		}

		[Fact]
		public void AnUploadedAssetsVisualSuggestionsAndItsImagesColourTermsReachTheSuggestionBox()
		{
			var (program, services) = ContributorServiceTests.Start();
			try
			{
				ContributorServiceTests.SignIn(program, "lea", "pw");
				Assert.True(ProgramRunner.WaitFor(() => ESPAuth.Default.IsLoggedIn));
				// An uploaded navy image; the catalogue's term data holds two colour terms.
				var added = ContributorServiceTests.AddAssets(program, new Batch { Name = "Quay" }, System.IO.Directory.CreateTempSubdirectory().FullName, AssetStatus.QueuedForUpload, "quay.png", "pier.png");
				var (asset, pier) = (added[0], added[1]);
				// Only quay.png is overwritten with a real 20x20 navy PNG; pier.png keeps the
				// random bytes from AddAssets.
				using (var image = new SkiaSharp.SKBitmap(20, 20))
				{
					image.Erase(SkiaSharp.SKColors.Navy);
					System.IO.File.WriteAllBytes(asset.FileOrigPath, image.Encode(SkiaSharp.SKEncodedImageFormat.Png, 100).ToArray());
				}
				// Uploaded without submitting, so it stays editable.
				program.OnMainThread(() => { App.CUR.Options.SubmitAfterUpload = false; MacPlatform.Default.StartUpload(); });
				Assert.True(ProgramRunner.WaitFor(() => asset.ESPID != null && asset.UploadStatus == AssetStatus.ToSubmit && pier.ESPID != null), "not uploaded");
				// Each visual suggestion names its contribution, so term 55 belongs to the first
				// asset and term 56 to pier.
				ContributorServiceTests.Post(services.Root + "standin/visual_suggestions", new JsonArray(
					new JsonObject { ["contribution_id"] = asset.ESPID, ["term_id"] = "55", ["term"] = "quay" },
					new JsonObject { ["contribution_id"] = pier.ESPID, ["term_id"] = "56", ["term"] = "jetty" }).ToJsonString());
				// The default term data holds two colour terms, so the navy image's colour can be
				// matched to 'Navy'.
				program.OnMainThread(() => App.CUR.Terms.DefaultTermData = new Dictionary<int, Terms.TermData>
				{
					[900] = new Terms.TermData { Category = TermCategory.Color, Text = "Navy" },
					[901] = new Terms.TermData { Category = TermCategory.Color, Text = "White" },
				});

				AssetsKeywordPaneVM pane = null, beside = null;
				var field = new NSTextField();
				// Another pane opened at once on the other photo (as the Assets window beside the section's editor) gets its own cards;
				// pier.png holds no picture, so its colour request fails, and the first pane's colour cards come all the same.
				program.OnMainThread(() => { pane = Pane(field, new ClickableStatus(), asset); beside = Pane(new NSTextField(), new ClickableStatus(), pier); });
				Assert.True(ProgramRunner.WaitFor(() => Shown(pane).Contains("quay") && Shown(pane).Contains("Navy") && Shown(beside).Contains("jetty")), string.Join(",", Shown(pane)));
				Assert.DoesNotContain("quay", Shown(beside));
				// While a keyword is typed, the box shows its matches and the asset's cards still.
				program.OnMainThread(() => { AddTerm(5, "lighthouse"); field.TypeText("light"); });
				Assert.True(ProgramRunner.WaitFor(() => Shown(pane).Contains("lighthouse") && Shown(pane).Contains("quay") && Shown(pane).Contains("Navy")), string.Join(",", Shown(pane)));
				// Another photo, not uploaded: its cards are its colours only, not the first one's suggestions.
				var other = ContributorServiceTests.AddAssets(program, new Batch { Name = "Dock" }, System.IO.Path.GetDirectoryName(asset.FileOrigPath), AssetStatus.ToEdit, "dock.png")[0];
				System.IO.File.Copy(asset.FileOrigPath, other.FileOrigPath, true);
				program.OnMainThread(() => pane.ModelToView(ThrottleReason.SelectionChanged, new AssetDigest(new[] { other })));
				program.OnMainThread(() => { });
				Assert.Empty(Shown(pane).Intersect(new[] { "lighthouse", "quay" }));
				program.OnMainThread(() => field.TypeText("light"));
				program.OnMainThread(() => { }); // the box's queued additions have run
				Assert.DoesNotContain("quay", Shown(pane));
				// AllShownCueCards[1] holds the colour cards; the colour comes later than the
				// typed matches, so it is polled.
				Assert.True(ProgramRunner.WaitFor(() => pane.AllShownCueCards[1].AllItems.Contains("Navy")));
				program.OnMainThread(() => field.TypeText("lig"));
				program.OnMainThread(() => { });
				Assert.DoesNotContain("quay", Shown(pane));
				// The prefetch (as the portfolio queues it) keeps the service's visual suggestions in the asset.
				Macros.PrefetchVisualSuggestions.Request(asset.ID);
				Assert.True(ProgramRunner.WaitFor(() => asset.VisualSuggestions?.SequenceEqual(new[] { 55 }) == true));
			}
			finally
			{
				Close(program);
				ContributorServiceTests.Stop(program, services);
			}
		}

		[Fact]
		public void AKeywordChosenInTheSuggestionBoxGoesToBothSelectedAssetsAsOneUndoStep()
		{
			Offline(program =>
			{
				var field = new NSTextField();
				AssetsKeywordPaneVM pane = null;
				Asset first = null, second = null;
				program.OnMainThread(() =>
				{
					AddTerm(5, "lighthouse");
					AddTerm(6, "lightning");
					first = NewAsset("sea");
					second = NewAsset();
					pane = Pane(field, new ClickableStatus(), first, second);
					field.TypeText("light");
				});
				Assert.Equal(new[] { "lighthouse", "lightning" }, Shown(pane));
				// Choose adds the term to every asset the pane shows; the box is then rebuilt
				// without the keyword both assets now carry.
				program.OnMainThread(() => pane.suggestionPanel.ItemOf("lighthouse").Choose());
				// the same assets shown again keep the box, less the keyword they now carry
				Assert.Equal(new[] { "lightning" }, Shown(pane));
				// The new keyword is appended after the existing ones, and term 5 is recorded in
				// both assets' TermIDs.
				Assert.Equal(new[] { "sea", "lighthouse" }, first.KeywordList);
				Assert.Equal(new[] { "lighthouse" }, second.KeywordList);
				Assert.All(new[] { first, second }, a => Assert.Equal(new[] { 5 }, a.TermIDs));
				Assert.True(ProgramRunner.WaitFor(() => pane.termPanel.AllItems.Select(t => t.ID).SequenceEqual(new[] { 5 })));

				// One Undo takes the keyword out of both assets, so the choice was a single undo
				// step.
				program.OnMainThread(() => UndoHandler.Default.Undo());
				Assert.Equal(new[] { "sea" }, first.KeywordList);
				Assert.Empty(second.KeywordList);
				Assert.Empty(second.TermIDs);

				// After undo, publishing NewTermEvent for term 5 through DM.MessageHub must report
				// UIUpdateRequired and leaves the second asset with 'lighthouse' again.
				program.OnMainThread(() => Assert.True(DM.MessageHub.Publish(new NewTermEvent(5, NewTermEvent.AttachedEventType.KeywordTag, "", null, false)).UIUpdateRequired));
				Assert.Equal(new[] { "lighthouse" }, second.KeywordList);
			});
		}

		[Theory]
		[InlineData("harb", "harbour wall|harbourside|old harbour|dockharbour")]
		[InlineData("HARBOUR W", "harbour wall")]
		[InlineData("  ", "")]
		[InlineData("zebra", "")]
		public void LocalSuggestionsPutPrefixesFirstThenWordStartsThenTheRest(string typed, string expected)
		{
			Offline(program =>
			{
				program.OnMainThread(() =>
				{
					AddTerm(1, "dockharbour");
					AddTerm(2, "old harbour");
					AddTerm(3, "harbour wall");
					AddTerm(4, "harbour");
					AddTag("harbourside");
					AddTag("Harbour Wall");
					// Matching ignores case. Prefixes come first ('harbour wall', 'harbourside'),
					// then word starts ('old harbour'), then other contains ('dockharbour').
					// 'harbour' is dropped because it equals the excluded 'Harbour', and the tag
					// 'Harbour Wall' merges with the term. Blank text gives nothing.
					var shown = AssetsKeywordPaneVM.LocalSuggestions(typed, new[] { "Harbour" }, AssetsKeywordPaneVM.MaxLocalSuggestions);
					Assert.Equal(expected, string.Join("|", shown));
				});
			});
		}

		[Theory]
		[InlineData(48, 3, 50, 1)]
		[InlineData(40, 3, 43, 0)]
		public void ClickingTheTermsStatusCapsTheTermsAddedLastAsOneUndoStep(int freeKeywords, int terms, int keptKeywords, int removedTerms)
		{
			Offline(program =>
			{
				program.OnMainThread(() =>
				{
					// 48 free keywords plus 3 terms make 51, so the click removes the last term to
					// reach 50. With 40 + 3 = 43 nothing is over, so nothing is removed and there
					// is no undo step.
					for (int i = 1; i <= terms; i++)
						AddTerm(i, "term " + i);
					Asset asset = NewAsset(Enumerable.Range(0, freeKeywords).Select(i => "kw" + i).Concat(Enumerable.Range(1, terms).Select(i => "term " + i)).ToArray());
					asset.TermIDs = Enumerable.Range(1, terms).ToArray();
					var status = new ClickableStatus();
					Pane(new NSTextField(), status, asset);
					status.Click();
					Assert.Equal(keptKeywords, asset.KeywordList.Length);
					Assert.Equal(Enumerable.Range(1, terms - removedTerms), asset.TermIDs);
					if (removedTerms > 0)
					{
						UndoHandler.Default.Undo();
						Assert.Equal(freeKeywords + terms, asset.KeywordList.Length);
						Assert.Equal(Enumerable.Range(1, terms), asset.TermIDs);
						UndoHandler.Default.Redo();
						Assert.Equal(keptKeywords, asset.KeywordList.Length);
						Assert.DoesNotContain("term " + terms, asset.KeywordList);
					}
				});
			});
		}

		[Theory]
		[InlineData("sky, Sky ; sea,,", "sky|sea", "")]
		[InlineData(" old harbour ; Boat", "boat|old harbour", "3")]
		public void AnEnteredLineAddsEachKeywordOnceAndTheCataloguesTermsAsTerms(string text, string keywords, string termIDs)
		{
			Offline(program =>
			{
				var field = new NSTextField();
				Asset asset = null;
				program.OnMainThread(() =>
				{
					AddTerm(3, "boat");
					asset = NewAsset();
					Pane(field, new ClickableStatus(), asset);
					// 'sky, Sky ; sea,,' splits on commas and semicolons and drops blanks and the
					// repeat that differs only in case, giving sky|sea. ' old harbour ; Boat' is
					// trimmed, and 'Boat' matches term 3, stored as 'boat' and listed first.
					field.TypeText(text);
					field.EndEditing();
				});
				Assert.True(ProgramRunner.WaitFor(() => string.Join("|", asset.KeywordList) == keywords), string.Join("|", asset.KeywordList));
				Assert.Equal(termIDs, string.Join("|", asset.TermIDs));
			});
		}

		[Theory]
		[InlineData(KeywordRefineType.Emotions, "sunset", -1)]
		[InlineData(KeywordRefineType.Specific_WithSample, "sunset beach", 1)]
		public void TheRefineTypeIsChosenAndEmotionsKeepTheFirstWord(KeywordRefineType type, string text, int chosen)
		{
			Offline(program =>
			{
				var field = new NSTextField();
				AssetsKeywordPaneVM pane = null;
				program.OnMainThread(() =>
				{
					pane = Pane(field, new ClickableStatus(), NewAsset());
					field.TypeText("sunset beach");
					// Emotions cuts the field to its first word, 'sunset', and its choice index is
					// not checked. Specific_WithSample keeps the text and selects choice 1.
					pane.ActivateRefineType(type);
				});
				Assert.True(ProgramRunner.WaitFor(() => field.StringValue == text), field.StringValue);
				Assert.Equal(type, pane.keywordRefineType.Type);
				if (chosen >= 0)
					Assert.Equal(chosen, pane.keywordRefineType.Choice.SelectedIndex);
			});
		}
	}
}
