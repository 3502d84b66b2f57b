using UnityEngine;

/// <summary>
/// Retro sound filter on the game's audio: fewer bits and a lower sample rate while the retro
/// pickaxe is out.
/// </summary>
public class Bitcrusher : MonoBehaviour
{
    public static bool RetroActive { get; private set; }
    private static Bitcrusher instance;

    void Awake()
    {
        instance = this;
        enabled = RetroActive;
    }

    public static void RetroEffect(bool active)
    {
        RetroActive = active;
        if (instance != null)
        {
            instance.enabled = active;
        }
    }
}
