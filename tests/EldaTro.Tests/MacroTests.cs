using System;
using System.Threading;
using System.Threading.Tasks;
using EldaTro.Shared;
using Xunit;

namespace EldaTro.Tests
{
	/// <summary>
	/// The job base: one run at a time, work requested meanwhile run after it, failures reported
	/// rather than thrown, cancellation.
	/// </summary>
	public class MacroTests
	{
		sealed class Job : Macro
		{
			public Job() : base("Test") { }
			public void Run(Func<Task> work) => DoAsync(work);
			public bool Cancelled => IsCancelled;
		}

		[Fact]
		public void ARunHoldsTheJobUntilItEndsAndCancelReachesIt()
		{
			var job = new Job();
			var states = new System.Collections.Concurrent.ConcurrentQueue<bool>();
			job.StatusChanged += running => states.Enqueue(running);
			var release = new ManualResetEventSlim();
			int runs = 0;

			job.Run(async () => { Interlocked.Increment(ref runs); await Task.Run(() => release.Wait()); });
			Assert.True(job.IsBusy);
			job.Run(() => { Interlocked.Increment(ref runs); return Task.CompletedTask; });
			job.Cancel();
			Assert.True(job.Cancelled);
			release.Set();

			// The work requested while the first ran runs after it, in the same busy stretch.
			Assert.True(ProgramRunner.WaitFor(() => !job.IsBusy, 10));
			Assert.Equal(2, runs);
			Assert.False(job.Cancelled);
			Assert.Equal(new[] { true, false }, states.ToArray());
		}

		[Fact]
		public void AFailedRunIsReportedAndFreesTheJob()
		{
			var job = new Job();
			string shown = null;
			job.ActionChanged += action => shown = action;
			job.Run(() => throw new InvalidOperationException("no network"));
			Assert.True(ProgramRunner.WaitFor(() => !job.IsBusy, 10));
			Assert.Equal("Test: no network", shown);
			int runs = 0;
			job.Run(() => { runs++; return Task.CompletedTask; });
			Assert.True(ProgramRunner.WaitFor(() => runs == 1 && !job.IsBusy, 10));

			// A cancelled run is no failure: nothing is shown and the job is freed.
			shown = null;
			job.Run(() => throw new OperationCanceledException());
			Assert.True(ProgramRunner.WaitFor(() => !job.IsBusy, 10));
			Assert.Null(shown);
		}
	}
}
