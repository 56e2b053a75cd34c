namespace UnityThreading
{
	/// <summary>
	/// Runs a method of that, looked up by name, as a task.
	/// </summary>
	public static class ObjectExtension
	{
		/// <summary>
		/// Invokes the specified method name as a task on the default <see cref="TaskDistributor"/>.
		/// </summary>
		/// <param name="that">That.</param>
		/// <param name="methodName">Name of the method.</param>
		/// <param name="args">The args.</param>
		public static Task RunAsync(this object that, string methodName, params object[] args)
		{
			// Goes through the generic overload with object as the result type, passing a null
			// target on to Task.Run.
			return RunAsync<object>(that, methodName, null, args);
		}

		/// <summary>
		/// Invokes the specified method name as a task on the given <see cref="TaskDistributor"/>.
		/// </summary>
		/// <param name="that">That.</param>
		/// <param name="methodName">Name of the method.</param>
		/// <param name="target">Target.</param>
		/// <param name="args">The args.</param>
		public static Task RunAsync(this object that, string methodName, TaskDistributor target, params object[] args)
		{
			return RunAsync<object>(that, methodName, target, args);
		}

		/// <summary>
		/// Invokes the specified method name as a task on the default <see cref="TaskDistributor"/>.
		/// </summary>
		/// <param name="that">That.</param>
		/// <param name="methodName">Name of the method.</param>
		/// <param name="args">The args.</param>
		public static Task<T> RunAsync<T>(this object that, string methodName, params object[] args)
		{
			return RunAsync<T>(that, methodName, null, args);
		}

		/// <summary>
		/// Invokes the specified method name as a task on the given <see cref="TaskDistributor"/>.
		/// </summary>
		/// <param name="that">That.</param>
		/// <param name="methodName">Name of the method.</param>
		/// <param name="target">Target.</param>
		/// <param name="args">The args.</param>
		public static Task<T> RunAsync<T>(this object that, string methodName, TaskDistributor target, params object[] args)
		{
			// The task has already been started when it is returned.
			var task = Task.Create<T>(that, methodName, args);
			task.Run(target);
			return task;
		}
	}
}
