using System.Collections.Generic;

namespace soldier.Events
{
    /// <summary>
    /// Model: 0-b (eventOpCodes.EVT_EQUAW, EVT_EQUALW, EVT_DIVW, EVT_MODW, EVT_MULW, EVT_PLUSW, EVT_MINUSW, EVT_INCW, EVT_DECW)
    /// Description: eventOpCodes.EVT_EQUAW  -  = — Word
    ///              eventOpCodes.EVT_EQUALW -  == — Word
    ///              eventOpCodes.EVT_DIVW   -  / — Word
    ///              eventOpCodes.EVT_MODW   -  MOD — Word
    ///              eventOpCodes.EVT_MULW   -  * — Word
    ///              eventOpCodes.EVT_PLUSW  -  + — Word
    ///              eventOpCodes.EVT_MINUSW -  - — Word
    ///              eventOpCodes.EVT_INCW   -  ++ — Word
    ///              eventOpCodes.EVT_DECW   -  — — Word
    /// </summary>
    public class EVT_OPE2W : FF7EventObject
    {
        public EVT_OPE2W(eventOpCodes pOpCode)
            : base(pOpCode)
        { }

        // properties
        /// <summary>
        /// (Write) destination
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
            this.Params.Add("DstBank", (long)(this.Data[1] & 0x0f));
            this.Params.Add("DstValue", this.DecodeOper(this.Data, 2, zlen.Z_WORD, true));
        }
        internal override void EncodeData()
        {
            this.Data = new byte[this.Size];

            List<byte> d = new List<byte>();
            d.Add((byte)this.OpCode);
            d.Add((byte)this.Destination.Bank);
            d.AddRange(this.EncodeOper(this.Destination.Address, zlen.Z_WORD, true));

            this.Data = d.ToArray();
        }
    }
}
