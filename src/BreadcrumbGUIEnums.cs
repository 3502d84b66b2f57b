/// <summary>
/// Hint arrows that point at one thing on screen rather than at a tutorial step.
/// </summary>
public partial class BreadcrumbGUI
{
    public enum SpecialCrumbs
    {
        ClayPickaxe,
        Boots,
        Chest,
        BiomeUnlock,
        BiomeDesert
    }
}
