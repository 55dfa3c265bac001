using System.Collections.Generic;

namespace soldier.Events
{
    /// <summary>
    /// Model: 70 (F)
    /// Description: AlN[hZbg BG LAYER $FF XX YY 00 $FFFF XXXXXXXX $FFFF YYYYYYYY $0000
    ///              Make a field-beginning set of background 'mirror inverse' $FF 00 YY ZZ 00 $FFFF XXXXXXXX $FFFF YYYYYYYY $0000
    ///              Group of two fields set the backgrounds of the respective 'mirror inverse' $FF 01 YY ZZ 00 $0001 XXXXXXXX $FFFF YYYYYYYY $0000
    /// </summary>
    public class EVT_BGROL : FF7EventObject
    {
        public EVT_BGROL()
            : base(eventOpCodes.EVT_BGROL)
        { }

        // properties
        /// <summary>
        /// Background Area
        /// </summary>
        public StrVariables BackgroundArea
        {
            get { return new StrVariables((eventBanks)this.Params["BankX"], this.Params["ValueX"]); }
            set
            {
                this.Params["BankX"] = (long)value.Bank;
                this.Params["ValueX"] = value.Address;
            }
        }

        internal override void DecodeData()
        {
            this.Params.Clear();
            this.Params.Add("BankX", (long)this.Data[1]);
            this.Params.Add("ValueX", this.DecodeOper(this.Data, 2, zlen.Z_BYTE));
        }
        internal override void EncodeData()
        {
            this.Data = new byte[this.Size];

            List<byte> d = new List<byte>();
            d.Add((byte)this.OpCode);
            d.Add((byte)this.BackgroundArea.Bank);
            d.AddRange(this.EncodeOper(this.BackgroundArea.Address, zlen.Z_BYTE));

            this.Data = d.ToArray();
        }
    }
}
