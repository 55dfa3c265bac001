/*
 * Handles the party-member conditional jump, where byte 1 is the character and byte 2 is a
 * one-byte jump distance. The constructor marks it as an IF flow event. DecodeData resolves the
 * target through SearchTargetEvent, and EncodeData asks CalculateJump for the distance to write
 * back.
 */
namespace soldier.Events
{
    /// <summary>
    /// Model: 36 (ò)
    /// Description: ope '23 = ò' charIfjp[hm[hrp?null]
    /// Original name: IF Member
    /// </summary>
    public class EVT_IFMEMBQ : FF7EventObjectFlow
    {
        public EVT_IFMEMBQ()
            : base(eventOpCodes.EVT_IFMEMBQ)
        {
            this.EventType = eventFlowTypes.IF;
        }

        /// <summary>
        /// Character check for
        /// </summary>
        public PartyCharacter CharacterID
        {
            get { return (PartyCharacter)this.Params["Character"]; }
            set { this.Params["Character"] = (uint)value; }
        }

        internal override void DecodeData()
        {
            this.Params.Clear();
            this.Params.Add("Character", (long)this.Data[1]);
            ushort jump = this.Data[2];
            // The stored byte is increased by 2 before the target search, so a stored 10 searches
            // with 12.
            jump += 2;
            this.SearchTargetEvent(jump, false);
        }
        internal override void EncodeData()
        {
            this.Data = new byte[this.Size];

            this.Data[0] = (byte)this.OpCode;
            this.Data[1] = (byte)this.CharacterID;
            ushort value = this.CalculateJump(false);
            // When CalculateJump returns 0, byte 2 stays 0 from the fresh array; otherwise only
            // the low eight bits are kept.
            if (value > 0)
            {
                this.Data[2] = (byte)(value & 0xff);
            }
        }
    }
}
