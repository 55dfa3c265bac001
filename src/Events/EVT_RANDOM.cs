/*
 * Converts the random-value command, which names one byte-sized bank/address destination.
 * DecodeData takes the bank from the low nibble of byte 1 and the address from byte 2, and
 * EncodeData writes the opcode, the bank and the address back.
 */
using System;
using System.Collections.Generic;

namespace soldier.Events
{
    /// <summary>
    /// Model: d
    /// Description: Loads a random value into RAN — Byte
    /// </summary>
    public class EVT_RANDOM : FF7EventObject
    {
        public EVT_RANDOM()
            : base(eventOpCodes.EVT_RANDOM)
        { }

        // properties
        /// <summary>
        /// Receives a random number between 0 and 255
        /// </summary>
        public StrVariables Random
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
            // Only the low nibble is kept here, while EncodeData writes the bank as a full byte,
            // so a bank must be below 16 to read back unchanged.
            this.Params.Add("DstBank", (long)(this.Data[1] & 0x0f));
            this.Params.Add("DstValue", this.DecodeOper(this.Data, 2, zlen.Z_BYTE));
        }
        internal override void EncodeData()
        {
            this.Data = new byte[this.Size];

            List<byte> d = new List<byte>();
            d.Add((byte)this.OpCode);
            d.Add((byte)this.Random.Bank);
            d.AddRange(this.EncodeOper(this.Random.Address, zlen.Z_BYTE));

            this.Data = d.ToArray();
        }
    }
}
