/*
 * Converts a command with a window id, a variable id and one word-sized bank/address operand. Byte
 * 1 is the whole bank, bytes 2 and 3 are the window and variable ids, and the operand fills bytes
 * 4 and 5. DecodeData fills Params from those offsets, and EncodeData appends the values back in
 * byte order.
 */
using System.Collections.Generic;

namespace soldier.Events
{
    /// <summary>
    /// Model: 115
    /// Description: HP endurance value inputting id = ~si111 multiplied kind = wi195 input W_ADR by message 
    /// </summary>
    public class EVT_MPRA2 : FF7EventObject
    {
        public EVT_MPRA2()
            : base(eventOpCodes.EVT_MPRA2)
        { }

        // properties
        public byte IdWindow
        {
            get { return (byte)this.Params["IdWindow"]; }
            set { this.Params["IdWindow"] = value; }
        }
        public StrVariables Value
        {
            get { return new StrVariables((eventBanks)this.Params["Bank"], this.Params["Value"]); }
            set
            {
                this.Params["Bank"] = (long)value.Bank;
                this.Params["Value"] = value.Address;
            }
        }
        public byte IdVariable
        {
            get { return (byte)this.Params["IdVariable"]; }
            set { this.Params["IdVariable"] = value; }
        }

        internal override void DecodeData()
        {
            this.Params.Clear();
            // Key order in Params does not matter here because each value comes from a fixed
            // offset. In EncodeData, by contrast, the append order sets the layout.
            this.Params.Add("Bank", (long)this.Data[1]);
            this.Params.Add("Value", this.DecodeOper(this.Data, 4, zlen.Z_WORD));
            this.Params.Add("IdWindow", (long)this.Data[2]);
            this.Params.Add("IdVariable", (long)this.Data[3]);
        }
        internal override void EncodeData()
        {
            this.Data = new byte[this.Size];

            List<byte> d = new List<byte>();
            d.Add((byte)this.OpCode);
            d.Add((byte)this.Value.Bank);
            d.Add(this.IdWindow);
            d.Add(this.IdVariable);
            d.AddRange(this.EncodeOper(this.Value.Address, zlen.Z_WORD));
            this.Data = d.ToArray();
        }
    }
}
