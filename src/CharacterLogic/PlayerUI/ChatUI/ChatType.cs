/*
 * Distinguishes two chat channels: global chat and club chat.
 */
namespace CharacterLogic.PlayerUI.ChatUI
{
    public enum ChatType
    {
        Global,
        Club
    }
}
