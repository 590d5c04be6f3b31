using System;
using System.Collections.Generic;
using EldaTro.Shared;
using Xunit;

namespace EldaTro.Tests
{
	/// <summary>
	/// The general pane's fields (UIField) in the running program: a field shows the value the
	/// edited assets share, saves a change to all of them as one undo step, and shows the field's
	/// errors on its status.
	/// </summary>
	public class GeneralPaneTests
	{
		[Theory]
		[InlineData("Lake", "Lake", "Lake")]
		[InlineData("Lake", "Peak", "")]
		public void FieldShowsTheSharedValueSavesAsOneUndoStepAndShowsErrors(string first, string second, string shown)
		{
			ProgramRunner.NewDataFolder();
			var program = ProgramRunner.Start();
			try
			{
				Assert.True(program.Printed("window shown: MainWindow"), program.Output.ToString());
				program.OnMainThread(() =>
				{
					var assets = new List<Asset>
					{
						new Asset { ID = Guid.NewGuid(), Title = first, FileOrigPath = "/pictures/a.jpg" },
						new Asset { ID = Guid.NewGuid(), Title = second, FileOrigPath = "/pictures/b.jpg" },
					};
					assets.ForEach(App.CUR.Assets.Add);
					var box = new GenericTextBoxVM();
					var status = new GenericFieldStatusVM();
					UIField.Define(box, FieldDef.headline, status);
					var field = new UIField(box, "");
					field.Subscribe(AppSettings.AssetLogic);
					field.ModelToView(new AssetDigest(assets));
					Assert.Equal(shown, box.Text ?? "");

					box.Text = "Glacier";
					Assert.All(assets, a => Assert.Equal("Glacier", a.Title));
					UndoHandler.Default.Undo();
					Assert.Equal(first, assets[0].Title);
					Assert.Equal(second, assets[1].Title);

					box.Text = "";
					field.Validate(true);
					Assert.True(status.HasError);
					field.Validate(false);
					Assert.False(status.HasError);
				});
			}
			finally
			{
				program.Quit();
			}
		}
	}
}
