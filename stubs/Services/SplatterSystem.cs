// Stand-in for the SplatterSystem paint-splat plug-in (MeshSplatterManager, SplatterSettings): splats are recorded with their place and colour; nothing is rendered.
using System.Collections.Generic;
using UnityEngine;

namespace SplatterSystem
{
	public class SplatterSettings : ScriptableObject
	{
		public Color color = Color.white;
	}

	public class MeshSplatterManager : MonoBehaviour
	{
		public SplatterSettings defaultSettings;

		public struct Splat { public Vector3 position; public Color color; }
		public readonly List<Splat> Splats = new List<Splat>();

		public void Spawn(Vector3 position) { Spawn(defaultSettings, position, null, null); }

		public void Spawn(SplatterSettings settings, Vector3 position, Vector3? direction = null, Color? color = null)
		{
			Splats.Add(new Splat { position = position, color = color ?? (settings != null ? settings.color : Color.white) });
		}
	}
}
