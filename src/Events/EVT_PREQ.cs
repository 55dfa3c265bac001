/*
 * Models a call-style instruction that targets a party member's script. Both constructors mark it
 * as GOSUB flow, and the protected one lets subclasses reuse the layout under another opcode.
 * Data[1] is the party member, and Data[2] packs the script id and its priority.
 */
namespace soldier.Events
{
    public class EVT_PREQ : FF7EventObject
    {
        public EVT_PREQ() : base(eventOpCodes.EVT_PREQ) { EventType = eventFlowTypes.GOSUB; }
        protected EVT_PREQ(eventOpCodes pOpCode) : base(pOpCode) { EventType = eventFlowTypes.GOSUB; }

        public PartyMember PartyMember
        {
            get { return (PartyMember)Params["PartyMember"]; }
            set { Params["PartyMember"] = (long)value; }
        }

        public byte ScriptId
        {
            get { return (byte)Params["Script"]; }
            set { Params["Script"] = (long)value; }
        }
        
        public byte Priority
        {
            get { return (byte)Params["Priority"]; }
            set { Params["Priority"] = (long)value; }
        }

        // Méthodes internes
        internal override void DecodeData()
        {
            Params.Clear();

            Params.Add("PartyMember", (long)Data[1]);
            // The low five bits give the script and the top three give the priority; for example
            // 0x65 gives script 5 and priority 3.
            Params.Add("Script", (long)(Data[2] & 0x1F));
            Params.Add("Priority", (long)(Data[2] >> 5));
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];
            Data[0] = (byte)OpCode;

            Data[1] = (byte)PartyMember;
            // Rebuilds 5 + (3 << 5) = 0x65, so ScriptId must stay below 32 and Priority below 8,
            // or the fields overlap.
            Data[2] = (byte)(ScriptId + (Priority << 5));
        }
    }
}
