// Stand-in for the Unity player: the host's handle on the engine stand-in (start, frames, pause, quit).
using System;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		/// <summary>Raised on the main thread at the start of every frame, before any Update.</summary>
		public static event Action FrameStarted;

		internal static void RaiseFrameStarted()
		{
			if (FrameStarted != null) FrameStarted();
		}
	}
}
