/*
 * Reads and writes an event made of an entity byte and four one-byte operands, each operand paired
 * with a four-bit bank. DecodeData splits Data into Params entries, the properties read and write
 * those entries, and EncodeData rebuilds Data from the properties. The properties therefore depend
 * on DecodeData or their setters having filled Params first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace soldier.Events
{
    public class EVT_AXYZI : FF7EventObject
    {
        #region Attributes
        
        public StrVariables X
        {
            // Each get builds a new StrVariables from Params, so a change reaches the event only
            // through the setter.
            get { return new StrVariables((eventBanks)Params["BankX"], Params["ValueX"]); }
            set { Params["BankX"] = (int)value.Bank; Params["ValueX"] = value.Address; }
        }

        public StrVariables Y
        {
            get { return new StrVariables((eventBanks)Params["BankY"], Params["ValueY"]); }
            set { Params["BankY"] = (int)value.Bank; Params["ValueY"] = value.Address; }
        }

        public StrVariables Z
        {
            get { return new StrVariables((eventBanks)Params["BankZ"], Params["ValueZ"]); }
            set { Params["BankZ"] = (int)value.Bank; Params["ValueZ"] = value.Address; }
        }

        public StrVariables TriangleId
        {
            get { return new StrVariables((eventBanks)Params["BankI"], Params["ValueI"]); }
            set { Params["BankI"] = (int)value.Bank; Params["ValueI"] = value.Address; }
        }

        public byte EntityId
        {
            get { return (byte)Params["Entity"]; }
            set { Params["Entity"] = (int)value; }
        }

        #endregion

        #region Methods
        
        /// <summary>
        /// Object's constructor.
        /// </summary>
        public EVT_AXYZI()
            : base(eventOpCodes.EVT_AXYZI)
        {

        }

        internal override void DecodeData()
        {
            Params.Clear();
            // Byte 1 holds X's bank in its high nibble and Y's in its low nibble, so 0x31 gives
            // BankX 3 and BankY 1.
            Params.Add("BankX", (long)(Data[1] >> 4));
            Params.Add("BankY", Data[1] & 0x0f);

            Params.Add("BankZ", (long)(Data[2] >> 4));
            Params.Add("BankI", Data[2] & 0x0f);

            Params.Add("Entity", Data[3]);

            // The operand bytes follow the three header bytes in the order X, Y, Z, TriangleId.
            Params.Add("ValueX", DecodeOper(Data, 4, zlen.Z_BYTE, false));
            Params.Add("ValueY", DecodeOper(Data, 5, zlen.Z_BYTE, false));

            Params.Add("ValueZ", DecodeOper(Data, 6, zlen.Z_BYTE, false));
            Params.Add("ValueI", DecodeOper(Data, 7, zlen.Z_BYTE, false));
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];
            List<byte> lst = new List<byte>();
            lst.Add((byte)OpCode);
            // Packs two banks back into one byte: banks 3 and 1 give (3 << 4) + 1 = 0x31. Each
            // bank must fit in four bits, because a low bank above 15 would carry into the high
            // nibble.
            lst.Add((byte)(((byte)X.Bank << 4) + (int)Y.Bank));
            lst.Add((byte)(((byte)Z.Bank << 4) + (int)TriangleId.Bank));
            lst.Add((byte)EntityId);
            lst.AddRange(EncodeOper(X.Address, zlen.Z_BYTE, false));
            lst.AddRange(EncodeOper(Y.Address, zlen.Z_BYTE, false));

            lst.AddRange(EncodeOper(Z.Address, zlen.Z_BYTE, false));
            lst.AddRange(EncodeOper(TriangleId.Address, zlen.Z_BYTE, false));

            // The final length of Data comes from the list built here, not from Size.
            Data = lst.ToArray();
        }

        #endregion
    }
}
