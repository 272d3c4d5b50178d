/*
 * Enumerates the parts of a character's look, from sex and hair to glasses and hair color.
 */
namespace MasterServerConnection.Models
{
    public enum SkinPartType
    {
        Sex,
        Hair,
        Top,
        Bot,
        Shoes,
        EyeColor,
        SkinColor,
        Beard,
        Glasses,
        HairColor
    }
}
