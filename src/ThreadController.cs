using System;
using System.Threading;

/// <summary>
/// Runs work off the main thread. Results go back through UnityMainThreadDispatcher.
/// </summary>
public static class ThreadController
{
    public static void QueueThread(Action work)
    {
        Thread worker = new Thread(() => work());
        worker.IsBackground = true;
        worker.Start();
    }
}
