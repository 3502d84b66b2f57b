/*
 * TNT ability: each activation throws as many pooled TNT block objects as the TNT level, one every
 * THROW_TIME seconds, in a coroutine started on ResourceManager.gameLogic. SetLevel tops up the
 * pool of instantiated prefabs and sets the duration to match the throws, and each level has its
 * own description.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TNTAbility : Ability
{
    private int remainingTNTBlocks;
    private List<GameObject> TNTBlocks;
    private float THROW_TIME = 0.25f;

    private const int TNT_MAX_LEVEL = 5;
    private Dictionary<int, string> AbilityLevelDescription = new Dictionary<int, string>
    {
        {1, "1 x Throw"},
        {2, "2 x Throw"},
        {3, "3 x Throw"},
        {4, "4 x Throw"},
        {5, "5 x Throw"}
    };

    public TNTAbility(int baseCoolDownDuration) : base(baseCoolDownDuration)
    {
        CurrentAbility = AbilityType.TNT;
        AbilityName = "TNT";
        AbilityShortName = "TNT";
        AbilityDescription = "Throwing TNT will instantly break\na wall no matter how strong it is.";
        Duration = 0.25f;
        BaseDuration = 0.25f;
        SetMaxLevel(TNT_MAX_LEVEL);

        TNTBlocks = new List<GameObject>();
    }

    public override void UpgradeAbility()
    {
        base.UpgradeAbility();
        base.UpdateAbilityDescriptionLevels(AbilityLevelDescription);
    }

    public override void SetLevel(int level)
    {
        base.SetLevel(level);
        // Duration grows with level; for example, level 3 gives 0.75 seconds.
        BaseDuration = THROW_TIME * level;
        base.UpdateAbilityDescriptionLevels(AbilityLevelDescription);

        int instantiateCount = TNTBlocks.Count;
        // Pool target is 2 × level − 1 minus the blocks already made: level 3 with 2 existing
        // creates 3, and a negative result creates none.
        int max = ((level + (level - 1))) - instantiateCount;

        for (int i = 0; i < max; i++)
        {
            var tnt = Object.Instantiate(Resources.Load("Prefabs/TNTAbility")) as GameObject;
            TNTBlocks.Add(tnt);
        }
    }

    public override bool ActivateAbility()
    {
        bool activated = base.ActivateAbility();
        if (activated)
        {
            // Throw count is read when the ability fires, not when the pool is built.
            remainingTNTBlocks = GetAmountOfTNTThrows();
            InstantiateTNTCount();
            GameData.AbilityTNTUsageCounter++;
        }
        return activated;
    }

    private int GetAmountOfTNTThrows()
    {
        return PlayerController.TNT.Level;
    }

    private void InstantiateTNTCount()
    {
        ResourceManager.gameLogic.StartCoroutine(EnableTNTBlocks());
    }

    IEnumerator EnableTNTBlocks()
    {
        int count = 0;
        while (count < remainingTNTBlocks)
        {
            // Activating a block fires its OnEnable, which throws the block and later explodes it.
            TNTBlocks[count].SetActive(true);
            yield return new WaitForSeconds(THROW_TIME);
            count++;
        }
    }
}
