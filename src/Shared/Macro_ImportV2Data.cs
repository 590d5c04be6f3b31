namespace EldaTro.Shared
{
	using System.Collections.Generic;
	using System.Linq;
	using System.Net.Http.Json;
	using System.Runtime.CompilerServices;
	using System.Text.Json;
	using CSharp2Json;
	using UtilityPack;

	/// <summary>
	/// Imports release data together with the term and tag sets used to resolve it.
	/// </summary>
	public class Macro_ImportV2Data : Macro
	{
		/// <summary>
		/// Release families can be imported only if their tier has already been calculated)
		/// </summary>
		public static bool CanBeImported
			=> Has_V2Hierarchy();

		/// <summary>
		/// Imported releases keyed by their integer identifier.
		/// </summary>
		public Dictionary<int, Release> ImportedReleases;
		public V2Terms V2Terms;
		public V2Tags V2Tags;

		/// <summary>
		/// True when the legacy v2 release hierarchy can be read: the term and tag sets that
		/// resolve it (the V2Terms and V2Tags files) are both in the legacy data folder
		/// (V2PersistableRootObject.DataFilesPath).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool Has_V2Hierarchy()
		{
			return new V2Terms().FileExists && new V2Tags().FileExists;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Macro_ImportV2Data()
		{
		}

		/// <summary>
		/// Reads the legacy v2 term and tag sets, when they are there, brings their terms (by
		/// numeric ID) and tags (by text) into the catalogue and notes the import.
		/// </summary>
		public void Request()
		{
			if (!CanBeImported)
				return;
			DoAsync(async () =>
			{
				var terms = new V2Terms();
				var tags = new V2Tags();
				if (!terms.UnpersistFromFile() || !tags.UnpersistFromFile())
					return;
				V2Terms = terms;
				V2Tags = tags;
				BeginDo(() =>
				{
					IPersistableCollection<Term> catalogueTerms = App.CUR.Terms;
					foreach (V2Term v2Term in terms.OfType<V2Term>())
						if (int.TryParse(v2Term.ID, out int id) && App.CUR.Terms[id] == null)
							catalogueTerms.Add(new Term { ID = id, EnglishText = v2Term.Text });
					IPersistableCollection<Tag> catalogueTags = App.CUR.Tags;
					foreach (V2Tag v2Tag in tags.OfType<V2Tag>())
						catalogueTags.Add(new Tag { Text = v2Tag.Text });
					App.CUR.Admin.LastV2Import = App.CUR.NowUTC;
					App.CUR.Admin.Persist();
					App.CUR.Tags.PersistIfDirty();
				});
				await System.Threading.Tasks.Task.CompletedTask;
			});
		}

		/// <summary>
		/// Deletes the legacy v2 data files and forgets their import.
		/// </summary>
		public void DeleteV2Data()
		{
			foreach (var file in new V2PersistableRootObject[] { new V2Terms(), new V2Tags() })
				if (file.FileExists)
					System.IO.File.Delete(file.FilePath);
			V2Terms = null;
			V2Tags = null;
			App.CUR.Admin.LastV2Import = null;
			App.CUR.Admin.Persist();
		}
	}
}
