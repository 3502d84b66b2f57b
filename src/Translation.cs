using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// English display names. An enum value reads as its name split into words ("BlackAndWhite" ->
/// "Black And White") unless a name is listed here.
/// </summary>
public class Translation
{
    public static readonly Translation Instance = new Translation();

    // Indexed by the BlockDoubler level: each level adds one block per break.
    public readonly string[] BlockDoublerNames = { "Doubler", "Doubler", "Tripler", "Quadrupler", "Quintupler" };

    // Indexed by the Hopper level, 0 to SpecialItems.MAXHOPPER.
    public readonly string[] HopperNames = { "Wooden", "Wooden", "Stone", "Iron", "Gold", "Diamond", "Emerald", "Obsidian", "Enchanted", "Runic" };

    private static readonly Dictionary<Enum, string> names = new Dictionary<Enum, string>()
    {
        { BlockIndex.GlowStone, "Glowstone" },
        { BlockIndex.GunPowder, "Gunpowder" },
        { BlockIndex.TumbleWeed, "Tumbleweed" },
        { Struts.IAP.RunicSmall, "Handful of Runic" },
        { Struts.IAP.RunicMed, "Pouch of Runic" },
        { Struts.IAP.RunicLarge, "Bag of Runic" },
        { Struts.IAP.RunicXLarge, "Chest of Runic" },
        { Struts.IAP.RunicXXLarge, "Vault of Runic" },
        { Struts.SeasonalTreasure.JackOLantern, "Jack o'Lantern" },
        { Struts.SeasonalTreasure.GingerBreadMan, "Gingerbread Man" },
    };

    /// <summary>
    /// A null (an empty nullable enum) gives an empty string.
    /// </summary>
    public static string GetLocString(Enum value)
    {
        if (value == null)
        {
            return string.Empty;
        }
        string name;
        if (names.TryGetValue(value, out name))
        {
            return name;
        }
        return Words(value.ToString());
    }

    private static string Words(string name)
    {
        StringBuilder s = new StringBuilder(name.Length + 8);
        for (int i = 0; i < name.Length; i++)
        {
            char c = name[i];
            if (i > 0 && (char.IsUpper(c) && (!char.IsUpper(name[i - 1]) || (i + 1 < name.Length && char.IsLower(name[i + 1])))
                || char.IsDigit(c) && !char.IsDigit(name[i - 1])))
            {
                s.Append(' ');
            }
            s.Append(c);
        }
        return s.ToString();
    }
}
