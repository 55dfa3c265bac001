/*
 * Converts the four-byte background-clear command between its raw bytes and two bank/address
 * pairs, one for the background area and one for the layer. DecodeData fills Params from Data, the
 * properties read and write those Params entries, and EncodeData rebuilds Data from the
 * properties. Params must therefore hold all four keys before EncodeData or either getter runs.
 */
using System.Collections.Generic;

namespace soldier.Events
{
    /// <summary>
    /// Model: 65 (A)
    /// Description: BG Clear ope '23 = A' BG LAYER
    /// Original name: Background Clear (or Disable)
    /// </summary>
    public class EVT_BGOFF : FF7EventObject
    {
        public EVT_BGOFF()
            : base(eventOpCodes.EVT_BGOFF)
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
        /// <summary>
        /// Layer
        /// </summary>
        public StrVariables Layer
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
            // Byte 1 packs both banks: the high nibble is the area bank and the low nibble the
            // layer bank, so 0x12 gives BankX 1 and BankY 2.
            this.Params.Add("BankX", (long)(this.Data[1] >> 4));
            this.Params.Add("BankY", (long)(this.Data[1] & 0x0f));
            this.Params.Add("ValueX", this.DecodeOper(this.Data, 2, zlen.Z_BYTE));
            this.Params.Add("ValueY", this.DecodeOper(this.Data, 3, zlen.Z_BYTE));
        }
        internal override void EncodeData()
        {
            this.Data = new byte[this.Size];

            List<byte> d = new List<byte>();
            d.Add((byte)this.OpCode);
            // The two banks are added, not masked, so each must fit in four bits; a layer bank of
            // 16 or more would carry into the area nibble.
            d.Add((byte)(((byte)this.BackgroundArea.Bank << 4) + (int)this.Layer.Bank));
            d.AddRange(this.EncodeOper(this.BackgroundArea.Address, zlen.Z_BYTE));
            d.AddRange(this.EncodeOper(this.Layer.Address, zlen.Z_BYTE));

            this.Data = d.ToArray();
        }
    }
}
