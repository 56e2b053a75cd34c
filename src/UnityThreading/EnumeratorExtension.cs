using System;
using System.Collections.Generic;
using System.Collections;

namespace UnityThreading
{
	/// <summary>
	/// Runs an IEnumerator as a task on a TaskDistributor.
	/// </summary>
	public static class EnumeratorExtension
	{
		/// <summary>
		/// Invokes the enumerator (<see cref="Task.Unit.Void"/>) as a task on the default <see cref="TaskDistributor"/>.
		/// </summary>
		/// <param name="that">That.</param>
		public static Task RunAsync(this IEnumerator that)
		{
			return RunAsync(that, UnityThreadHelper.TaskDistributor);
		}

		/// <summary>
		/// Invokes the enumerator (<see cref="Task.Unit.Void"/>) as a task on the given <see cref="TaskDistributor"/>.
		/// </summary>
		/// <param name="that">That.</param>
		/// <param name="target">Target.</param>
		public static Task RunAsync(this IEnumerator that, TaskDistributor target)
		{
			// Task.Create wraps the enumerator and Dispatch runs it on target, which is
			// dereferenced directly and must not be null.
			return target.Dispatch(Task.Create(that));
		}
	}
}
