/*
 * Loads metadata rows from a sequence of files, one after another, into a single list, then drops
 * every row flagged PlatformNone.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using System.IO;

namespace EldaTro.Shared
{
	public partial class CSV_MetadataGroup
	{
		protected BatchType Type;
		protected List<CSV_Metadata> MetadataItems;

		public CSV_MetadataGroup(BatchType batchType)
		{
			Type = batchType;
			MetadataItems = new List<CSV_Metadata>();
		}

		public int ItemCount { get { return MetadataItems.Count; } }

		public async Task loadFilesSerially(IEnumerable<string> paths)
		{
			foreach (var path in paths)
			{
				await loadFile(path).ConfigureAwait(false);

				// This extension test ignores case; the one passed to the header reader during
				// load does not.
				if (path.ToLower().EndsWith(".csv"))
				{
					Mchk.SendMetadataSaveFirstFive(path);
				}
			}

            MetadataItems.RemoveAll(metadata => metadata.PlatformNone);
        }

        async Task loadFile(string path)
        {
            using (var AuthStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			{
				using (var Reader = new StreamReader(AuthStream, Encoding.UTF8, true))
				{
                    // Header preparation sits outside the try, so an exception here leaves
                    // loadFilesSerially and skips any remaining paths.
                    CSV_MetadataHeader Header = await CSV_MetadataHeader.PrepareCsvHeaderAndAdvanceReader(Reader, path.EndsWith(".csv"));
                    string file = Path.GetFileNameWithoutExtension(path);

                    while (true)
					{
						try
						{
							EldaTro.Shared.CSV_Metadata item = await CSV_Metadata.PrepareForColumnsHeaderUsing(Reader, Header, Type, path).ConfigureAwait(false);
							if (item == null)
							{
								break;
							}

							MetadataItems.Add(item);
						}
						catch (Exception e)
						{
							// A bad row ends this file only: rows already read stay in the list,
							// and the caller still moves on to the next path.
							AlertBridge.ShowErrorAlert(file + " reported error: " + e.Message);
                            return;
						}
					}
				}
			}

			return;
		}
	}
}
