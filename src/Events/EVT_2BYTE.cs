/*
 * Maps a three-variable command between its raw bytes and named Params: a low source, a high
 * source and a destination, each a bank plus a one-byte address. DecodeData fills Params from
 * Data, the three properties wrap or overwrite those entries, and EncodeData reads the properties
 * back into a new byte array. Params must therefore be filled, by decoding or by all three
 * setters, before encoding.
 */
using System.Collections.Generic;
using System.Linq;

namespace soldier.Events
{
    /// <summary>
    /// 0xB3
    /// </summary>
    public class EVT_2BYTE : FF7EventObject
    {
        public EVT_2BYTE() : base(eventOpCodes.EVT_2BYTE) { }

        public StrVariables SourceLow
        {
            get
            {
                return new StrVariables((eventBanks)this.Params["SrcLBank"], this.Params["SrcLValue"]);
            }
            set
            {
                this.Params["SrcLBank"] = (int)value.Bank;
                this.Params["SrcLValue"] = value.Address;
            }
        }

        public StrVariables SourceHigh
        {
            get
            {
                return new StrVariables((eventBanks)this.Params["SrcHBank"], this.Params["SrcHValue"]);
            }
            set
            {
                this.Params["SrcHBank"] = (int)value.Bank;
                this.Params["SrcHValue"] = value.Address;
            }
        }

        public StrVariables Destination
        {
            get
            {
                return new StrVariables((eventBanks)this.Params["DstBank"], this.Params["DstValue"]);
            }
            set
            {
                this.Params["DstBank"] = (int)value.Bank;
                this.Params["DstValue"] = value.Address;
            }
        }

        internal override void DecodeData()
        {
            //b3XXXXYY
            this.Params.Clear();

            // Byte 1 packs two banks. For 0x25 the destination bank is 2 (high nibble) and the low
            // source bank is 5 (low nibble).
            this.Params.Add("SrcLBank", this.Data[1] & 15);
            this.Params.Add("DstBank", this.Data[1] >> 4);
            this.Params.Add("SrcHBank", this.Data[2]);
            this.Params.Add("SrcLValue", DecodeOper(this.Data, 4, zlen.Z_BYTE));
            this.Params.Add("SrcHValue", DecodeOper(this.Data, 5, zlen.Z_BYTE));
            this.Params.Add("DstValue", DecodeOper(this.Data, 3, zlen.Z_BYTE));
        }

        internal override void EncodeData()
        {
            //b3XXXXYY
            this.Data = new byte[this.Size];
            List<byte> data = new List<byte>();
            data.Add((byte)this.OpCode);
            // Each bank must stay within 0 to 15 so the shared byte round-trips through
            // DecodeData.
            data.Add((byte)(((byte)this.Destination.Bank << 4)));
            data[1] += (byte)this.SourceLow.Bank;
            data.Add((byte)this.SourceHigh.Bank);
            // Addresses are written destination first, then the low and high sources, matching the
            // offsets 3, 4 and 5 that DecodeData reads.
            data.AddRange(EncodeOper(this.Destination.Address, zlen.Z_BYTE));
            data.AddRange(EncodeOper(this.SourceLow.Address, zlen.Z_BYTE));
            data.AddRange(EncodeOper(this.SourceHigh.Address, zlen.Z_BYTE));
            this.Data = data.ToArray();
        }
    }
}
