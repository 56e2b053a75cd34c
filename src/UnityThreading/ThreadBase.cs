/*
 * Runs a subclass's Do on its own background thread and steps the returned enumerator with
 * Task.Iterate, stopping when the enumerator ends or Exit sets the shared exit event. Exceptions
 * are written to standard error.
 */
using System;
using System.Collections;
using System.Threading;

namespace UnityThreading
{
	/// <summary>A background thread that runs Do() and steps the enumerator it returns until the end or Exit.</summary>
	public abstract class ThreadBase
	{
		protected Dispatcher targetDispatcher;
		protected ManualResetEvent exitEvent = new ManualResetEvent(false);
		private readonly string threadName;
		private Thread thread;

		protected ThreadBase(string threadName, Dispatcher targetDispatcher, bool autoStartThread)
		{
			this.threadName = threadName;
			this.targetDispatcher = targetDispatcher;
			if (autoStartThread)
				Start();
		}

		public bool IsAlive
		{
			get { return thread != null && thread.IsAlive; }
		}

		public void Start()
		{
			if (IsAlive)
				return;
			// Clearing the event lets a thread started after Exit run instead of stopping at its
			// first check.
			exitEvent.Reset();
			thread = new Thread(Run) { IsBackground = true, Name = threadName };
			thread.Start();
		}

		public void Exit()
		{
			exitEvent.Set();
			// Joining is skipped when Exit is called from the worker itself, since a thread cannot
			// wait for its own end.
			if (thread != null && thread != Thread.CurrentThread)
				thread.Join();
		}

		private void Run()
		{
			try
			{
				var enumerator = Do();
				if (enumerator != null)
					Task.Iterate(enumerator, exitEvent);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e);
			}
		}

		protected abstract IEnumerator Do();
	}
}
