/*
 * Cycles the Projector material's main texture through frames at fps frames per second, wrapping
 * back to the first frame after the last.
 */
using UnityEngine;

public class AnimatedProjector : MonoBehaviour {
	public Texture2D[] frames;
	public float fps = 30f;
	
	private int frameIndex;
	private Projector projector;
	
	void Start() {
		projector = GetComponent<Projector>();
	
		NextFrame();
		InvokeRepeating("NextFrame", 1 / fps, 1 / fps);
	}
	
	void NextFrame() {
		projector.material.SetTexture("_MainTex", frames[frameIndex]);
		frameIndex = (frameIndex + 1) % frames.Length;
	}
}
