using System.Threading;
using EldaTro.Shared;
using Xunit;

namespace EldaTro.Tests
{
	/// <summary>
	/// The asset editor's delayed save (SmartDelay): a burst of changes saves once, after the wait;
	/// a cancelled wait saves nothing.
	/// </summary>
	public class AssetEditorRuleTests
	{
		[Theory]
		[InlineData(false, 1)]
		[InlineData(true, 0)]
		public void DelayedSaveRunsOnceAfterABurst(bool cancel, int expectedRuns)
		{
			int runs = 0;
			var delay = new SmartDelay(() => Interlocked.Increment(ref runs), 100);
			for (int i = 0; i < 5; i++)
			{
				delay.Invoke();
				Thread.Sleep(20);
			}
			Assert.Equal(0, runs);
			if (cancel)
				delay.Cancel();
			Thread.Sleep(400);
			Assert.Equal(expectedRuns, runs);
		}
	}
}
