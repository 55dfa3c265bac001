/*
 * Maps a money increase command whose amount is either a four-byte constant or a one-byte variable
 * address. The bank sits in the high nibble of byte 1 and decides the width of the field from byte
 * 2. Encoding always produces six bytes.
 */
using System.Collections.Generic;
using System.Linq;

namespace soldier.Events
{
    /// <summary>
    /// 0xF9
    /// </summary>
    public class EVT_GOLDu : FF7EventObject
    {
        public EVT_GOLDu() : base(eventOpCodes.EVT_GOLDu) { }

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
        
        internal override void DecodeData()
        {
            this.Params.Clear();
            this.Params.Add("Bank", (this.Data[1] >> 4));//swaped over

            // Any nonzero byte 1 means a variable. For example, 0x20 gives bank 2 and a one-byte
            // address at byte 2, while 0x00 gives bank 0 and a four-byte value.
            if (this.Data[1] == 0)
            {
                this.Params.Add("Value", DecodeOper(this.Data, 2, zlen.Z_DWRD));
            }
            else
            {
                this.Params.Add("Value", DecodeOper(this.Data, 2, zlen.Z_BYTE));
            }
        }

        internal override void EncodeData()
        {
            this.Data = new byte[this.Size];
            List<byte> data = new List<byte>();

            data.Add((byte)this.OpCode);
            data.Add((byte)((byte)this.Amount.Bank << 4)); //swaped over
            //Add byte or dword
            if (this.Amount.Bank == 0) 
            {
                long value = this.Amount.Address;
                data.AddRange(EncodeOper(value, zlen.Z_DWRD));
            }
            else
            {
                data.AddRange(EncodeOper(this.Amount.Address, zlen.Z_BYTE));
                // Three zero bytes pad the one-byte address to the four-byte width.
                data.Add(0x00);
                data.Add(0x00);
                data.Add(0x00);
            }
            this.Data = data.ToArray();
        }
    }
}
