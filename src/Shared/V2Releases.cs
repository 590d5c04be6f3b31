using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;

namespace EldaTro.Shared
{
	public class V2Releases : V2PersistableRootObject
	{
		#region DATA

		#endregion

		#region PERSISTENCE

		// Properties

		protected override int PersistID => Defs.ObjID_Releases;
		protected override string NameForFile => this.GetType().Name;

		// Overrides

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UnpersistFromFiles(CancellationToken cancellationToken)
		{
			// Scans the data folder before the loop reads its file infos.
			var MacroFiles=new Macro_Files(Program.DataFilesPath,cancellationToken);

			MacroFiles.Execute();

			// Each file info is stored under its UniqueID and marked pending. Up to one worker per
			// processor runs, so the indexer is called from several threads at once.
			Parallel.ForEach(MacroFiles.FileInfos(),new ParallelOptions()
			{
				CancellationToken=cancellationToken,
				MaxDegreeOfParallelism=Environment.ProcessorCount,
			},mrf=>
			{
				this[mrf.UniqueID]=mrf;
				mrf.FileResult=DM.File_Pending;
			});
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void UnpersistData(BinaryReader reader,int persistID)
		{
			base.UnpersistData(reader,persistID);
			Debug.Assert(persistID==PersistID);
		}

		#endregion
	}
}
