namespace soldier.Events
{
    /// <summary>
    /// Event EVT_MMBUK: the same layout as EVT_MMBLK, under its own opcode
    /// </summary>
    public class EVT_MMBUK : EVT_MMBLK
    {
        public EVT_MMBUK()
            : base(eventOpCodes.EVT_MMBUK)
        { }
    }
}
