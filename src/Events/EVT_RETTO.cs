/*
 * Marks its event as a GOSUB flow type and packs a script ID and a priority into one operand byte.
 */
namespace soldier.Events {
    public class EVT_RETTO : FF7EventObject {
        public EVT_RETTO() : base(eventOpCodes.EVT_RETTO) {
            this.EventType = eventFlowTypes.GOSUB;
        }
        public byte ScriptId {
            get { return (byte)Params["Script"]; }
            set { Params["Script"] = value; }
		}
		public byte Priority {
			get { return (byte)Params["Priority"]; }
			set { Params["Priority"] = value; }
		}
        internal override void DecodeData() {
            Params.Clear();
            // The low five bits hold the script (0 to 31) and the high three hold the priority (0
            // to 7); for example, 0x45 gives priority 2 and script 5, and encoding rebuilds (2 <<
            // 5) + 5.
            Params.Add("Script", this.Data[1] & 0x1f);
            Params.Add("Priority", this.Data[1] >> 5);
        }
        internal override void EncodeData() {
            this.Data = new byte[this.Size];
            this.Data[0] = (byte)this.OpCode;
            this.Data[1] = (byte)((Priority << 5) + (ScriptId));
        }
    }
}
