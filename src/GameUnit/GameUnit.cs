/*
 * Value sets used to build a character model: accessory slots, mesh parts, material kinds and
 * character names.
 */
namespace GameUnit
{
    public enum AccessoryType
    {
        /// <summary>
        /// None is -1, so HatCap is 0 and Ornament is 6.
        /// </summary>
        None = -1,
        HatCap,
        PierceC,
        PierceL,
        PierceR,
        EyeWear,
        SportsVisor,
        Ornament
    }

    public enum CharaMeshType
    {
        Head,
        Accessory,
        TopWear,
        TopsAndBottoms,
        BottomWear,
        Shoes
    }

    public enum MaterialType
    {
        None,
        BaseAccessory,
        BaseTopWear,
        BaseTopWearT,
        BaseTopSkin,
        BaseBottomWear,
        BaseShoes,
        UnlitWhite,
        BaseBottomSkin
    }

    public enum Name
    {
        /// <summary>
        /// Values 1 to 7 match the same names in Card.Compatibility and Scenario.CharaType.
        /// </summary>
        Kanade = 1,
        Shin = 2,
        Junya = 3,
        Itsuki = 4,
        Chizuru = 5,
        Keigo = 6,
        Yuto = 7
    }
}
