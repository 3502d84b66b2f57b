// Stand-in for the UnityMainThreadDispatcher helper: actions queued from any thread run on the main thread at the start of the next frame.
using System;

public class UnityMainThreadDispatcher
{
	static readonly UnityMainThreadDispatcher instance = new UnityMainThreadDispatcher();
	public static UnityMainThreadDispatcher Instance() { return instance; }

	public void Enqueue(Action action) { StandInQueue.Post(action); }
}
