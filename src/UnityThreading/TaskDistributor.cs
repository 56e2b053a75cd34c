/*
 * Runs tasks on a pool of background threads, eight by default, all taking from one blocking
 * collection.
 */
using System.Collections.Concurrent;
using System.Threading;

namespace UnityThreading
{
	/// <summary>Runs tasks on its own background worker threads.</summary>
	public class TaskDistributor : DispatcherBase
	{
		private readonly BlockingCollection<Task> tasks = new BlockingCollection<Task>();

		public TaskDistributor(int workerThreadCount = 8)
		{
			for (int i = 0; i < workerThreadCount; i++)
				new Thread(Work) { IsBackground = true, Name = "TaskDistributor " + i }.Start();
		}

		private void Work()
		{
			// Each worker blocks until a task is added, then runs it; background threads do not
			// keep the process alive.
			foreach (var task in tasks.GetConsumingEnumerable())
				task.DoInternal();
		}

		protected override void CheckAccessLimitation()
		{
		}

		internal override void AddTask(Task task)
		{
			tasks.Add(task);
		}
	}
}
