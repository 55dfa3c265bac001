/*
 * Reads and writes the single on/off byte of a movie lock command, kept in Params under Switch
 * between DecodeData and EncodeData.
 */
namespace soldier.Events
{
    /// <summary>
    /// ffff0080
    /// </summary>
    public class EVT_SPECIAL_MVLCK : FF7EventObject
    {
        public EVT_SPECIAL_MVLCK() : base(eventOpCodes.EVT_SPECIAL_MVLCK) { }

        public bool MovieSwitch
        {
            get
            {
                return (this.Params["Switch"] == 1) ? true : false;
            }
            set
            {
                this.Params["Switch"] = value ? 1 : 0;
            }
        }

        internal override void DecodeData()
        {
            //ffff08XX
            this.Params.Clear();

            this.Params.Add("Switch", this.Data[2]);
        }

        internal override void EncodeData()
        {
            //ffff08XX
            this.Data = new byte[this.Size];

            // The opcode is written high byte first, then low, so the switch lands at byte 2,
            // where DecodeData reads it.
            this.Data[0] = (byte)((ushort)this.OpCode >> 8);
            this.Data[1] = (byte)((ushort)this.OpCode & 0xFF);

            this.Data[2] = (byte) this.Params["Switch"];
        }
    }
}
