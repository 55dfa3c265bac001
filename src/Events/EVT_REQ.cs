/*
 * Request event with the GOSUB flow type; byte 1 holds the target entity, and byte 2 packs a
 * script number in its low five bits and a priority in its top three.
 */
namespace soldier.Events
{
    public class EVT_REQ : FF7EventObject
    {
        public EVT_REQ()
            : base(eventOpCodes.EVT_REQ)
        {
            this.EventType = eventFlowTypes.GOSUB;
        }

        /// <summary>
        /// Lets derived events with their own opcodes keep the GOSUB flow type.
        /// </summary>
        protected EVT_REQ(eventOpCodes pOpCode)
            : base(pOpCode)
        {
            this.EventType = eventFlowTypes.GOSUB;
        }

        public byte EntityId
        {
            get { return (byte)this.Params["Entity"]; }
            set { this.Params["Entity"] = value; }
        }

        public byte ScriptId
        {
            get { return (byte)this.Params["Script"]; }
            set { this.Params["Script"] = value; }
        }

        public byte Priority
        {
            get { return (byte)this.Params["Priority"]; }
            set { this.Params["Priority"] = value; }
        }

        internal override void DecodeData()
        {
            Params.Clear();

            Params.Add("Entity", Data[1]);
            // Example: a byte of 0x47 gives script 0x47 & 0x1F = 7 and priority 0x47 >> 5 = 2.
            Params.Add("Script", (uint)(Data[2] & 0x1F));
            Params.Add("Priority", (uint)(Data[2] >> 5));
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];

            Data[0] = (byte)OpCode;
            Data[1] = EntityId;
            // Packing adds the shifted priority to the script number: 7 + (2 << 5) = 71 = 0x47.
            Data[2] = (byte)(ScriptId + (Priority << 5));
        }
    }
}
