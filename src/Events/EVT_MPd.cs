/*
 * Maps a magic-point decrease command with the same layout as the increase command: bank at byte
 * 1, party member at byte 2, and a two-byte amount from byte 3. Amount and Member read and write
 * Params, which DecodeData fills and EncodeData turns back into bytes.
 */
using System.Collections.Generic;
using System.Linq;

namespace soldier.Events
{
    /// <summary>
    /// 0xF8
    /// </summary>
    public class EVT_MPd : FF7EventObject
    {
        public EVT_MPd() : base(eventOpCodes.EVT_MPd) { }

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
            //f8XXYYZZZZ
            this.Params.Clear();

            this.Params.Add("Bank", this.Data[1]);
            this.Params.Add("PartyMember", this.Data[2]);
            this.Params.Add("Value", DecodeOper(this.Data, 3, zlen.Z_WORD));
        }

        internal override void EncodeData()
        {
            //f8XXYYZZZZ
            this.Data = new byte[this.Size];
            List<byte> data = new List<byte>();

            data.Add((byte)this.OpCode);
            data.Add((byte)this.Amount.Bank);
            // Member is narrowed to one byte, so its value must fit within 0 to 255.
            data.Add((byte)Member);
            // Unlike the increase command, the amount is written as is, with no sign check or
            // opcode change.
            data.AddRange(EncodeOper(this.Amount.Address, zlen.Z_WORD));
            
            this.Data = data.ToArray();
        }
    }
}
