namespace UnityThreading
{
    /// <summary>
    /// A dispatchter which will invoke the tasks instantly.
    /// </summary>
    public class NullDispatcher : DispatcherBase
    {
	    /// <summary>
	    /// The null dispatcher.
	    /// </summary>
        public static NullDispatcher Null = new NullDispatcher();

	    /// <summary>
	    /// No thread check, so any thread may add tasks.
	    /// </summary>
	    protected override void CheckAccessLimitation()
	    {
	    }

	    internal override void AddTask(Task task)
	    {
		    // Runs the task at once on the calling thread instead of queueing it.
		    task.DoInternal();
	    }
    }
}
