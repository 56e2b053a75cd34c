using System;

namespace UnityThreading
{
	/// <summary>
	/// RunAsync dispatches Action and Func delegates as tasks; AsTask only wraps them.
	/// </summary>
	public static class ActionExtension
	{
		/// <summary>
		/// Invokes the delegate asynchronous on the default <see cref="TaskDistributor"/> (<see cref="UnityThreadHelper.TaskDistributor"/>).
		/// </summary>
		/// <returns>The asynchronous.</returns>
		/// <param name="that">The delegate itself.</param>
		public static Task RunAsync(this Action that)
		{
			// The default here is UnityThreadHelper.TaskDistributor itself, not a null target.
			return RunAsync(that, UnityThreadHelper.TaskDistributor);
		}

		/// <summary>
		/// Invokes the delegate asynchronous on the <paramref name="target"/> <see cref="TaskDistributor"/>.
		/// </summary>
		/// <returns>The asynchronous.</returns>
		/// <param name="that">The delegate itself.</param>
		/// <param name="target">The <see cref="TaskDistributor"/> on which the action will be invoked.</param>
		public static Task RunAsync(this Action that, TaskDistributor target)
		{
			// The target is dereferenced directly, so it must not be null.
			return target.Dispatch(that);
		}

		/// <summary>
		/// Returns a task which is pointing to the delegate.
		/// </summary>
		/// <returns>The task.</returns>
		/// <param name="that">That.</param>
		public static Task AsTask(this Action that)
		{
			// Creates the task without running it.
			return Task.Create(that);
		}

		/// <summary>
		/// Invokes the delegate asynchronous on the default <see cref="TaskDistributor"/> (<see cref="UnityThreadHelper.TaskDistributor"/>).
		/// </summary>
		/// <returns>The asynchronous.</returns>
		/// <param name="that">The delegate itself.</param>
		public static Task<T> RunAsync<T>(this Func<T> that)
		{
			return RunAsync<T>(that, UnityThreadHelper.TaskDistributor);
		}

		/// <summary>
		/// Invokes the delegate asynchronous on the <paramref name="target"/> <see cref="TaskDistributor"/>.
		/// </summary>
		/// <returns>The asynchronous.</returns>
		/// <param name="that">The delegate itself.</param>
		/// <param name="target">The <see cref="TaskDistributor"/> on which the action will be invoked.</param>
		public static Task<T> RunAsync<T>(this Func<T> that, TaskDistributor target)
		{
			return target.Dispatch<T>(that);
		}

		/// <summary>
		/// Returns a task which is pointing to the delegate.
		/// </summary>
		/// <returns>The task.</returns>
		/// <param name="that">That.</param>
		public static Task<T> AsTask<T>(this Func<T> that)
		{
			// Built with the constructor rather than Task.Create, and likewise not run.
			return new Task<T>(that);
		}
	}
}
