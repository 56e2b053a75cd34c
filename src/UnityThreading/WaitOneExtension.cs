using System.Threading;

namespace UnityThreading
{
	/// <summary>
	/// Extension methods for the ManualResetEvent class.
	/// </summary>
	public static class WaitOneExtension
	{
		/// <summary>
		/// Blocks the current thread until the current ManualResetEvent receives a signal, using a 32-bit signed integer to specify the time interval in milliseconds.
		/// </summary>
		/// <param name="that">The ManualResetEvent.</param>
		/// <param name="ms">The time interval in milliseconds.</param>
		/// <returns>True if the current instance receives a signal. false if the current instance does not receive a signal.</returns>
		public static bool InterWaitOne(this ManualResetEvent that, int ms)
		{
			// With exitContext false the wait keeps its synchronization context. With 0 ms it only
			// tests the signal and returns at once.
			return that.WaitOne(ms, false);
		}

		/// <summary>
		/// Blocks the current thread until the current ManualResetEvent receives a signal, using a TimeSpan to measure the time interval.
		/// </summary>
		/// <param name="that">The ManualResetEvent.</param>
		/// <param name="duration">The time interval to wait, or a TimeSpan that represents -1 milliseconds to wait indefinitely.</param>
		/// <returns>True if the current instance receives a signal. false if no signal is received.</returns>
		public static bool InterWaitOne(this ManualResetEvent that, System.TimeSpan duration)
		{
			// A TimeSpan of -1 ms waits without limit. Other negative durations make WaitOne throw
			// ArgumentOutOfRangeException.
			return that.WaitOne(duration, false);
		}
	}
}
