/*
 * Maps a materia-combining command that takes a materia type, three AP values and a destination as
 * variables. Bytes 1 to 3 hold five banks, packed two per byte in bytes 1 and 2, and one-byte
 * addresses follow from byte 4. Each property wraps one bank-and-address pair in Params.
 * DecodeData fills Params from Data, and EncodeData builds a new array from the properties.
 */
using System.Collections.Generic;
using System.Linq;

namespace soldier.Events
{
    /// <summary>
    /// 0xFF
    /// </summary>
    public class EVT_CMTRA : FF7EventObject
    {
        //Materia combine
        public EVT_CMTRA() : base(eventOpCodes.EVT_CMTRA) { }

        /// <summary>
        /// Tagged with the materia value type, unlike the AP and destination variables.
        /// </summary>
        public StrVariables MateriaType
        {
            get
            {
                return new StrVariables((eventBanks)this.Params["BankT"], this.Params["ValueT"], eValueType.Materia);
            }
            set
            {
                this.Params["BankT"] = (int)value.Bank;
                this.Params["ValueT"] = value.Address;
            }
        }

        /// <summary>
        /// First AP variable, whose bank is the low nibble of byte 1 and whose address is the byte
        /// at offset 4.
        /// </summary>
        public StrVariables AP1
        {
            get
            {
                return new StrVariables((eventBanks)this.Params["BankA1"], this.Params["ValueA1"]);
            }
            set
            {
                this.Params["BankA1"] = (int)value.Bank;
                this.Params["ValueA1"] = value.Address;
            }
        }

        public StrVariables AP2
        {
            get
            {
                return new StrVariables((eventBanks)this.Params["BankA2"], this.Params["ValueA2"]);
            }
            set
            {
                this.Params["BankA2"] = (int)value.Bank;
                this.Params["ValueA2"] = value.Address;
            }
        }

        public StrVariables AP3
        {
            get
            {
                return new StrVariables((eventBanks)this.Params["BankA3"], this.Params["ValueA3"]);
            }
            set
            {
                this.Params["BankA3"] = (int)value.Bank;
                this.Params["ValueA3"] = value.Address;
            }
        }

        public StrVariables Destination
        {
            get
            {
                return new StrVariables((eventBanks)this.Params["BankD"], this.Params["ValueD"]);
            }
            set
            {
                this.Params["BankD"] = (int)value.Bank;
                this.Params["ValueD"] = value.Address;
            }
        }

        internal override void DecodeData()
        {
            //ffXXYYZZAABBCCDD
            this.Params.Clear();

            // Byte 1 holds the type bank in its high nibble and AP1's bank in its low nibble, and
            // byte 2 does the same for AP2 and AP3. So 0x12 followed by 0x34 yields banks 1, 2, 3
            // and 4.
            this.Params.Add("BankT", this.Data[1] >> 4);
            this.Params.Add("BankA1", this.Data[1] & 15);
            this.Params.Add("BankA2", this.Data[2] >> 4);
            this.Params.Add("BankA3", this.Data[2] & 15);
            this.Params.Add("BankD", this.Data[3]);
            // The addresses are read one byte each from offsets 4 to 8.
            this.Params.Add("ValueT", DecodeOper(this.Data, 4, zlen.Z_BYTE));
            this.Params.Add("ValueA1", DecodeOper(this.Data, 5, zlen.Z_BYTE));
            this.Params.Add("ValueA2", DecodeOper(this.Data, 6, zlen.Z_BYTE));
            this.Params.Add("ValueA3", DecodeOper(this.Data, 7, zlen.Z_BYTE));
            this.Params.Add("ValueD", DecodeOper(this.Data, 8, zlen.Z_BYTE));
        }

        internal override void EncodeData()
        {
            //ffXXYYZZAABBCCDD
            this.Data = new byte[this.Size];
            List<byte> data = new List<byte>();

            data.Add((byte)this.OpCode);
            // The banks are packed back in the same nibble order, and each must stay within 0 to
            // 15.
            data.Add((byte)(((byte)this.MateriaType.Bank << 4) + (byte)this.AP1.Bank));
            data.Add((byte)(((byte)this.AP2.Bank << 4) + (byte)this.AP3.Bank));
            data.Add((byte)this.Destination.Bank);
            // Addresses follow type first, then AP1 to AP3 and the destination, at the offsets
            // DecodeData reads them from; the last byte is left at 0.
            data.AddRange(EncodeOper(this.MateriaType.Address, zlen.Z_BYTE));
            data.AddRange(EncodeOper(this.AP1.Address, zlen.Z_BYTE));
            data.AddRange(EncodeOper(this.AP2.Address, zlen.Z_BYTE));
            data.AddRange(EncodeOper(this.AP3.Address, zlen.Z_BYTE));
            data.AddRange(EncodeOper(this.Destination.Address, zlen.Z_BYTE));
            data.Add(0);
            this.Data = data.ToArray();
        }
    }
}
