using System;
using SkiaSharp;
using System.IO;
using System.Diagnostics;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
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
			// Every asset record file in the legacy Assets folder (named by asset ID, e.g. 42.dat) is
			// read, with at most one per processor running at a time.
			var Prototype=(V2Asset)NewElement();
			string Folder=Path.GetDirectoryName(Prototype.FilePath);

			if(!Directory.Exists(Folder))
				return;

			Parallel.ForEach(Directory.EnumerateFiles(Folder,"*"+Path.GetExtension(Prototype.FilePath)),new ParallelOptions()
			{
				CancellationToken=cancellationToken,
				MaxDegreeOfParallelism=Environment.ProcessorCount,
			},path=>
			{
				// Files not named by an asset ID are skipped.
				if(!int.TryParse(Path.GetFileNameWithoutExtension(path),out int ID))
					return;

				try
				{
					var asset=(V2Asset)NewElement();

					asset.ID=ID;
					if(asset.UnpersistFromFile())
						AddChild(asset);
				}
				catch(Exception e)
				{
					// A file that cannot be read is traced and the other assets go on, unless the
					// token was canceled.
					if(!(e is OperationCanceledException))
						Trace.WriteLine($"{path}: {e.Message}");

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
