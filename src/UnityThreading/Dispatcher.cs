/*
 * Collects tasks from any thread and runs them on whichever thread calls ProcessTasks; the
 * constructor makes the new dispatcher current for the thread that builds it.
 */
using System;
using System.Collections.Generic;

namespace UnityThreading
{
	/// <summary>Queues tasks for the thread that calls ProcessTasks (the creating thread's current dispatcher).</summary>
	public class Dispatcher : DispatcherBase
	{
		[ThreadStatic]
		private static Dispatcher current;

		private readonly Queue<Task> tasks = new Queue<Task>();

		public Dispatcher()
		{
			// The field is per thread, so only the constructing thread sees this dispatcher as
			// Current.
			current = this;
		}

		public static Dispatcher Current
		{
			get
			{
				if (current == null)
					throw new InvalidOperationException("No Dispatcher on this thread.");
				return current;
			}
		}

		public static Dispatcher CurrentNoThrow
		{
			get { return current; }
		}

		public void ProcessTasks()
		{
			int count;
			// The count is read once, so tasks queued while this batch runs wait for the next call
			// instead of extending it.
			lock (tasks)
				count = tasks.Count;
			for (int i = 0; i < count; i++)
			{
				Task task;
				lock (tasks)
					task = tasks.Dequeue();
				task.DoInternal();
			}
		}

		protected override void CheckAccessLimitation()
		{
		}

		internal override void AddTask(Task task)
		{
			lock (tasks)
				tasks.Enqueue(task);
		}
	}
}
