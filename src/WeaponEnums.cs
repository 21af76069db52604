/// <summary>
/// Enums shared by the weapon and ship scripts.
/// </summary>
public static class WeaponEnums
{
    /// <summary>
    /// The ship's hull levels, numbered as UIController counts them: 1, 2 and 3.
    /// </summary>
    public enum ShipLevels
    {
        Level1 = 1,
        Level2,
        Level3
    }
}
