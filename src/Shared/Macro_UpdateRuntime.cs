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
			// runtime folder, then newer versions the maker's runtime index (AZU) lists are
			// downloaded and unpacked.
			if (this.Lock())
				{
				try
					{
					RuntimeItems items = App.CUR?.Options == null ? null : App.CUR.Options.RuntimeItems ??= new RuntimeItems();
					items?.ScanFolder();
					if (items != null)
						await items.UpdateFromIndexAsync();
					}
				catch (System.Exception e)
					{
					Global.ReportError("Macro_UpdateRuntime: " + e.Message);
					}
				finally
					{
					this.Unlock();
					}
				// Then the term data of the runtime folder is loaded.
				Macros.LoadTermData?.Load();
				}
			}
		}
	}
