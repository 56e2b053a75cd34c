namespace UnityThreading
{
	/// <summary>
	/// Channel for exchanging data between the main/UI thread and [a] background thread[s].
	/// <code>
	/// var task = Task.Create(() => {
	///							while(!channel.HasMessage) Thread.Sleep(100);
	///							Debug.Log(channel.Receive().Result);
	///});
	///task.Start();
	///
	///channel.Send("Hello World!");
	/// </code>
	/// </summary>
	public class Channel : Channel<object>
	{
	}
}
