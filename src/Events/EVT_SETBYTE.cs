using System;
using System.Collections.Generic;

namespace soldier.Events
{
    /// <summary>
    /// Model: c
    /// Description: v'[NULLf [ ] -- 1 Byte < a Bank(Dbc){^piOeB} — >< Dst value{ONAhX} >
    /// Comment: SRC value copied into DST (1 bytes: P Bank(DbL){l} 0 Bank(EQU 1 Bank(LkU 2 Bank(JE}, 3 Bank(J ME},(u_}04aZfY)( c )
    /// Original name: DST = value of SRC
    /// </summary>
    public class EVT_SETBYTE : FF7EventObject
    {
        public EVT_SETBYTE()
            : base(eventOpCodes.EVT_SETBYTE)
        { }

        // properties
        /// <summary>
        /// Variable Source
        /// </summary>
        public StrVariables Source
        {
            get { return new StrVariables((eventBanks)this.Params["SrcBank"], this.Params["SrcValue"]); }
            set
            {
                this.Params["SrcBank"] = (long)value.Bank;
                this.Params["SrcValue"] = value.Address;
            }
        }
        /// <summary>
        /// Variable Destination
        /// </summary>
        public StrVariables Destination
        {
            get { return new StrVariables((eventBanks)this.Params["DstBank"], this.Params["DstValue"]); }
            set
            {
                this.Params["DstBank"] = (long)value.Bank;
                this.Params["DstValue"] = value.Address;
            }
        }

        internal override void DecodeData()
        {
            this.Params.Clear();
            this.Params.Add("SrcBank", (long)(this.Data[1] & 0x0f));
            this.Params.Add("DstBank", (long)(this.Data[1] >> 4));
            this.Params.Add("SrcValue", this.DecodeOper(this.Data, 3, zlen.Z_BYTE));
            this.Params.Add("DstValue", this.DecodeOper(this.Data, 2, zlen.Z_BYTE));
        }
        internal override void EncodeData()
        {
            List<byte> d = new List<byte>();
            d.Add((byte)this.OpCode);
            d.Add((byte)((byte)this.Destination.Bank << 4));
            d.AddRange(this.EncodeOper(this.Destination.Address, zlen.Z_BYTE));
            d[1] += (byte)this.Source.Bank;
            d.AddRange(this.EncodeOper(this.Source.Address, zlen.Z_BYTE));

            this.Data = d.ToArray();
        }
    }
}
