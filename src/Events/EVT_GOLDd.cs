/*
 * Maps a money decrease command laid out like the increase one. The bank is in the high nibble of
 * byte 1, followed by either a four-byte constant when the bank is 0 or a one-byte address padded
 * with three zeros.
 */
using System.Collections.Generic;
using System.Linq;

namespace soldier.Events
{
    /// <summary>
    /// 0xF9
    /// </summary>
    public class EVT_GOLDd : FF7EventObject
    {
        public EVT_GOLDd() : base(eventOpCodes.EVT_GOLDd) { }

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

            // EncodeData writes only the high nibble, so byte 1 is zero exactly when the bank is
            // 0, which picks the four-byte form. For example, a direct amount of 5000 is bank 0
            // and one four-byte value.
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
                // With bank 0 the field holds the amount itself, so values past 255 need the
                // four-byte form.
                data.AddRange(EncodeOper(this.Amount.Address, zlen.Z_DWRD));
            }
            else
            {
                data.AddRange(EncodeOper(this.Amount.Address, zlen.Z_BYTE));
                data.Add(0x00);
                data.Add(0x00);
                data.Add(0x00);
            }

            this.Data = data.ToArray();
        }
    }
}
