namespace soldier.Events
{
    /// <summary>
    /// Event EVT_INC
    /// </summary>
    public class EVT_INC : EVT_OPE2B
    {
        public EVT_INC()
            : base(eventOpCodes.EVT_INC)
        { }
    }
}
