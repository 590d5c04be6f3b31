/*
 * Checks the editing rules on model objects, with no controls involved. WithAssets starts a
 * program on a new data folder and, on the main thread, adds an asset per title to the catalogue.
 * It then clears UndoHandler.Default so the history holds only what the check pushes, runs the
 * check, and quits the program whatever happens. The undo tests push entries with PushAndDo, which
 * applies each one. They then count how many Undo calls bring the assets back, which shows which
 * entries merged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EldaTro.Shared;
using Xunit;

namespace EldaTro.Tests
{
	/// <summary>
	/// The rules the asset editing rests on: the digest of a multi-selection, the field checks,
	/// undo entries and their merging. They run on the catalogue of a started program.
	/// </summary>
	public class AssetRuleTests
	{
		/// <summary>
		/// Runs the check on a fresh catalogue holding assets of those titles.
		/// </summary>
		static void WithAssets(Action<List<Asset>> check, params string[] titles)
		{
			ProgramRunner.NewDataFolder();
			var program = ProgramRunner.Start();
			try
			{
				Assert.True(program.Printed("window shown: MainWindow"), program.Output.ToString());
				program.OnMainThread(() =>
				{
					var assets = titles.Select(t => new Asset { ID = Guid.NewGuid(), Title = t }).ToList();
					assets.ForEach(App.CUR.Assets.Add);
					UndoHandler.Default.Clear();
					check(assets);
				});
			}
			finally
			{
				program.Quit();
			}
		}

		/// <summary>
		/// Lake, Lake is one shared title. In Lake, Peak, Peak the titles differ, and Value is
		/// Peak, the title two of the three carry. No asset is deleted, so all are editable.
		/// </summary>
		[Theory]
		[InlineData(new[] { "Lake", "Lake" }, true, "Lake")]
		[InlineData(new[] { "Lake", "Peak", "Peak" }, false, "Peak")]
		public void DigestShowsTheSharedValueOrTheMostFrequentOne(string[] titles, bool single, string value)
		{
			WithAssets(assets =>
			{
				var digest = new AssetDigest(assets);
				Assert.Equal(single, digest.Title.Single);
				Assert.Equal(!single, digest.Title.Multiple);
				Assert.Equal(value, digest.Title.Value);
				Assert.Equal(titles.Length, digest.EditableAssetCount);
				Assert.Equal(titles.Length > 1, digest.IsMulti);
			}, titles);
		}

		[Fact]
		public void DigestLeavesDeletedAssetsOutOfEditingAndCountsFlags()
		{
			WithAssets(assets =>
			{
				assets[1].IsDeleted = true;
				var digest = new AssetDigest(assets);
				// The deleted Peak is ignored, so only Lake feeds the title digest, which is
				// therefore single.
				Assert.Equal(new[] { assets[0] }, digest.EditableAssets);
				Assert.Equal(new[] { assets[1] }, digest.IgnoredAssets);
				Assert.True(digest.Title.Single);

				// A DigestBool given true then false has no single state: State is null and
				// Indeterminate is set.
				var flags = new DigestBool();
				flags.Add(true);
				Assert.True(flags.State);
				flags.Add(false);
				Assert.Null(flags.State);
				Assert.True(flags.Indeterminate);
			}, "Lake", "Peak");
		}

		[Theory]
		[InlineData("Lake", false)]
		[InlineData(null, true)]
		public void TitleCheck(string title, bool error)
		{
			WithAssets(assets =>
			{
				assets[0].Title = title;
				// FieldDef.headline is the field that holds Title, as the next test's pushes show;
				// both this check and AssetTitleError flag the null title and let Lake pass.
				Assert.Equal(error, assets[0].FieldErrors(FieldDef.headline).Length > 0);
				Assert.Equal(error, new AssetTitleError().ErrorStr(assets[0], title ?? "").Length > 0);
			}, "x");
		}

		[Fact]
		public void EditsOfTheSameFieldAndAssetsMergeOthersStack()
		{
			WithAssets(assets =>
			{
				UndoHandler undo = UndoHandler.Default;
				// A then B, on the same field of the same assets, merge into one step.
				undo.PushAndDo(new UndoAssetGenericField<string>(assets, "A", FieldDef.headline));
				undo.PushAndDo(new UndoAssetGenericField<string>(assets, "B", FieldDef.headline));
				// Another field, or the same field of other assets, is a step of its own.
				undo.PushAndDo(new UndoAssetGenericField<string>(assets, "Bern", FieldDef.city));
				undo.PushAndDo(new UndoAssetGenericField<string>(assets.Take(1), "C", FieldDef.headline));
				// C was set on the first asset only, so the second keeps B.
				Assert.Equal(new[] { "C", "B" }, assets.Select(a => a.Title));

				// Three undos take back four pushes: C, then the city, then A and B together,
				// ending at the starting titles.
				undo.Undo();
				Assert.Equal(new[] { "B", "B" }, assets.Select(a => a.Title));
				undo.Undo();
				Assert.All(assets, a => Assert.Null(a.City));
				undo.Undo();
				Assert.Equal(new[] { "Lake", "Peak" }, assets.Select(a => a.Title));
				Assert.False(undo.UndoIsPossible);

				// A new edit after an undo drops the redo history.
				undo.PushAndDo(new UndoAssetGenericField<string>(assets, "D", FieldDef.headline));
				Assert.False(undo.RedoIsPossible);
			}, "Lake", "Peak");
		}

		[Fact]
		public void KeywordEntriesMergeAndShootCountryChangeClearsPositions()
		{
			WithAssets(assets =>
			{
				UndoHandler undo = UndoHandler.Default;
				undo.PushAndDo(new UndoAssetTagTerms(assets, new[] { "lake", "alps" }, null));
				// The second entry adds snow and removes LAKE, which takes out lake despite the
				// case, leaving alps and snow; the two entries merge, so one Undo empties the
				// list.
				undo.PushAndDo(new UndoAssetTagTerms(assets, new[] { "snow" }, new[] { "LAKE" }));
				Assert.Equal(new[] { "alps", "snow" }, assets[0].KeywordList);
				undo.Undo();
				Assert.Empty(assets[0].KeywordList);
				undo.Redo();
				Assert.Equal(new[] { "alps", "snow" }, assets[0].KeywordList);

				var country = new Country(1, "CH", "CH", "CH", "Switzerland");
				assets[0].ShootingPos = "Bern";
				// Setting the shooting country clears the shooting position, which is why it was
				// given Bern first.
				undo.PushAndDo(new UndoAssetShootCountry(assets, country));
				Assert.Same(country, assets[0].ShootCountry);
				Assert.Null(assets[0].ShootingPos);
				undo.Undo();
				Assert.Null(assets[0].ShootCountry);
			}, "Lake", "Peak");
		}

		[Theory]
		[InlineData(Options.PasteFlag_Description | Options.PasteFlag_City, "Lake text", "Bern", new[] { "old" })]
		[InlineData(Options.PasteFlag_ClearKeywords, "old text", null, new string[0])]
		[InlineData(Options.PasteFlag_Keywords, "old text", null, new[] { "lake" })]
		public void PasteAppliesOnlyTheChosenFields(int flags, string description, string city, string[] keywords)
		{
			WithAssets(assets =>
			{
				assets[0].Description = "Lake text";
				assets[0].City = "Bern";
				assets[0].KeywordList = new[] { "lake" };
				assets[1].Description = "old text";
				assets[1].KeywordList = new[] { "old" };
				var vm = new PasteFormVM();
				// The source and target fields are non-public, so reflection sets them and
				// PasteEntry builds its entry without the paste form being shown.
				typeof(PasteFormVM).GetField("SourceAsset", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(vm, assets[0]);
				typeof(PasteFormVM).GetField("TargetAssets", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(vm, new List<Asset> { assets[1] });
				// Per row: description and city copy both and leave the keywords at old;
				// ClearKeywords alone empties them; Keywords replaces old with lake. Title is
				// never chosen, so Peak stays.
				UndoHandler.Default.PushAndDo(vm.PasteEntry(flags));
				Assert.Equal(description, assets[1].Description);
				Assert.Equal(city, assets[1].City);
				Assert.Equal(keywords, assets[1].KeywordList);
				Assert.Equal("Peak", assets[1].Title);
			}, "Lake", "Peak");
		}
	}
}
