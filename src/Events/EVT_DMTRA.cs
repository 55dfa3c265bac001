/*
 * Reads and writes a materia-type operand, three AP operands and a literal Amount byte. The four
 * banks are packed as nibbles into bytes 1 and 2. The four values take one byte each at offsets 3
 * to 6, and Amount sits raw at offset 7. EncodeData emits the fields in the same order that
 * DecodeData reads them, so the two methods must change together.
 */
using System.Collections.Generic;
using System.Linq;
namespace soldier.Events {
    public class EVT_DMTRA : FF7EventObject {
        public EVT_DMTRA() : base(eventOpCodes.EVT_DMTRA) { }
        public StrVariables MateriaType {
            get {
                // Unlike the AP operands, this one is built with eValueType.Materia, and each get
                // returns a fresh StrVariables, so changes must go through the setter.
                return new StrVariables((eventBanks)Params["BankT"],Params["ValueT"],eValueType.Materia);
            }
            set {
                Params["BankT"] = (long)value.Bank;
                Params["ValueT"] = value.Address;
            }
        }

        public StrVariables AP1 {
            get { return new StrVariables((eventBanks)Params["BankA1"], Params["ValueA1"]); }
            set {
                Params["BankA1"] = (long)value.Bank;
                Params["ValueA1"] = value.Address;
            }
        }

        public StrVariables AP2 {
            get { return new StrVariables((eventBanks)Params["BankA2"], Params["ValueA2"]); }
            set {
                Params["BankA2"] = (long)value.Bank;
                Params["ValueA2"] = value.Address;
            }
        }

        public StrVariables AP3 {
            get { return new StrVariables((eventBanks)Params["BankA3"], Params["ValueA3"]); }
            set {
                Params["BankA3"] = (long)value.Bank;
                Params["ValueA3"] = value.Address;
            }
        }

        public byte Amount { get { return (byte)Params["Amount"]; } set { Params["Amount"] = (long)value; } }

        internal override void DecodeData() {
            Params.Clear();
            // Byte 1 holds the type bank high and the first AP bank low, and byte 2 holds the
            // second and third AP banks; for example, 0x34 gives BankA2 3 and BankA3 4.
            Params.Add("BankT", this.Data[1] >> 4);
            Params.Add("BankA1", this.Data[1] & 0xf);
            Params.Add("BankA2", this.Data[2] >> 4);
            Params.Add("BankA3", this.Data[2] & 0xf);
            Params.Add("ValueT", DecodeOper(this.Data, 3, zlen.Z_BYTE, false));
            Params.Add("ValueA1", DecodeOper(this.Data, 4, zlen.Z_BYTE, false));
            Params.Add("ValueA2", DecodeOper(this.Data, 5, zlen.Z_BYTE, false));
            Params.Add("ValueA3", DecodeOper(this.Data, 6, zlen.Z_BYTE, false));
            // Amount is taken as a plain byte, not looked up through a bank.
            Params.Add("Amount", this.Data[7]);
        }
        internal override void EncodeData() {
            this.Data = new byte[this.Size];
            var oData = new List<byte>();
            oData.Add((byte)this.OpCode);
            // Each bank must be 0 to 15, since a larger low bank would spill into the high nibble
            // when added.
            oData.Add((byte)(((byte)MateriaType.Bank << 4) + (byte)AP1.Bank));
            oData.Add((byte)(((byte)AP2.Bank << 4) + (byte)AP3.Bank));
            oData.AddRange(EncodeOper(MateriaType.Address, zlen.Z_BYTE,false));
            oData.AddRange(EncodeOper(AP1.Address, zlen.Z_BYTE,false));
            oData.AddRange(EncodeOper(AP2.Address, zlen.Z_BYTE,false));
            oData.AddRange(EncodeOper(AP3.Address, zlen.Z_BYTE,false));
            oData.Add(Amount);
            this.Data = oData.ToArray();
        }
    }
}
