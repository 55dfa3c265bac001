namespace soldier.Events
{
    /// <summary>
    /// Model: 85
    /// Description: Assignment from party direction to PARTY
    /// Comment: Possibly "Party DIRection [set] Assignment"
    /// </summary>
    public class EVT_PDIRA : FF7EventObject
    {
        public EVT_PDIRA()
            : base(eventOpCodes.EVT_PDIRA)
        { }

        // properties
        public PartyCharacter Member
        {
            get { return (PartyCharacter)this.Params["Party"]; }
            set { this.Params["Party"] = (uint)value; }
        }

        internal override void DecodeData()
        {
            this.Params.Clear();
            this.Params.Add("Party", (long)this.Data[1]);
        }
        internal override void EncodeData()
        {
            this.Data = new byte[this.Size];

            this.Data[0] = (byte)(int)this.OpCode;
            this.Data[1] = (byte)this.Params["Party"];
        }
    }
}
