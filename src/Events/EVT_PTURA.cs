/*
 * Converts the party-turn command, whose bytes 1 to 3 hold the party member, speed and turn.
 * DecodeData copies each byte into Params, and the properties cast those entries to their types.
 * EncodeData writes the opcode and the three entries back into a fresh Size-byte array.
 */
namespace soldier.Events
{
    /// <summary>
    /// Model: 82
    /// Description: Party turn
    /// </summary>
    public class EVT_PTURA : FF7EventObject
    {
        public EVT_PTURA()
            : base(eventOpCodes.EVT_PTURA)
        { }

        // properties
        public PartyMember Member
        {
            get { return (PartyMember)this.Params["Party"]; }
            set { this.Params["Party"] = (uint)value; }
        }
        public byte Speed
        {
            get { return (byte)this.Params["Speed"]; }
            set { this.Params["Speed"] = (uint)value; }
        }
        public byte Turn
        {
            get { return (byte)this.Params["Turn"]; }
            set { this.Params["Turn"] = (uint)value; }
        }

        internal override void DecodeData()
        {
            this.Params.Clear();
            this.Params.Add("Party", (long)this.Data[1]);
            this.Params.Add("Speed", (long)this.Data[2]);
            this.Params.Add("Turn", (long)this.Data[3]);
        }
        internal override void EncodeData()
        {
            this.Data = new byte[this.Size];

            this.Data[0] = (byte)(int)this.OpCode;
            // Each entry is cast to a byte, so only its low eight bits are written; a stored 300
            // becomes 44.
            this.Data[1] = (byte)this.Params["Party"];
            this.Data[2] = (byte)this.Params["Speed"];
            this.Data[3] = (byte)this.Params["Turn"];
        }
    }
}
