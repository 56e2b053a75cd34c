using System;
using System.Collections.Generic;

namespace UnityThreading
{
	/// <summary>
	/// Turns each element of a sequence into a task, either all started at once or chained one
	/// after another.
	/// </summary>
	public static class EnumerableExtension
	{
		/// <summary>
		/// Performs the given action on each element parallel on the default <see cref="TaskDistributor"/>.
		/// All tasks have to be invoked manually using <see cref="Task.Start()"/>.
		/// <code>foreach(var action in list.ParallelForEach(...)) action.Start();</code>
		/// </summary>
		/// <param name="that">That.</param>
		/// <param name="action">Action.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static IEnumerable<Task> ParallelForEach<T>(this IEnumerable<T> that, Action<T> action)
		{
			// Passes a null target on to the overload that takes one.
			return that.ParallelForEach(action, null);
		}

		/// <summary>
		/// Performs the given action on each element parallel on the default <see cref="TaskDistributor"/>.
		/// All tasks have to be invoked manually using <see cref="Task.Start()"/>.
		/// <code>foreach(var action in list.ParallelForEach(...)) action.Start();</code>
		/// </summary>
		/// <param name="that">That.</param>
		/// <param name="action">Action.</param>
		/// <param name="target">The <see cref="TaskDistributor"/> on which the actions will be invoked.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static IEnumerable<Task> ParallelForEach<T>(this IEnumerable<T> that, Action<T> action, TaskDistributor target)
		{
			// Wraps the Action in a Func returning Task.Unit so one overload does the work. The
			// resulting tasks are returned as plain Task.
			return that.ParallelForEach((T element) => {
				action(element);
				return default(Task.Unit);
			}, target);
		}

		/// <summary>
		/// Performs the given action on each element parallel on the default <see cref="TaskDistributor"/> and
		/// returns a reference (<see cref="Task&lt;TResult&gt;"/>) to the actions are result.
		/// All tasks have to be invoked manually using <see cref="Task.Run()"/>.
		/// <code>foreach(var action in list.ParallelForEach(...)) action.Run();</code>
		/// </summary>
		/// <param name="that">That.</param>
		/// <param name="action">Action.</param>
		/// <typeparam name="TResult">The 1st type parameter.</typeparam>
		/// <typeparam name="T">The 2nd type parameter.</typeparam>
		public static IEnumerable<Task<TResult>> ParallelForEach<TResult, T>(this IEnumerable<T> that, Func<T, TResult> action)
		{
			return that.ParallelForEach(action, null);
		}

		/// <summary>
		/// Performs the given action on each element parallel on the default <see cref="TaskDistributor"/> and
		/// returns a reference (<see cref="Task&lt;TResult&gt;"/>) to the actions are result.
		/// All tasks have to be invoked manually using <see cref="Task.Run()"/>.
		/// <code>foreach(var action in list.ParallelForEach(...)) action.Run();</code>
		/// </summary>
		/// <param name="that">That.</param>
		/// <param name="action">Action.</param>
		/// <param name="target">The <see cref="TaskDistributor"/> on which the actions will be invoked.</param>
		/// <typeparam name="TResult">The 1st type parameter.</typeparam>
		/// <typeparam name="T">The 2nd type parameter.</typeparam>
		public static IEnumerable<Task<TResult>> ParallelForEach<TResult, T>(this IEnumerable<T> that, Func<T, TResult> action, TaskDistributor target)
		{
			var list = new List<Task<TResult>>();
			// The sequence is enumerated once, eagerly, before returning; an empty sequence gives
			// an empty list.
			foreach(var element in that) 
			{
				// Copies the element so each lambda captures its own value. Older C# compilers
				// share one foreach variable across iterations.
				var e = element;
				// Each task is started as soon as it is created, so they may run concurrently and
				// finish in any order.
				var task = Task.Create(() => action(e)).Run(target);
				list.Add(task);
			}
			
			return list;
		}

		/// <summary>
		/// Performs the given action on each element sequential on the default <see cref="TaskDistributor"/>.
		/// All tasks have to be invoked manually using <see cref="Task.Start()"/>.
		/// <code>foreach(var action in list.SequentialForEach(...)) action.Start();</code>
		/// </summary>
		/// <param name="that">That.</param>
		/// <param name="action">Action.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static IEnumerable<Task> SequentialForEach<T>(this IEnumerable<T> that, Action<T> action)
		{
			return that.SequentialForEach(action, null);
		}

		/// <summary>
		/// Performs the given action on each element sequential on the default <see cref="TaskDistributor"/>.
		/// All tasks have to be invoked manually using <see cref="Task.Start()"/>.
		/// <code>foreach(var action in list.SequentialForEach(...)) action.Start();</code>
		/// </summary>
		/// <param name="that">That.</param>
		/// <param name="action">Action.</param>
		/// <param name="target">The <see cref="TaskDistributor"/> on which the actions will be invoked.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static IEnumerable<Task> SequentialForEach<T>(this IEnumerable<T> that, Action<T> action, TaskDistributor target)
		{
			return that.SequentialForEach((T element) => {
				action(element);
				return default(Task.Unit);
			}, target);
		}

		/// <summary>
		/// Performs the given action on each element sequential on the default <see cref="TaskDistributor"/> and
		/// returns a reference (<see cref="Task&lt;TResult&gt;"/>) to the actions are result.
		/// All tasks have to be invoked manually using <see cref="Task.Run()"/>.
		/// <code>foreach(var action in list.SequentialForEach(...)) action.Run();</code>
		/// </summary>
		/// <param name="that">That.</param>
		/// <param name="action">Action.</param>
		/// <typeparam name="TResult">The 1st type parameter.</typeparam>
		/// <typeparam name="T">The 2nd type parameter.</typeparam>
		public static IEnumerable<Task<TResult>> SequentialForEach<TResult, T>(this IEnumerable<T> that, Func<T, TResult> action)
		{
			return that.SequentialForEach(action, null);
		}

		/// <summary>
		/// Performs the given action on each element sequential on the default <see cref="TaskDistributor"/> and
		/// returns a reference (<see cref="Task&lt;TResult&gt;"/>) to the actions are result.
		/// All tasks have to be invoked manually using <see cref="Task.Run()"/>.
		/// <code>foreach(var action in list.SequentialForEach(...)) action.Run();</code>
		/// </summary>
		/// <param name="that">That.</param>
		/// <param name="action">Action.</param>
		/// <param name="target">The <see cref="TaskDistributor"/> on which the actions will be invoked.</param>
		/// <typeparam name="TResult">The 1st type parameter.</typeparam>
		/// <typeparam name="T">The 2nd type parameter.</typeparam>
		public static IEnumerable<Task<TResult>> SequentialForEach<TResult, T>(this IEnumerable<T> that, Func<T, TResult> action, TaskDistributor target)
		{
			// Chains the tasks so each starts only after the previous one has ended; only the
			// first is started directly.
			var list = new List<Task<TResult>>();
			Task previousTask = null;
			foreach(var element in that)
			{
				var e = element;
				Task<TResult> task = Task.Create(() => action(e));
				if(previousTask == null)
				{
					task.Run(target);
				}
				else
				{
					// The previous task's result or failure is not inspected before the next one
					// is started.
					previousTask.WhenEnded(() => task.Run(target));
				}

				// Becomes the link the next element waits on.
				previousTask = task;
				
				list.Add(task);
			}
			
			// The list follows the sequence order, not the order in which tasks finish.
			return list;
		}
	}
}
