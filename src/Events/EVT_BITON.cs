namespace soldier.Events
{
    /// <summary>
    /// Model: 11
    /// Description: Performing a Bitwise ON operation on a variable (In Hex dialogues this is shown as #11 = BITON)
    /// Comment: Turn all of the individual bits in a value on
    /// Original name: --
    /// </summary>
    public class EVT_BITON : EVT_OPEB
    {
        public EVT_BITON()
            : base(eventOpCodes.EVT_BITON)
        { }
    }
}
