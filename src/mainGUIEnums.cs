/// <summary>
/// Screen states that take the main GUI over while they are toggled on.
/// </summary>
public partial class mainGUI
{
    public enum GUIState
    {
        AdFetch,
        DailyReward,
        PickaxeAndChest
    }
}
