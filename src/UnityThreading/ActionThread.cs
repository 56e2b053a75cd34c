using System;
using System.Collections;

namespace UnityThreading
{
	/// <summary>
	/// Represents a background thread which calls an action once (is an extension of the ThreadBase class).
	/// </summary>
	public sealed class ActionThread : ThreadBase
	{
		private Action<ActionThread> action;

		/// <summary>
		/// Initializes a new instance of the ActionThread class (and starts it) with the same parameters as ActionThread(action, true).
		/// </summary>
		/// <param name="action">The action to call.</param>
		public ActionThread(Action<ActionThread> action)
			: this(action, true)
		{
		}

		/// <summary>
		/// Initializes a new instance of the ActionThread class with parameters.
		/// </summary>
		/// <param name="action">The action to call.</param>
		/// <param name="autoStartThread">Indicates whether the thread should start automatically.</param>
		public ActionThread(Action<ActionThread> action, bool autoStartThread)
			: base("ActionThread", Dispatcher.Current, false)
		{
			// The action is stored before Start below, so a thread started here always has it set.
			this.action = action;

			if (autoStartThread)
				this.Start();
		}

		protected override IEnumerator Do()
		{
			// The action gets this thread as its argument and runs once per Do call. Null is
			// returned because there is no enumerator to step through.
			action(this);
			return null;
		}
	}	
}
