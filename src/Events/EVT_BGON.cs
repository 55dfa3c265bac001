/*
 * Event opcode with two variable operands, a background area and a layer, each stored as a bank
 * plus a one-byte value. DecodeData splits byte 1 into two 4-bit banks and reads bytes 2 and 3 as
 * the values, and EncodeData rebuilds the same layout from the properties. The two methods
 * exchange everything through the Params entries.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace soldier.Events
{
    public class EVT_BGON
        : FF7EventObject
    {
        public EVT_BGON()
            : base(eventOpCodes.EVT_BGON)
        {
        }

        /// <summary>
        /// Index of the area on the Background to paste.
        /// </summary>
        public StrVariables BackgroundArea
        {
            get
            {
                return new StrVariables(
                        (eventBanks)Params["BankX"],
                        Params["ValueX"]);
            }
            set
            {
                Params["BankX"] = (long)value.Bank;
                Params["ValueX"] = value.Address;
            }
        }
        /// <summary>
        /// The layer used for the background.
        /// </summary>
        public StrVariables Layer
        {
            get
            {
                return new StrVariables(
                        (eventBanks)Params["BankY"],
                        Params["ValueY"]);
            }
            set
            {
                Params["BankY"] = (long)value.Bank;
                Params["ValueY"] = value.Address;
            }
        }

        internal override void DecodeData()
        {
            Params.Clear();
            // High nibble is the area's bank and low nibble the layer's: byte 0x31 gives BankX 3
            // and BankY 1.
            Params.Add("BankX", (Data[1] & (byte)0xF0) >> 4);
            Params.Add("BankY", (Data[1] & (byte)0xF));
            Params.Add("ValueX", DecodeOper(Data, 2, zlen.Z_BYTE, false));
            Params.Add("ValueY", DecodeOper(Data, 3, zlen.Z_BYTE, false));
        }

        internal override void EncodeData()
        {
            // Data ends up as the list built below, not as this Size-byte array.
            Data = new byte[Size];

            // Build content.
            List<byte> l_lstData = new List<byte>();
            l_lstData.Add((byte)OpCode);
            // Packs the two banks back into one byte; a layer bank above 15 would spill into the
            // high nibble.
            l_lstData.Add((byte)(((byte)BackgroundArea.Bank << 4)
                + (byte)Layer.Bank));
            l_lstData.AddRange(EncodeOper((long)BackgroundArea.Address, zlen.Z_BYTE, false));
            l_lstData.AddRange(EncodeOper((long)Layer.Address, zlen.Z_BYTE, false));
            Data = l_lstData.ToArray();
        }
    }
}
