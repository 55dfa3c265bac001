/*
 * Maps a magic-point increase command. Byte 1 is the amount's bank, byte 2 is the party member,
 * and a two-byte amount or address starts at byte 3. EncodeData rebuilds the same five-byte layout
 * from the Amount and Member properties.
 */
using System.Collections.Generic;
using System.Linq;

namespace soldier.Events
{
    /// <summary>
    /// 0xF7
    /// </summary>
    public class EVT_MPu : FF7EventObject
    {
        public EVT_MPu() : base(eventOpCodes.EVT_MPu) { }

        public StrVariables Amount
        {
            get
            {
                return new StrVariables((eventBanks)this.Params["Bank"], this.Params["Value"]);
            }
            set
            {
                this.Params["Bank"] = (int)value.Bank;
                this.Params["Value"] = value.Address;
            }
        }

        public PartyMember Member
        {
            get
            {
                return (PartyMember)this.Params["PartyMember"];
            }
            set
            {
                this.Params["PartyMember"] = (long)value;
            }
        }

        internal override void DecodeData()
        {
            //f7XXYYZZZZ
            this.Params.Clear();

            // Bank takes the whole byte here, not a nibble, so any value from 0 to 255 is kept.
            this.Params.Add("Bank", this.Data[1]);
            this.Params.Add("PartyMember", this.Data[2]);
            this.Params.Add("Value", DecodeOper(this.Data, 3, zlen.Z_WORD));
        }

        internal override void EncodeData()
        {
            //f7XXYYZZZZ
            this.Data = new byte[this.Size];
            List<byte> data = new List<byte>();

            data.Add((byte)this.OpCode);
            data.Add((byte)this.Amount.Bank);
            data.Add((byte)this.Member);
            
            long value = this.Amount.Address;
            // A negative amount is written as its magnitude, and the leading byte becomes 0x47
            // instead of the opcode. So -50 encodes as 0x47, bank, member, then 50.
            if (this.Amount.Address < 0)
            {
                data[0] = 0x47; //Change from 0xF7 to 0x47
                value = -value;
            }
            data.AddRange(EncodeOper(value, zlen.Z_WORD));
            
            this.Data = data.ToArray();
        }
    }
}
