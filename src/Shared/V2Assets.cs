using System;
using SkiaSharp;
using System.IO;
using System.Diagnostics;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using EldaTro.Shared.Macros;
using System.Threading;
using System.Threading.Tasks;

namespace EldaTro.Shared
{
	public class V2Assets : V2PersistableRootObject
	{
		#region DATA

		protected override int PersistID => Defs.ObjID_Assets;
		protected override string NameForFile => this.GetType().Name;

		#endregion

		#region EXECUTION

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void UnpersistFromFiles(CancellationToken cancellationToken)
		{
			var MacroFiles=new Macro_Files(Program.DataFilesPath,cancellationToken);

			MacroFiles.Execute();

			// One status request per asset, with at most one per processor running at a time.
			Parallel.ForEach(this,new ParallelOptions()
			{
				CancellationToken=cancellationToken,
				MaxDegreeOfParallelism=Environment.ProcessorCount,
			},asset=>
			{
				try
				{
					Asset TrueAsset=asset;

					// Only assets that are not client assets are queried.
					if(!asset.MediaInfo.IsClient)
					{
						var MacroAssetStatus=new Macro_GetAssetStatus(1,asset.ID,cancellationToken);

						MacroAssetStatus.ExecuteSynchronously();

						switch(MacroAssetStatus.ResponseCode)
						{
							case 0:
								break;

							// The status error alone does not stop the loop; this throws only if
							// the token was already canceled.
							case 3:
							{
								(ServerData.Status as StatusObj).SetConnectionError("Unrecoverable authentication error. Please try logging in again.");
								cancellationToken.ThrowIfCancellationRequested();
								break;
							}

							// Code 4 skips the asset and leaves its client asset unset.
							case 4:
							{
								return;
							}

							default:
							{
								(ServerData.Status as StatusObj).SetServerError(DM.Localize("_Server error {0}: {1} {2}_","EldaTro-2023-09-30-9161"),MacroAssetStatus.ResponseCode,MacroAssetStatus.ResponseString,MacroAssetStatus.ResponseBody);
								cancellationToken.ThrowIfCancellationRequested();
								break;
							}
						}

						// Debug check that the returned asset is a client asset before it is
						// attached.
						Debug.Assert(MacroAssetStatus.Asset.IsClient);

						TrueAsset.ClientAsset=MacroAssetStatus.Asset;
					}
				}
				catch(Exception e)
				{
					// Other errors go to the status line and the other assets go on, unless the
					// token was canceled.
					if(!(e is OperationCanceledException))
						(ServerData.Status as StatusObj).Push("{0}",e.Message);

					cancellationToken.ThrowIfCancellationRequested();
				}
			});
		}

		#endregion

		#region PERSISTENCE

		// Overrides

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void UnpersistData(BinaryReader reader,int persistID)
		{
			base.UnpersistData(reader,persistID);
			Debug.Assert(persistID==PersistID);
		}

		#endregion
	}
}
