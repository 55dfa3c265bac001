/*
 * Maps a command with two destination variables, low and high, each a bank plus a one-byte
 * address. DecodeData takes both banks from the nibbles of byte 1 and the addresses from bytes 2
 * and 3. EncodeData writes them back in that order from the properties.
 */
using System.Collections.Generic;
using System.Linq;

namespace soldier.Events
{
    /// <summary>
    /// 0x1CC
    /// </summary>
    public class EVT_CHGLD : FF7EventObject
    {
        public EVT_CHGLD() : base(eventOpCodes.EVT_CHGLD) { }

        public StrVariables DestinationLow
        {
            get
            {
                return new StrVariables((eventBanks)this.Params["BankL"], this.Params["ValueL"]);
            }
            set
            {
                this.Params["BankL"] = (int)value.Bank;
                this.Params["ValueL"] = value.Address;
            }
        }

        public StrVariables DestinationHigh
        {
            get
            {
                return new StrVariables((eventBanks)this.Params["BankH"], this.Params["ValueH"]);
            }
            set
            {
                this.Params["BankH"] = (int)value.Bank;
                this.Params["ValueH"] = value.Address;
            }
        }

        internal override void DecodeData()
        {
            //cc01XXYYZZ
            this.Params.Clear();

            // The low destination's bank is the high nibble. For example, 0x52 gives bank 5 for
            // the low destination and bank 2 for the high one.
            this.Params.Add("BankL", this.Data[1] >> 4);
            this.Params.Add("BankH", this.Data[1] & 15);
            this.Params.Add("ValueL", DecodeOper(this.Data, 2, zlen.Z_BYTE));
            this.Params.Add("ValueH", DecodeOper(this.Data, 3, zlen.Z_BYTE));
        }

        internal override void EncodeData()
        {
            //cc01XXYYZZ
            this.Data = new byte[this.Size];
            List<byte> data = new List<byte>();

            data.Add((byte)this.OpCode);
            // Both banks must stay within 0 to 15 to share the byte and round-trip.
            data.Add((byte)(((byte)this.DestinationLow.Bank << 4) + (byte)this.DestinationHigh.Bank));
            // The low address goes first, then the high, matching offsets 2 and 3.
            data.AddRange(EncodeOper(this.DestinationLow.Address, zlen.Z_BYTE));
            data.AddRange(EncodeOper(this.DestinationHigh.Address, zlen.Z_BYTE));
            this.Data = data.ToArray();
        }
    }
}
