/*
 * Moves a particle system's particles so they gather into the vertex layout of a source mesh or
 * onto the positions of objects with the waypoint tag. Start chooses the target points and caps
 * the particle count to their number. Each frame, LateUpdate reads every live particle, moves it
 * part of the way toward its target and writes it back. When disabled, particles are not moved,
 * and non-static ones lose lifetime according to the chosen end type. OnDrawGizmosSelected
 * previews the targets in the editor and moves child objects up one level.
 */
using UnityEngine;

public class HologramControlScript : MonoBehaviour {


	private Mesh CreateMesh;
	[SerializeField]
	private bool UseWayPoints= false;

	[SerializeField]
	private bool Enable=true;

	public enum ParticleEnd : int
    {
		Dissolve,
		Evap,
    }

	[Tooltip("Turn off Particle Static to use End type")]
	[SerializeField]
	private ParticleEnd ParticleEndType;

	[Tooltip("When on particles do not die. When off, particle system life setting is used. Turn off to use Evap or Dissolve.")]
	[SerializeField]
	private bool ParticleStatic = true;

	[Range(0.1f,8f)]
	[SerializeField]
	public float ParticleSpeed=.5f;

	[Range(1,2000)]
	[SerializeField]
	private int ParticleRate=100;

	[SerializeField]
	private Vector3 EvapDir= new Vector3(0, 0.2f, 0);

	[Range(0f,0.2f)]
	[SerializeField]
	private float JitterAmount;

	[SerializeField]
	private string WaypointTag = "WayPoint";
	[SerializeField]
	private GameObject[] WayPoints;

	[SerializeField]
	private bool UseRandomColor;


	[SerializeField]
	private Mesh SourceMeshObject;

	[Tooltip("Position that particles gather in world space. If none assigned position default is this object.")]
	[SerializeField]
	private Transform GatherPos;

	[Tooltip("Used to scale the mesh if needed. 1 = default mesh scale")]

	public float GatherScale=1f;
	Vector3 GatherT;
	Quaternion GatherR;
	ParticleSystem PartSystem;

	ParticleSystem.Particle[] particles;

	float Partdist;
	int TotalPart;
	private float CheckTimer;
	private float Timer=0.3f;

	[Range(0.01f,1f)]
	[SerializeField]
	private float PreviewCubeSize = 0.1f;
	Vector3[] newVertices;
	Vector2[] newUV;
	int[] newTriangles;

	int xx;
	Vector3 PosP;

	void Start() {
		
		PartSystem = this.gameObject.GetComponent<ParticleSystem>();
		// Emission speed is zeroed so particles move only through the interpolation in LateUpdate.
		PartSystem.startSpeed = 0;
		CheckTimer = Time.time;
		// Forces a scale of 3 on this object, whatever scale was set in the scene.
		this.gameObject.transform.localScale = new Vector3 (3,3,3);
		if (UseWayPoints) {
			// Particle i is sent to waypoint i, in the order the tag search returns them.
			WayPoints = GameObject.FindGameObjectsWithTag (WaypointTag);
			newVertices = new Vector3[WayPoints.Length];
			if (WayPoints.Length > 0) {
				for (int i = 0; i < WayPoints.Length; i++) {
					newVertices[i] = WayPoints[i].transform.position;
				}
			} else {
				Debug.Log ("No transform objects have waypoint tag assigned. Please assign them.");
			}
		} else if(SourceMeshObject){
			newVertices =SourceMeshObject.vertices;
		}else{
			newVertices = new Vector3[0];
			Debug.Log ("No Mesh assigned, please assign one.");
		}
		if (GatherPos) {
			GatherT = GatherPos.position;
			GatherR = GatherPos.rotation;
		} else {
			GatherT = this.gameObject.transform.position;
			GatherR=this.gameObject.transform.rotation;
			Debug.Log ("No Gather Position transform assigned, this game object position will be used by default.");
		}
		if (newVertices.Length > 9000) {
			Debug.Log ("Number of Verts is " + newVertices.Length+" ... suggest assigning a less complex model.");
		}
		particles = new ParticleSystem.Particle[PartSystem.particleCount];
		// The particle cap equals the number of target points, so a 500-vertex mesh allows at most
		// 500 particles, one per vertex.
		PartSystem.maxParticles = newVertices.Length;
	}

	void LateUpdate() {
		if (SourceMeshObject && UseWayPoints == false) {
			// Vertices are read again every frame so that changes to the mesh at runtime are
			// followed.
			newVertices = SourceMeshObject.vertices;
		}
		if (GatherPos) {
			GatherT = GatherPos.position;
			GatherR = GatherPos.rotation;
		} else {
			GatherT = this.gameObject.transform.position;
			GatherR=this.gameObject.transform.rotation;
		}
		// The buffer is sized to the live count before GetParticles, so every live particle is
		// read here and written back at the end.
		particles = new ParticleSystem.Particle[PartSystem.particleCount];
		TotalPart = PartSystem.GetParticles(particles);
		PartSystem.emissionRate = ParticleRate;
		PartSystem.maxParticles = newVertices.Length;
		if (UseWayPoints) {
			// In waypoint mode the targets are already world positions, so the offset is zero and
			// the scale is 1.
			GatherT = new Vector3 (0f,0f,0f);
			GatherScale=1f;
			if (WayPoints.Length>0) {
				for (int i = 0; i < WayPoints.Length; i++) {

					newVertices[i] = WayPoints[i].transform.position;
				}
			}
		}
		for (int i = 0; i < TotalPart; i++) {

			if (Enable == true) {
				// Fraction of lifetime elapsed: 0 at birth, 1 at death; a 4 s life with 1 s
				// remaining gives 0.75.
				float currentime = (particles [i].startLifetime - particles [i].remainingLifetime) / particles [i].startLifetime;
				if (ParticleStatic == true) {
					// Resetting the remaining lifetime every frame keeps static particles from
					// dying.
					particles [i].remainingLifetime = 5f;

				}
				if (JitterAmount > 0) {
					// Jitter is scaled by sin(Time.time), so its strength swings between zero and
					// full and flips sign about every 3.1 s.
					particles [i].position +=
											new Vector3(
												Random.Range(-JitterAmount,JitterAmount),
												Random.Range(-JitterAmount,JitterAmount),
												Random.Range(-JitterAmount,JitterAmount)
												) * Mathf.Sin(Time.time) ;
				}

				if (UseWayPoints) {
					// The particle count is capped at the waypoint count by maxParticles, so each
					// index has a waypoint.
					PosP = WayPoints [i].transform.position;
				} else if (newVertices.Length >= TotalPart) {
					// The vertex is rotated by the gather rotation; the target built below then
					// scales it by GatherScale and adds GatherT.
					PosP = GatherR*newVertices[i]+GatherT*0;
				} else {
					PosP = GatherT;
				}
				// Each particle has a 1-in-TotalPart chance per frame, so on average about one
				// particle changes colour each frame.
				if (UseRandomColor == true && Random.Range(0,TotalPart) == i) {
					particles[i].color= (Color32)new Color(Random.Range(0f,1f),Random.Range(0f,1f),Random.Range(0f,1f),1);
				}

				if(ParticleStatic == false){
					if (ParticleEndType == ParticleEnd.Evap) {
						// Compares the elapsed fraction with the remaining seconds minus 0.5; when
						// it is larger, the particle drifts along EvapDir instead of gathering.
						if(currentime > particles[i].remainingLifetime -0.5) {
							particles[i].position=
								Vector3.Lerp(
									particles[i].position,
									particles[i].position + EvapDir,
									Time.smoothDeltaTime*ParticleSpeed
								);

						}else{
							// Each frame the particle covers smoothDeltaTime × ParticleSpeed of
							// the remaining gap; at 60 fps and speed 0.5 that is about 0.8%, so
							// motion slows near the target.
							particles[i].position=
								Vector3.Lerp(
									particles[i].position,
									new Vector3(PosP.x*GatherScale,PosP.y*GatherScale,PosP.z*GatherScale)+GatherT,
									Time.smoothDeltaTime*ParticleSpeed
								);
						}
					} else if (ParticleEndType == ParticleEnd.Dissolve) {
						// Cuts a random 0.01 to 0.1 s from the lifetime every frame, on top of
						// normal ageing, so particles die at scattered times while still
						// gathering.
						particles [i].remainingLifetime -= Random.Range (0.01f, 0.1f);
						particles[i].position=
							Vector3.Lerp(
								particles[i].position,
								new Vector3(PosP.x*GatherScale,PosP.y*GatherScale,PosP.z*GatherScale)+GatherT,
								Time.smoothDeltaTime*ParticleSpeed
							);

					} else {
						particles[i].position=
							Vector3.Lerp(
								particles[i].position,
								new Vector3(PosP.x*GatherScale,PosP.y*GatherScale,PosP.z*GatherScale)+GatherT,
								Time.smoothDeltaTime*ParticleSpeed
							);
					}
				}else{
							particles[i].position=
								Vector3.Lerp(
									particles[i].position,
									new Vector3(PosP.x*GatherScale,PosP.y*GatherScale,PosP.z*GatherScale)+GatherT,
									Time.smoothDeltaTime*ParticleSpeed
								);
				}
			} else {
				// When disabled, particles are not moved; static ones also stop having their
				// lifetime reset.
				if(ParticleStatic == false){
					if (ParticleEndType == ParticleEnd.Dissolve) {
						// Removing 0.5 s per frame clears a particle with 5 s left in about 10
						// frames.
						particles[i].remainingLifetime -= 0.5f;
					} else if(ParticleEndType == ParticleEnd.Evap){
						// Remaining lifetime shrinks by 10% per frame plus normal ageing.
						particles[i].remainingLifetime =Mathf.Lerp(particles[i].remainingLifetime,0,0.1f);
					}
				}
			}
		}

		// Writing back the whole buffer commits this frame's position, colour and lifetime
		// changes.
		PartSystem.SetParticles(particles,particles.Length);
	}

	/// <summary>
	/// Keeps the missing-waypoint message from repeating on every gizmo redraw until waypoints are
	/// found again.
	/// </summary>
	bool WayPointFlag = true;
	void OnDrawGizmosSelected() {

		if (UseWayPoints) {
			// The tag search runs on every redraw, so newly tagged objects appear at once; it also
			// replaces the stored WayPoints array.
			WayPoints = GameObject.FindGameObjectsWithTag (WaypointTag);
			if (WayPoints.Length > 0) {
				WayPointFlag = true;
				for (int i = 0; i < WayPoints.Length; i++) {
					Gizmos.color = new Color(1,0,0,0.5F);
					Gizmos.DrawCube (WayPoints [i].transform.position, Vector3.one*PreviewCubeSize);
					Gizmos.color = new Color(1,1,1,0.5F);
					Gizmos.DrawWireSphere (WayPoints [i].transform.position, 0.1f);
				}
			} else {
				if (WayPointFlag == true) {
					WayPointFlag = false;
					Debug.Log ("No transform objects have waypoint tag assigned. Please assign them.");
				}
				}
		} else if(SourceMeshObject && UseWayPoints == false){
			WayPointFlag = true;
			if (GatherPos) {
				GatherT = GatherPos.position;
				GatherR = GatherPos.rotation;
			} else {
				GatherT = this.gameObject.transform.position;
				GatherR=this.gameObject.transform.rotation;
			}
			Gizmos.color = new Color(1,0,0,0.3F);
			newVertices =SourceMeshObject.vertices;
			for (int i = 0; i < newVertices.Length; i++) {
				Vector3 PosP = GatherR*newVertices[i]+GatherT*0;
				// Uses the same target formula as LateUpdate, so each cube marks where a gathered
				// particle settles.
				Gizmos.DrawCube (new Vector3(PosP.x*GatherScale,PosP.y*GatherScale,PosP.z*GatherScale)+GatherT, Vector3.one*PreviewCubeSize);
			}
		}
		if(this.transform.childCount >0){
			Debug.Log ("Hologram System cannot have child objects they have been auto moved up one level.");
			// Runs from the last child down, because reparenting removes a child and would shift
			// the children after it.
			for (int i = this.transform.childCount - 1; i >= 0; i--) {
				if (this.gameObject.transform.parent) {
					this.transform.GetChild (i).gameObject.transform.parent = this.gameObject.transform.parent;
				} else {
					// With no parent, all children are detached to the scene root in one call.
					this.gameObject.transform.DetachChildren ();
				}
			}
		}
	}
}
