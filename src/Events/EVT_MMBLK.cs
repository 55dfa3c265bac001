/*
 * Carries one character value in byte 1, converting it to and from PartyCharacter.
 */
namespace soldier.Events
{
    /// <summary>
    /// Event EVT_MMBLK
    /// </summary>
    public class EVT_MMBLK : FF7EventObject
    {
        public EVT_MMBLK()
            : base(eventOpCodes.EVT_MMBLK)
        { }

        /// <summary>
        /// Lets subclasses reuse this one-byte layout under a different opcode.
        /// </summary>
        protected EVT_MMBLK(eventOpCodes pOpCode)
            : base(pOpCode)
        { }

        public PartyCharacter Character
        {
            get { return (PartyCharacter)Params["Character"]; }
            set { Params["Character"] = (uint)value; }
        }

        internal override void DecodeData()
        {
            Params.Clear();
            Params.Add("Character", (long)Data[1]);
        }

        internal override void EncodeData()
        {
            // Writes indices 0 and 1, so Size must be at least 2; the character is truncated to a
            // byte.
            Data = new byte[Size];
            Data[0] = (byte)OpCode;
            Data[1] = (byte)(uint)Character;
        }
    }
}
