using System;
using System.Collections;

namespace UnityThreading
{
	/// <summary>
	/// Represents a background thread with an action which returns an IEnumerator and is used for lazy functionalities that need to wait some frames (is an extension of the ThreadBase class).
	/// </summary>
	public sealed class EnumeratableActionThread : ThreadBase
	{
		private Func<ThreadBase, IEnumerator> enumeratableAction;

		/// <summary>
		/// Initializes a new instance of the EnumeratableActionThread class (and starts it) with the same parameters as EnumeratableActionThread(enumeratableAction, true).
		/// </summary>
		/// <param name="enumeratableAction">The action to call.</param>
		public EnumeratableActionThread(Func<ThreadBase, IEnumerator> enumeratableAction)
			: this(enumeratableAction, true)
		{
		}

		/// <summary>
		/// Initializes a new instance of the EnumeratableActionThread class with parameters.
		/// </summary>
		/// <param name="enumeratableAction">The action to call.</param>
		/// <param name="autoStartThread">Indicates whether the thread should start automatically.</param>
		public EnumeratableActionThread(Func<ThreadBase, IEnumerator> enumeratableAction, bool autoStartThread)
			: base("EnumeratableActionThread", Dispatcher.Current, false)
		{
			// The function is stored before Start below, so a thread started here always has it
			// set.
			this.enumeratableAction = enumeratableAction;

			if (autoStartThread)
				this.Start();
		}

		protected override IEnumerator Do()
		{
			// The enumerator from the action is returned unchanged. If the action itself returns
			// null, that null is passed straight through.
			return enumeratableAction(this);
		}
	}
}
