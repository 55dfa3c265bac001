namespace soldier
{
    /// <summary>
    /// Special properties / flags for random battles
    /// </summary>
    public enum BattleProperty : uint
    {
        /// <see cref="http://wiki.ffrtt.ru/index.php/FF7/MechProt/Field/Battle_scene"/>
        Default = 0,

        /// <summary>
        /// special flag that disables result screen; 
        /// </summary>
        DontDisplayResultScreen = 1u << 31,

        /// <summary>
        /// battle happens in arena: 
        /// "switches back to world map after battle" and more
        /// </summary>
        BattleInArena = 1u << 30,

        /// <summary>
        /// the battle theme will not be played once battle ends; 
        /// instead "target vanished" 
        /// e.g. used for mandatory lightning strike in sector6
        /// </summary>
        DontPlayVictoryMusic = 1u << 29,

        /// <summary>
        /// previously: "Battle dialog option will be hidden/greyed"
        /// earth bringer flag
        /// </summary>
        CannotEscape = 1u << 27,

        /// <summary>
        /// preemptive attack
        /// </summary>
        PreEmptiveAttack = 1u << 26,

        /// <summary>
        /// A battle timer appears and battle ends when it runs out
        /// e.g. Cave of the gi
        /// </summary> 
        TimedBattle = 1u << 25,

        /// <summary>
        /// special flag that disables victory dance (e.g. Midgar Zolom battle)
        /// </summary> 
        DontPlayVictoryAnimation = 1u << 16,

        DisableGameover = 1u << 15,

        Unknown = 1u << 8,
    }
}
