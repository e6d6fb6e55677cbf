/*
 * Ids for joysticks and for button-slot groups; in both enums the default 0 is the first member.
 */
namespace Core.UI.SlotsElements
{
    public enum JoysticksType
    {
        MovementJoystick,
        AttackJoystick = 10
    }

    public enum SlotsButtonsType
    {
        Weapon = 0,
        Towers = 10,
        Reinforcements = 20,
        Abilities = 30,
        Consumables = 40
    }
}
