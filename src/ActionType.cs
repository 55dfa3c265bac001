namespace soldier
{
    public enum ActionType : uint
    {
        /// <summary>
        /// "when you keep your stick at neutral position"
        /// </summary>
        Stand = 0,

        /// <summary>
        /// "when you move with left stick a little bit"
        /// </summary>
        Walk,

        /// <summary>
        /// "when you keep your stick in a extreme position"
        /// </summary>
        Run
    }
}
