/*
 * Once EnableOcelot runs, marks the ocelot buff active until this object is destroyed, refreshing
 * damage stats at both points.
 */
using UnityEngine;

public class CritParticleEffectScript : MonoBehaviour
{
	private void OnDestroy()
	{
		if (this.isOcelot)
		{
			GameData.isOcelotActive = false;

			Damage.UpdateCurrentStats();
		}
	}


	public void EnableOcelot()
	{
        this.isOcelot = true;
		GameData.isOcelotActive = true;

		Damage.UpdateCurrentStats ();
	}


	[SerializeField]
	private ParticleSystem critFog;

	private bool isOcelot = false;
}
