using System;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
	/// <summary>
	/// Base for cancellable background jobs that report their status, progress and current action
	/// through events.
	/// </summary>
	public abstract class Macro : IMacro
	{
		public delegate void StatusEventHandler (bool running);
		public event StatusEventHandler StatusChanged;
		public delegate void ProgressHandler (int value);
		public event ProgressHandler Progressed;
		public delegate void ActionHandler (string action);
		public event ActionHandler ActionChanged;
		/// <summary>
		/// Cancel signals this token source; the running work must check it itself.
		/// </summary>
		protected CancellationTokenSource Cancellation;
		protected bool _Running;
		/// <summary>
		/// Public field, so writing it directly skips the Progress setter and the Progressed event.
		/// </summary>
		public int _Progress;

		/// <summary>
		/// Takes a format string with args in the String.Format style, so braces in action text
		/// must be escaped.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)] 
	public void ReportAction (string format, params object[] args) { ActionChanged?.Invoke(args == null || args.Length == 0 ? format : string.Format(format, args)); }

		[MethodImpl (MethodImplOptions.NoInlining)] 
	public void Cancel () { Cancellation?.Cancel(); }

		public bool Running { get => _Running; [MethodImpl (MethodImplOptions.NoInlining)] 
	set { if (_Running == value) return; _Running = value; StatusChanged?.Invoke(value); } }
		public int Progress
		{ get => _Progress; [MethodImpl (MethodImplOptions.NoInlining)] 
	set { _Progress = value; Progressed?.Invoke(value); } }

		/// <summary>
		/// The job's name, as its subclass passes it.
		/// </summary>
		public string Name { get; }

		/// <summary>
		/// Set while one run holds the job; see Lock.
		/// </summary>
		int _Locked;

		/// <summary>
		/// True while the job runs or holds its lock.
		/// </summary>
		public bool IsBusy => _Running || _Locked != 0;

		/// <summary>
		/// Takes the job for one run: false when another run holds it. A run that got the lock must
		/// call Unlock when it ends.
		/// </summary>
		protected bool Lock ()
		{
			if (Interlocked.CompareExchange(ref _Locked, 1, 0) != 0)
				return false;
			Cancellation = new CancellationTokenSource();
			Running = true;
			return true;
		}

		protected void Unlock ()
		{
			// Free before telling, so a listener that requests the job again is not turned away.
			Interlocked.Exchange(ref _Locked, 0);
			Running = false;
		}

		/// <summary>
		/// Work requested while the job was busy, run in turn after the running work.
		/// </summary>
		readonly System.Collections.Generic.Queue<Func<Task>> Waiting = new System.Collections.Generic.Queue<Func<Task>>();

		/// <summary>
		/// Runs the work in the background as one run of the job: locked, reported as running, and
		/// with its failure reported rather than thrown. Returns at once; work requested while the
		/// job is busy runs after the running work, each with its own cancellation.
		/// </summary>
		protected void DoAsync (Func<Task> work)
		{
			lock (Waiting)
				if (!Lock())
				{
					Waiting.Enqueue(work);
					return;
				}
			Task.Run(async () =>
			{
				while (work != null)
				{
					try
					{
						await work();
					}
					catch (OperationCanceledException)
					{
						// A cancelled run is no failure; the job is freed as after any run.
					}
					catch (Exception e)
					{
						ReportError(Name + ": " + e.Message);
					}
					lock (Waiting)
					{
						work = Waiting.Count > 0 ? Waiting.Dequeue() : null;
						if (work == null)
							Unlock();
						else
							Cancellation = new CancellationTokenSource();
					}
				}
			});
		}

		/// <summary>
		/// Tells the user of a failure: on the job's action line (ReportAction) where a pane shows
		/// it after the run, else in an alert, as the asset import shows its errors.
		/// </summary>
		protected void ReportError (string message)
		{
			Global.ReportError(message);
			ReportAction(message);
			if (!ActionLineStays)
				AlertBridge.ShowErrorAlert(message);
		}

		/// <summary>
		/// Whether a pane shows the job's action line, so that it still shows an error after the
		/// run.
		/// </summary>
		protected virtual bool ActionLineStays => ActionChanged != null;

		/// <summary>
		/// Runs the action on the main thread, after the caller returns.
		/// </summary>
		protected void BeginDo (Action action)
		{
			if (Env.Platform != null)
				Env.Platform.InvokeOnMainThread(action);
			else
				action();
		}

		/// <summary>
		/// Runs the work on the main thread, where the catalogue changes, and waits for it.
		/// </summary>
		protected System.Threading.Tasks.Task<T> OnMainThread<T>(Func<T> work)
		{
			var done = new System.Threading.Tasks.TaskCompletionSource<T>();
			BeginDo(() =>
			{
				try { done.TrySetResult(work()); }
				catch (Exception e) { done.TrySetException(e); }
			});
			return done.Task;
		}

		protected System.Threading.Tasks.Task OnMainThread(Action work) => OnMainThread(() => { work(); return true; });

		protected void ReportProgress (string action) => ReportAction(action);

		protected void ReportProgress (int value) => Progress = value;

		/// <summary>
		/// True once Cancel was called for the current run.
		/// </summary>
		protected bool IsCancelled => Cancellation?.IsCancellationRequested ?? false;

		[MethodImpl (MethodImplOptions.NoInlining)] 
	protected Macro () { }

		protected Macro (string name) { Name = name; }
	}
}
