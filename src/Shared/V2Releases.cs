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
			// Every release file in the legacy Releases folder (named by release ID, e.g. 42.dmp) is
			// read. Up to one worker per processor runs, so elements are added from several threads
			// at once.
			var Prototype=(V2Release)NewElement();
			string Folder=Path.GetDirectoryName(Prototype.FilePath);

			if(!Directory.Exists(Folder))
				return;

			Parallel.ForEach(Directory.EnumerateFiles(Folder,"*"+Path.GetExtension(Prototype.FilePath)),new ParallelOptions()
			{
				CancellationToken=cancellationToken,
				MaxDegreeOfParallelism=Environment.ProcessorCount,
			},path=>
			{
				if(!int.TryParse(Path.GetFileNameWithoutExtension(path),out int ID))
					return;

				try
				{
					var release=(V2Release)NewElement();

					release.ID=ID;
					if(release.UnpersistFromFile())
						AddChild(release);
				}
				catch(Exception e) when (!(e is OperationCanceledException))
				{
					Trace.WriteLine($"{path}: {e.Message}");
				}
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
