/*
 * Drives a string-keyed, int-valued OperationQueue through a test subclass whose keys stay running
 * until the test finishes them. The tests check three things. At most the given number of keys run
 * at once, and waiting keys start in enqueue order as slots free. A key enqueued twice starts once
 * and passes its one result to both handlers. Pausing holds back every start until the queue is
 * unpaused.
 */
namespace Game.Tests;

public class OperationQueueTests
{
    /// <summary>
    /// Process only records the key and never finishes it, so a slot frees only when the test calls
    /// Finish.
    /// </summary>
    class TestQueue : OperationQueue<string, int>
    {
        public readonly List<string> started = new List<string>();

        public TestQueue(int max) : base(max, 4) { }

        protected override void Process(string k)
        {
            started.Add(k);
        }

        public void Finish(string k, int v)
        {
            FinishProcess(k, v);
        }
    }

    [Fact]
    public void StartsAtMostTheBoundInOrder()
    {
        TestQueue queue = new TestQueue(2);
        queue.Enqueue("a");
        queue.Enqueue("b");
        queue.Enqueue("c");
        queue.Enqueue("d");

        Assert.Equal(new[] { "a", "b" }, queue.started);

        // Finishing b first shows that a freed slot goes to the next waiting key whichever running
        // key ended: with a bound of 2, c starts here and d only after a finishes.
        queue.Finish("b", 0);
        Assert.Equal(new[] { "a", "b", "c" }, queue.started);
        queue.Finish("a", 0);
        Assert.Equal(new[] { "a", "b", "c", "d" }, queue.started);
    }

    [Fact]
    public void AKeyQueuedTwiceRunsOnceForBothHandlers()
    {
        TestQueue queue = new TestQueue(1);
        List<string> results = new List<string>();
        bool stopped = false;
        queue.OnDidStop += () => stopped = true;
        queue.Enqueue("a");
        queue.Enqueue("b", (k, v) => results.Add("first " + k + v));
        queue.Enqueue("b", (k, v) => results.Add("second " + k + v));

        // With a bound of 1, b waits behind a, and both of b's handlers receive b's single result
        // 2 once it finishes.
        queue.Finish("a", 1);
        queue.Finish("b", 2);

        Assert.Equal(new[] { "a", "b" }, queue.started);
        Assert.Equal(new[] { "first b2", "second b2" }, results);
        Assert.True(stopped);
        Assert.False(queue.IsRunning);
    }

    [Fact]
    public void NothingStartsWhilePaused()
    {
        TestQueue queue = new TestQueue(2);
        queue.IsPaused = true;
        queue.Enqueue("a");
        Assert.Empty(queue.started);

        queue.IsPaused = false;
        Assert.Equal(new[] { "a" }, queue.started);
    }
}
