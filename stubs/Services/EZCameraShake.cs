// Stand-in for the EZCameraShake plug-in (CameraShaker): shakes are kept with their fade times and run out; nothing is rendered.
using System.Collections.Generic;
using UnityEngine;

namespace EZCameraShake
{
	public class CameraShakeInstance
	{
		public float Magnitude, Roughness, FadeInDuration, FadeOutDuration;
		public Vector3 PositionInfluence, RotationInfluence;
		internal float age;
		public bool IsFinished { get { return age >= FadeInDuration + FadeOutDuration; } }
	}

	public class CameraShaker : MonoBehaviour
	{
		static CameraShaker instance;
		public readonly List<CameraShakeInstance> ShakeInstances = new List<CameraShakeInstance>();

		/// <summary>The shaker on the scene's camera; made on first use if the scene has none.</summary>
		public static CameraShaker Instance
		{
			get
			{
				if (instance == null) instance = new GameObject("CameraShaker").AddComponent<CameraShaker>();
				return instance;
			}
		}

		void Awake() { instance = this; }

		public CameraShakeInstance ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime, Vector3 posInfluence, Vector3 rotInfluence)
		{
			var s = new CameraShakeInstance { Magnitude = magnitude, Roughness = roughness, FadeInDuration = fadeInTime, FadeOutDuration = fadeOutTime, PositionInfluence = posInfluence, RotationInfluence = rotInfluence };
			ShakeInstances.Add(s);
			return s;
		}

		void Update()
		{
			foreach (CameraShakeInstance s in ShakeInstances) s.age += Time.deltaTime;
			ShakeInstances.RemoveAll(s => s.IsFinished);
		}
	}
}
