using System;
using System.Collections;
using System.Threading;

namespace UnityThreading
{
	/// <summary>
	/// Represents a background thread which calls an action after a specified amount of milliseconds (is an extension of the ThreadBase class).
	/// </summary>
	public sealed class TickThread : ThreadBase
	{
		private System.Action action;
		ManualResetEvent tickEvent = new ManualResetEvent(false);

		private int tickLengthInMilliseconds;

		/// <summary>
		/// Initializes a new instance of the TickThread class (and starts it) with the same parameters as TickThread(action, tickLengthInMilliseconds, true).
		/// </summary>
		/// <param name="action">The action to call.</param>
		public TickThread(System.Action action, int tickLengthInMilliseconds)
			: this(action, tickLengthInMilliseconds, true)
		{
		}

		/// <summary>
		/// Initializes a new instance of the TickThread class with parameters.
		/// </summary>
		/// <param name="action">The action to call.</param>
		/// <param name="autoStartThread">Indicates whether the thread should start automatically.</param>
		public TickThread(System.Action action, int tickLengthInMilliseconds, bool autoStartThread)
			: base("TickThread", Dispatcher.CurrentNoThrow, false)
		{
			this.tickLengthInMilliseconds = tickLengthInMilliseconds;
			this.action = action;

			if (autoStartThread)
				this.Start();
		}

		protected override IEnumerator Do()
		{
			// A zero timeout tests the exit event without blocking. An exit signalled while the
			// action ran ends the loop before the next call.
			while (!exitEvent.InterWaitOne(0))
			{
				action();

				// Index 0 means exitEvent fired. Nothing in this class sets tickEvent, so
				// otherwise the wait times out, e.g. 1000 gives one call per second plus the
				// action's own run time.
				int index = WaitHandle.WaitAny(new WaitHandle[] { exitEvent, tickEvent }, tickLengthInMilliseconds);
				if (index == 0)
					return null;
			}
			return null;
		}
	}
}
