/*
 * Numbers the two flag enums, Buttons and BattleProperty, starting from zero.
 */
namespace soldier
{
    public enum EnumsMultiples : int
    {
        Buttons = 0,
        BattleProperty
    }
}
