/*
 * Keeps one hidden object across scene loads whose Update processes the shared Dispatcher every
 * frame, and lazily makes one shared TaskDistributor. Both are created on first access under one
 * lock.
 */
using UnityEngine;

namespace UnityThreading
{
	/// <summary>Holds the main-thread Dispatcher, processed every frame, and the shared TaskDistributor.</summary>
	public class UnityThreadHelper : MonoBehaviour
	{
		private static readonly object sync = new object();
		private static UnityThreadHelper instance;
		private static TaskDistributor taskDistributor;
		private Dispatcher dispatcher;

		public static Dispatcher Dispatcher
		{
			get
			{
				lock (sync)
				{
					if (instance == null)
					{
						var go = new GameObject("[UnityThreadHelper]");
						// The object is kept across scene loads, so queued tasks keep being
						// processed after a scene change.
						DontDestroyOnLoad(go);
						instance = go.AddComponent<UnityThreadHelper>();
						// The Dispatcher becomes current for the thread that first reads this
						// property.
						instance.dispatcher = new Dispatcher();
					}
					return instance.dispatcher;
				}
			}
		}

		public static TaskDistributor TaskDistributor
		{
			get
			{
				lock (sync)
				{
					if (taskDistributor == null)
						taskDistributor = new TaskDistributor();
					return taskDistributor;
				}
			}
		}

		void Update()
		{
			if (dispatcher != null)
				dispatcher.ProcessTasks();
		}
	}
}
