/*
 * A task wraps one piece of work that runs at most once; DoInternal runs it, stores the result or
 * exception, wakes threads blocked in Wait and then calls the continuations added with WhenEnded.
 * Run queues the task on a distributor, by default the one UnityThreadHelper shares.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Threading;

namespace UnityThreading
{
	/// <summary>A unit of work that runs once on a dispatcher and signals its end.</summary>
	public abstract class Task
	{
		public struct Unit
		{
		}

		private readonly object sync = new object();
		private bool started;
		private volatile bool hasEnded;
		private Action endedActions;
		private object result;

		public bool HasEnded { get { return hasEnded; } }
		public bool IsSucceeded { get { return hasEnded && Exception == null; } }
		public Exception Exception { get; private set; }

		public object Result
		{
			get
			{
				Wait();
				return result;
			}
		}

		public static Task Create(Action action)
		{
			// Unit is an empty value that lets actions run as Task<Unit>.
			return new Task<Unit>(() => { action(); return default(Unit); });
		}

		public static Task<T> Create<T>(Func<T> function)
		{
			return new Task<T>(function);
		}

		public static Task Create(IEnumerator enumerator)
		{
			return new Task<Unit>(() => { Iterate(enumerator, null); return default(Unit); });
		}

		public static Task<T> Create<T>(object that, string methodName, params object[] args)
		{
			var flags = BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DoNotWrapExceptions;
			return new Task<T>(() => (T)that.GetType().InvokeMember(methodName, flags, null, that, args));
		}

		internal static void Iterate(IEnumerator enumerator, WaitHandle exit)
		{
			// Each step first checks the exit handle without blocking; a nested enumerator is
			// stepped to its end and a yielded task is waited for before the next step.
			while ((exit == null || !exit.WaitOne(0)) && enumerator.MoveNext())
			{
				var nested = enumerator.Current as IEnumerator;
				if (nested != null)
					Iterate(nested, exit);
				var task = enumerator.Current as Task;
				if (task != null)
					task.Wait();
			}
		}

		protected abstract object Do();

		internal void DoInternal()
		{
			lock (sync)
			{
				// Only the first call does the work; later calls return at once.
				if (started)
					return;
				started = true;
			}
			try
			{
				result = Do();
			}
			catch (Exception e)
			{
				// A failure is kept in Exception rather than thrown, so the task still ends and
				// waiters still wake.
				Exception = e;
			}
			Action actions;
			lock (sync)
			{
				hasEnded = true;
				actions = endedActions;
				endedActions = null;
				// Wakes every thread blocked in Wait on this task.
				Monitor.PulseAll(sync);
			}
			if (actions == null)
				return;
			// Each continuation runs in its own try, so one that throws does not stop the rest.
			foreach (Action action in actions.GetInvocationList())
			{
				try
				{
					action();
				}
				catch (Exception e)
				{
					Console.Error.WriteLine(e);
				}
			}
		}

		public Task Run(TaskDistributor target = null)
		{
			(target ?? UnityThreadHelper.TaskDistributor).Dispatch(this);
			return this;
		}

		public void Wait()
		{
			lock (sync)
				while (!hasEnded)
					Monitor.Wait(sync);
		}

		public Task WhenEnded(Action action)
		{
			lock (sync)
			{
				if (!hasEnded)
				{
					endedActions += action;
					return this;
				}
			}
			// Once the task has ended, the action runs at once on the calling thread.
			action();
			return this;
		}

		public Task OnResult<T>(Action<T> action)
		{
			return WhenEnded(() => {
				if (IsSucceeded)
					action((T)result);
			});
		}
	}

	/// <summary>A task whose work returns a value of type T.</summary>
	public class Task<T> : Task
	{
		private readonly Func<T> function;

		public Task(Func<T> function)
		{
			this.function = function;
		}

		public new T Result
		{
			get
			{
				var value = base.Result;
				// A result that is not a T, such as after a failure, gives default(T).
				return value is T ? (T)value : default(T);
			}
		}

		protected override object Do()
		{
			return function();
		}

		public new Task<T> Run(TaskDistributor target = null)
		{
			base.Run(target);
			return this;
		}
	}
}
