using System.Runtime.CompilerServices;
using System.Threading;

namespace EldaTro.Shared
	{
	public class Macro_UpdateRuntime : Macro
		{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Request()
			{
			this.Complete();
			}



		[MethodImpl(MethodImplOptions.NoInlining)]
		private async void Complete()
			{
			// Under the lock, the runtime items (ffmpeg, ffprobe ...) are looked up again in the
			// runtime folder. Fetching the AZU index of newer versions needs an index address the
			// program does not have, so no download happens.
			if (this.Lock())
				{
				try
					{
					App.CUR?.Options?.RuntimeItems?.ScanFolder();
					}
				finally
					{
					this.Unlock();
					}
				}
			}
		}
	}
