/// <summary>
/// Which beam group a laser belongs to, and whether it is firing.
/// </summary>
public partial class baseLaserScript
{
    public enum LaserType
    {
        Primary,
        Secondary,
        Tertiary
    }

    public enum State
    {
        Start,
        End
    }
}
