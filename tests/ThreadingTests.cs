/*
 * Tests the UnityThreading helpers: the main-thread dispatcher, RunAsync on actions, funcs,
 * enumerators and methods named by string, parallel and sequential ForEach, the thread classes,
 * the null dispatcher and Channel. The dispatcher tests depend on Host.Step to pump queued work on
 * the main thread, so results appear only after a frame. The thread tests wait on events with a 5
 * second limit, so a hang fails the test instead of blocking it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using UnityThreading;
using Xunit;
using static App;

public class ThreadingTests
{
    public int Twice(int value) => value * 2;

    static IEnumerator Steps(List<int> seen)
    {
        seen.Add(1);
        yield return null;
        seen.Add(2);
    }

    [Fact]
    public void TheMainThreadDispatcherRunsWhatTheButtonDispatches()
    {
        Start();
        ToShowroom();
        var dispatcher = UnityThreadHelper.Dispatcher;
        Find<Button>("StartLoading").onClick.Invoke();
        // The button's task is kept in a private field of ThreadingTesting, so it is read by
        // reflection to watch it end and to check that its result is a Texture2D.
        var task = (Task)typeof(ThreadingTesting).GetField("task", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Find<ThreadingTesting>("ThreadingTesting"));
        Assert.False(task.HasEnded);
        Until(() => task.HasEnded);
        Assert.IsType<Texture2D>(task.Result);

        Texture2D handed = null;
        // Dispatch queues the work for the main thread, so the result handler has not run yet; it
        // runs only after Host.Step pumps one frame.
        dispatcher.Dispatch(() => new Texture2D(2, 3)).OnResult<Texture2D>(t => handed = t);
        Assert.Null(handed);
        Host.Step();
        Assert.Equal(3, handed.height);
    }

    [Fact]
    public void RunAsyncRunsActionsFuncsEnumeratorsAndMethodsByName()
    {
        int ran = 0;
        ((System.Action)(() => Interlocked.Increment(ref ran))).RunAsync().Wait();
        Assert.Equal(1, ran);
        Assert.Equal(42, ((System.Func<int>)(() => 42)).RunAsync().Result);
        var seen = new List<int>();
        Steps(seen).RunAsync().Wait();
        Assert.Equal(new[] { 1, 2 }, seen);
        // The method is found by its name on this object, so Twice must stay public and keep that
        // name; 5 gives 10.
        Assert.Equal(10, this.RunAsync<int>("Twice", 5).Result);
    }

    [Fact]
    public void ForEachRunsEveryElementAndSequentialKeepsTheOrder()
    {
        var all = new int[20];
        foreach (var task in Enumerable.Range(0, 20).ParallelForEach(i => { all[i] = i + 1; })) task.Wait();
        Assert.DoesNotContain(0, all);

        var order = new List<int>();
        var tasks = Enumerable.Range(0, 10).SequentialForEach(i => { Thread.Sleep(5); lock (order) order.Add(i); }).ToList();
        // Waiting only for the last task is enough, because sequential tasks finish in order; the
        // lock guards the list from the worker threads.
        tasks.Last().Wait();
        Assert.Equal(Enumerable.Range(0, 10), order);
    }

    [Fact]
    public void ThreadsRunTheirActionsUntilTheyExit()
    {
        Host.Reset();
        var main = UnityThreadHelper.Dispatcher;
        var done = new ManualResetEvent(false);
        new ActionThread(t => done.Set());
        Assert.True(done.WaitOne(5000));

        var steps = new List<int>();
        var stepped = new ManualResetEvent(false);
        new EnumeratableActionThread(t => Count(steps, stepped));
        Assert.True(stepped.WaitOne(5000));
        Assert.Equal(new[] { 1, 2, 3 }, steps);

        int ticks = 0;
        var tick = new TickThread(() => Interlocked.Increment(ref ticks), 10);
        Thread.Sleep(200);
        tick.Exit();
        // The count is read after Exit and again 50 ms later; if it stays the same, the thread has
        // stopped ticking, and more than 2 ticks show that it ran in the 200 ms before.
        int after = ticks;
        Thread.Sleep(50);
        Assert.True(after > 2);
        Assert.Equal(after, ticks);
    }

    static IEnumerator Count(List<int> steps, ManualResetEvent stepped)
    {
        for (int i = 1; i <= 3; i++)
        {
            steps.Add(i);
            yield return null;
        }
        stepped.Set();
    }

    [Fact]
    public void NullDispatcherRunsAtOnceAndChannelPassesMessages()
    {
        int value = 0;
        var task = NullDispatcher.Null.Dispatch(() => value = 7);
        Assert.Equal(7, value);
        Assert.True(task.HasEnded);

        var channel = new Channel();
        // The receiving task waits for a message, so the channel has none until Send hands "Hello"
        // to that receiver.
        var received = Task.Create(() => channel.Receive().Result).Run();
        Assert.False(channel.HasMessage);
        channel.Send("Hello");
        Assert.Equal("Hello", received.Result);
        // With no receiver waiting, the message stays in the channel until the next Receive takes
        // it.
        channel.Send(5);
        Assert.True(channel.HasMessage);
        Assert.Equal(5, channel.Receive().Result);
    }
}
