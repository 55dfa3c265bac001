/*
 * Translates an event holding two positions, each an X, Y and direction variable, plus a speed
 * byte. Six bank nibbles fill bytes 1 to 3 in the order XA, YA, DA, XB, YB, DB, high nibble first.
 * X and Y values are two-byte words and directions single bytes. The layout runs XA 4–5, YA 6–7,
 * DA 8, XB 9–10, YB 11–12, DB 13 and speed 14, for 15 bytes in all.
 */
using System.Collections.Generic;

namespace soldier.Events
{
    /// <summary>
    /// Event EVT_SPLIT
    /// </summary>
    public class EVT_SPLIT : FF7EventObject
    {
        public EVT_SPLIT()
            : base(eventOpCodes.EVT_SPLIT)
        { }

        public StrVariables FirstX
        {
            get { return new StrVariables((eventBanks)Params["BankXA"], Params["ValueXA"]); }
            // The address is cast to short before storing, so it keeps only 16 bits as a signed
            // value: an address of 40000 is stored as -25536. The same cast applies to the other X
            // and Y setters.
            set { Params["BankXA"] = (int)value.Bank; Params["ValueXA"] = (short)value.Address; }
        }

        public StrVariables FirstY
        {
            get { return new StrVariables((eventBanks)Params["BankYA"], Params["ValueYA"]); }
            set { Params["BankYA"] = (int)value.Bank; Params["ValueYA"] = (short)value.Address; }
        }

        public StrVariables FirstDir
        {
            get { return new StrVariables((eventBanks)Params["BankDA"], Params["ValueDA"]); }
            // Direction setters store the address without the short cast, unlike the X and Y
            // setters.
            set { Params["BankDA"] = (int)value.Bank; Params["ValueDA"] = value.Address; }
        }

        public StrVariables SecondX
        {
            get { return new StrVariables((eventBanks)Params["BankXB"], Params["ValueXB"]); }
            set { Params["BankXB"] = (int)value.Bank; Params["ValueXB"] = (short)value.Address; }
        }

        public StrVariables SecondY
        {
            get { return new StrVariables((eventBanks)Params["BankYB"], Params["ValueYB"]); }
            set { Params["BankYB"] = (int)value.Bank; Params["ValueYB"] = (short)value.Address; }
        }

        public StrVariables SecondDir
        {
            get { return new StrVariables((eventBanks)Params["BankDB"], Params["ValueDB"]); }
            set { Params["BankDB"] = (int)value.Bank; Params["ValueDB"] = value.Address; }
        }

        public byte Speed
        {
            get { return (byte)Params["Speed"]; }
            set { Params["Speed"] = value; }
        }

        internal override void DecodeData()
        {
            Params.Clear();
            Params.Add("BankXA", (long)(Data[1] >> 4));
            Params.Add("BankYA", (long)(Data[1] & 15));
            Params.Add("BankDA", (long)(Data[2] >> 4));
            Params.Add("BankXB", (long)(Data[2] & 15));
            Params.Add("BankYB", (long)(Data[3] >> 4));
            Params.Add("BankDB", (long)(Data[3] & 15));
            // These offsets must match the order of the EncodeOper calls in EncodeData, because
            // both walk the same layout: each word advances the offset by two and each byte by
            // one.
            Params.Add("ValueXA", DecodeOper(Data, 4, zlen.Z_WORD, true));
            Params.Add("ValueYA", DecodeOper(Data, 6, zlen.Z_WORD, true));
            Params.Add("ValueDA", DecodeOper(Data, 8, zlen.Z_BYTE, false));
            Params.Add("ValueXB", DecodeOper(Data, 9, zlen.Z_WORD, true));
            Params.Add("ValueYB", DecodeOper(Data, 11, zlen.Z_WORD, true));
            Params.Add("ValueDB", DecodeOper(Data, 13, zlen.Z_BYTE, false));
            // Speed is a raw byte, not a bank-and-value pair.
            Params.Add("Speed", (long)Data[14]);
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];
            List<byte> data = new List<byte>();
            data.Add((byte)OpCode);
            // Example: FirstX bank 1 and FirstY bank 3 give byte 0x13.
            data.Add((byte)(((byte)FirstX.Bank << 4) + (byte)FirstY.Bank));
            data.Add((byte)(((byte)FirstDir.Bank << 4) + (byte)SecondX.Bank));
            data.Add((byte)(((byte)SecondY.Bank << 4) + (byte)SecondDir.Bank));
            data.AddRange(EncodeOper(FirstX.Address, zlen.Z_WORD, true));
            data.AddRange(EncodeOper(FirstY.Address, zlen.Z_WORD, true));
            data.AddRange(EncodeOper(FirstDir.Address, zlen.Z_BYTE, false));
            data.AddRange(EncodeOper(SecondX.Address, zlen.Z_WORD, true));
            data.AddRange(EncodeOper(SecondY.Address, zlen.Z_WORD, true));
            data.AddRange(EncodeOper(SecondDir.Address, zlen.Z_BYTE, false));
            data.Add(Speed);
            Data = data.ToArray();
        }
    }
}
