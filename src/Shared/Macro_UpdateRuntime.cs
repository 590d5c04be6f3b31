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
			// The lock is taken and released right away; no other work happens in between.
			if (this.Lock())
				{
				this.Unlock();
				}
			}
		}
	}
