namespace soldier.Events
{
    /// <summary>
    /// Event EVT_MMBUK
    /// </summary>
    public class EVT_MMBUK : FF7EventObject
    {
        public EVT_MMBUK()
            : base(eventOpCodes.EVT_MMBUK)
        { }

        public PartyCharacter Character
        {
            get { return (PartyCharacter)(uint)Params["Character"]; }
            set { Params["Character"] = (uint)value; }
        }

        internal override void DecodeData()
        {
            Params.Clear();
            Params.Add("Character", (long)Data[1]);
        }

        internal override void EncodeData()
        {
            Data = new byte[(int)Size];
            Data[0] = (byte)OpCode;
            Data[1] = (byte)(uint)Character;
        }
    }
}
