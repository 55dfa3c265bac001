/*
 * Converts the item-check command between raw bytes and two bank/address pairs: a word-sized
 * operand naming the item, and a byte-sized operand for the variable that receives the quantity.
 * DecodeData fills Params, the two properties read and write those entries, and EncodeData
 * rebuilds Data from the properties. Decoding, or setting both properties, must come first.
 */
using System.Collections.Generic;

namespace soldier.Events
{
    /// <summary>
    /// Model: 38
    /// Description: TEM Possession Check QTYreference [dish v'} Item / IOY{ CKL ... + 2) / for[ASNnull
    /// </summary>
    public class EVT_CKITM : FF7EventObject
    {
        public EVT_CKITM()
            : base(eventOpCodes.EVT_CKITM)
        { }

        // properties
        /// <summary>
        /// Variable containing Id Item
        /// </summary>
        public StrVariables ItemType
        {
            get { return new StrVariables((eventBanks)this.Params["BankT"], this.Params["ValueT"], eValueType.Item); }
            set
            {
                this.Params["BankT"] = (long)value.Bank;
                this.Params["ValueT"] = value.Address;
            }
        }
        /// <summary>
        /// Variable to retain the Item quantity
        /// </summary>
        public StrVariables Destination
        {
            get { return new StrVariables((eventBanks)this.Params["BankA"], this.Params["ValueA"]); }
            set
            {
                this.Params["BankA"] = (long)value.Bank;
                this.Params["ValueA"] = value.Address;
            }
        }

        internal override void DecodeData()
        {
            this.Params.Clear();
            // Byte 1 holds the item bank in its high nibble and the destination bank in its low
            // nibble. The item operand then takes bytes 2 and 3, so the destination starts at byte
            // 4.
            this.Params.Add("BankT", (long)(this.Data[1] >> 4));
            this.Params.Add("BankA", (long)(this.Data[1] & 0x0f));
            this.Params.Add("ValueT", this.DecodeOper(this.Data, 2, zlen.Z_WORD));
            this.Params.Add("ValueA", this.DecodeOper(this.Data, 4, zlen.Z_BYTE));
        }
        internal override void EncodeData()
        {
            this.Data = new byte[this.Size];

            List<byte> d = new List<byte>();
            d.Add((byte)this.OpCode);
            // Banks are summed into one byte, so each must be below 16 to keep the two nibbles
            // apart.
            d.Add((byte)(((byte)this.ItemType.Bank << 4) + (int)this.Destination.Bank));
            d.AddRange(this.EncodeOper(this.ItemType.Address, zlen.Z_WORD));
            d.AddRange(this.EncodeOper(this.Destination.Address, zlen.Z_BYTE));

            this.Data = d.ToArray();
        }
    }
}
