// Stand-in for Unity's legacy Animation component: nothing is animated, but the clip's animation events still reach the object's scripts at their times.
using System.Collections;

namespace UnityEngine
{
	/// <summary>An animation event of a clip: the script method it calls and when (seconds after the clip starts).</summary>
	public class AnimationEvent
	{
		public string functionName;
		public float time;
	}

	/// <summary>Plays its clip once when the object starts; a prefab's data lists the clip's events.</summary>
	public class Animation : MonoBehaviour
	{
		public AnimationEvent[] events;

		void Start()
		{
			foreach (AnimationEvent e in events) StartCoroutine(Fire(e));
		}

		IEnumerator Fire(AnimationEvent e)
		{
			yield return new WaitForSeconds(e.time);
			gameObject.SendMessage(e.functionName);
		}
	}
}
