/*
 * Passes messages between threads: a message sent with no receiver waiting is queued, and a
 * receive with no message queued leaves a callback that the next Send calls. Both queues are
 * guarded by the lock on the message queue.
 */
using System;
using System.Collections.Generic;

namespace UnityThreading
{
	/// <summary>A thread-safe message queue; Receive gives a task that ends with the next message.</summary>
	public class Channel<T>
	{
		private readonly Queue<T> messages = new Queue<T>();
		private readonly Queue<Action<T>> receivers = new Queue<Action<T>>();

		public bool HasMessage
		{
			get
			{
				lock (messages)
					return messages.Count > 0;
			}
		}

		public void Send(T message)
		{
			Action<T> receiver;
			lock (messages)
			{
				if (receivers.Count == 0)
				{
					messages.Enqueue(message);
					return;
				}
				receiver = receivers.Dequeue();
			}
			// The receiver runs outside the lock, on the sending thread, and ends the waiting task
			// there.
			receiver(message);
		}

		public Task<T> Receive()
		{
			// The one-element array is shared with the task's function, so the function returns
			// the message stored after the task was made.
			var box = new T[1];
			var task = new Task<T>(() => box[0]);
			lock (messages)
			{
				if (messages.Count == 0)
				{
					receivers.Enqueue(message => { box[0] = message; task.DoInternal(); });
					return task;
				}
				box[0] = messages.Dequeue();
			}
			task.DoInternal();
			return task;
		}
	}
}
