using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Brings mobs on screen (GameLogic's creeper roll, the instant-mob power-up, pickaxe powers) and
/// runs and draws them until they are tapped or gone.
/// </summary>
public class MobController : MonoBehaviour
{
    private List<Mob> activeMobs = new List<Mob>();

    public bool MobIsActive()
    {
        return activeMobs.Count > 0;
    }

    /// <summary>
    /// A mob that belongs to the current biome: Mesa tumbleweeds or creeps, Ocean starfish or
    /// guardians, Moon asteroids, creeps everywhere else.
    /// </summary>
    public void ShowAnyMob(bool purchased = false)
    {
        bool coin = Random.Range(0, 2) == 0;
        switch (GameData.currentBiome.biomeLocation)
        {
            case Struts.Biomes.Mesa:
                ShowMob(coin ? (Mob)new FlybyMob(FlybyMob.FlybyType.TumbleWeed) : new CreepMob(), purchased);
                break;
            case Struts.Biomes.Ocean:
                ShowMob(new FlybyMob(coin ? FlybyMob.FlybyType.Starfish : FlybyMob.FlybyType.Guardian), purchased);
                break;
            case Struts.Biomes.Moon:
                ShowMob(new FlybyMob(FlybyMob.FlybyType.Asteroid), purchased);
                break;
            default:
                ShowMob(new CreepMob(), purchased);
                break;
        }
    }

    /// <summary>
    /// Any kind of mob, whatever the biome; summoned ones do no harm, as purchased ones don't.
    /// </summary>
    public void ShowAnyMobIgnoreBiome()
    {
        switch (Random.Range(0, 5))
        {
            case 0:
                ShowMob(new FlybyMob(FlybyMob.FlybyType.TumbleWeed));
                break;
            case 1:
                ShowMob(new FlybyMob(FlybyMob.FlybyType.Starfish));
                break;
            case 2:
                ShowMob(new FlybyMob(FlybyMob.FlybyType.Guardian));
                break;
            case 3:
                ShowMob(new FlybyMob(FlybyMob.FlybyType.Asteroid));
                break;
            default:
                ShowMob(new CreepMob(), true);
                break;
        }
    }

    public void ShowMob(Mob mob, bool purchased = false)
    {
        mob.Begin(purchased);
        activeMobs.Add(mob);
    }

    public void ClearMobs()
    {
        foreach (Mob mob in activeMobs)
        {
            mob.Clear();
        }
        activeMobs.Clear();
    }

    void Update()
    {
        foreach (Mob mob in activeMobs.ToArray())
        {
            mob.Update(Time.deltaTime);
        }
        activeMobs.RemoveAll(m => m.IsFinished);
    }

    void OnGUI()
    {
        if (activeMobs.Count == 0) return;
        GUI.depth = 2;
        foreach (Mob mob in activeMobs.ToArray())
        {
            mob.Draw();
        }
    }
}
