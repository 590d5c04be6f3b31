using System.IO;

namespace EldaTro.Shared
{
	/// <summary>
	/// Background job that re-imports the file of one asset.
	/// </summary>
	public class Macro_ReImportAsset : Macro
	{
		public Macro_ReImportAsset() : base("ReImportAsset") { }

		/// <summary>
		/// Reads the asset's file (the one given, else its original) again: its metadata, size and
		/// pixels replace the stored ones, the catalogue's copy is renewed when copy-on-import
		/// holds, and the thumbnails are made again. A file outside Env's limits is reported and
		/// leaves the asset as it was.
		/// </summary>
		public void Request(Asset asset, string path = null)
		{
			if (asset == null)
				return;
			path ??= asset.FileOrigPath;
			DoAsync(() =>
			{
				MediaFileInfo info = Macro_AddAssets.ReadFile(path);
				var refusal = info == null ? Macro_AddAssets.Refusal.Unreadable : Macro_AddAssets.CheckLimits(asset.AssetType, info.FileSize, info.Width, info.Height, path);
				if (refusal != Macro_AddAssets.Refusal.None)
				{
					AlertBridge.ShowErrorAlert((Path.GetFileName(path) + " " + Rsc.GetString("ImportRefused" + refusal, "")).Trim());
					return System.Threading.Tasks.Task.CompletedTask;
				}
				asset.FileOrigPath = path;
				asset.SetFileInfo(info, true);
				Batch batch = App.CUR.Batches.AsList.Find(b => b.ID == asset.BatchID);
				if (batch != null && App.CUR.Admin.CopyFileOnImport(batch.Type))
					File.Copy(path, Img.GetPath(ImgSize.FullRes, asset.ID, asset.ImgType), true);
				App.CUR.Assets.NotifyItemChanged(asset, true);
				Macros.GenerateThumbs.Request(asset);
				return System.Threading.Tasks.Task.CompletedTask;
			});
		}
	}
}
