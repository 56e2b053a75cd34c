/*
 * Gives every task target the same Dispatch entry points: actions and functions are wrapped as
 * tasks, checked by CheckAccessLimitation, then handed to AddTask.
 */
using System;

namespace UnityThreading
{
	/// <summary>Base of everything that takes tasks to run.</summary>
	public abstract class DispatcherBase
	{
		public Task Dispatch(Action action)
		{
			return Dispatch(Task.Create(action));
		}

		public Task<T> Dispatch<T>(Func<T> function)
		{
			var task = new Task<T>(function);
			Dispatch(task);
			return task;
		}

		public Task Dispatch(Task task)
		{
			CheckAccessLimitation();
			AddTask(task);
			return task;
		}

		protected abstract void CheckAccessLimitation();

		internal abstract void AddTask(Task task);
	}
}
