/*
 * Reads and writes the single on/off byte of a battle lock command, whose opcode takes two bytes.
 */
namespace soldier.Events
{
    /// <summary>
    /// ffff0081
    /// </summary>
    public class EVT_SPECIAL_BTLCK : FF7EventObject
    {
        public EVT_SPECIAL_BTLCK() : base(eventOpCodes.EVT_SPECIAL_BTLCK) { }
        
        public bool BattleSwitch
        {
            get
            {
                // Only 1 reads as true, so a decoded 2 shows as off. EncodeData still writes the
                // stored 2 back until the setter replaces it with 1 or 0.
                return (this.Params["Switch"] == 1) ? true : false;
            }
            set
            {
                this.Params["Switch"] = value ? 1 : 0;
            }
        }

        internal override void DecodeData()
        {
            //ffff09XX
            this.Params.Clear();

            this.Params.Add("Switch", this.Data[2]);
        }

        internal override void EncodeData()
        {
            //ffff09XX
            this.Data = new byte[this.Size];

            this.Data[0] = (byte)((ushort)this.OpCode >> 8);
            this.Data[1] = (byte)((ushort)this.OpCode & 0xFF);

            this.Data[2] = (byte)this.Params["Switch"];
        }
    }
}
