using System.Collections.Generic;

namespace soldier.Events
{
    /// <summary>
    /// Model: 87
    /// Description: Guest relocation to other entities
    /// Comment: Normal control destination of partner is the location of the player.
    /// </summary>
    public class EVT_MOVE : FF7EventObject
    {
        public EVT_MOVE()
            : base(eventOpCodes.EVT_MOVE)
        { }

        // properties
        /// <summary>
        /// X location of the party character
        /// </summary>
        public StrVariables X
        {
            get { return new StrVariables((eventBanks)this.Params["BankX"], this.Params["ValueX"]); }
            set
            {
                this.Params["BankX"] = (long)value.Bank;
                this.Params["ValueX"] = value.Address;
            }
        }
        /// <summary>
        /// Y location of the party character
        /// </summary>
        public StrVariables Y
        {
            get { return new StrVariables((eventBanks)this.Params["BankY"], this.Params["ValueY"]); }
            set
            {
                this.Params["BankY"] = (long)value.Bank;
                this.Params["ValueY"] = value.Address;
            }
        }

        internal override void DecodeData()
        {
            this.Params.Clear();
            this.Params.Add("BankX", (long)(this.Data[1] >> 4));
            this.Params.Add("BankY", (long)(this.Data[1] & 0x0f));
            this.Params.Add("ValueX", this.DecodeOper(this.Data, 2, zlen.Z_WORD, true));
            this.Params.Add("ValueY", this.DecodeOper(this.Data, 4, zlen.Z_WORD, true));
        }
        internal override void EncodeData()
        {
            this.Data = new byte[this.Size];

            List<byte> d = new List<byte>();
            d.Add((byte)this.OpCode);
            d.Add((byte)(((byte)this.X.Bank << 4) + (int)this.Y.Bank));
            d.AddRange(this.EncodeOper(this.X.Address, zlen.Z_WORD, true));
            d.AddRange(this.EncodeOper(this.Y.Address, zlen.Z_WORD, true));

            this.Data = d.ToArray();
        }
    }
}
