/*
 * Models a layer scroll instruction whose two speeds each come as a bank plus a word value.
 * DecodeData splits Data into Params, the Layer, SpeedX and SpeedY properties read and write those
 * same keys, and EncodeData writes them back in the same byte order: opcode, packed banks, layer,
 * X word, Y word. DecodeData must run, or every property must be set, before EncodeData, because
 * the properties read the Params entries directly.
 */
using System.Collections.Generic;

namespace soldier.Events
{
    public class EVT_BGSCR : FF7EventObject
    {
        public EVT_BGSCR() :
            base(eventOpCodes.EVT_BGSCR)
        { }

        public byte Layer
        {
            get { return (byte)Params["Layer"]; }
            set { Params["Layer"] = (long)value; }
        }

        public StrVariables SpeedX
        {
            get { return new StrVariables((eventBanks)Params["BankX"], Params["ValueX"]); }
            set { Params["BankX"] = (long)value.Bank; Params["ValueX"] = value.Address; }
        }

        public StrVariables SpeedY
        {
            get { return new StrVariables((eventBanks)Params["BankY"], Params["ValueY"]); }
            set { Params["BankY"] = (long)value.Bank; Params["ValueY"] = value.Address; }
        }

        // Méthodes internes
        internal override void DecodeData()
        {
            Params.Clear();

            // Both banks share Data[1]; for example 0x21 gives BankX 2 and BankY 1.
            Params.Add("BankX", (long)(Data[1] >> 4));
            Params.Add("BankY", (long)(Data[1] & 15));

            Params.Add("Layer", (long)Data[2]);

            Params.Add("ValueX", DecodeOper(Data, 3, zlen.Z_WORD, true));
            Params.Add("ValueY", DecodeOper(Data, 5, zlen.Z_WORD, true));
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];
            var lstByte = new List<byte>();
            lstByte.Add((byte)OpCode);

            // Reverses the nibble split: BankX 2 and BankY 1 give (2 << 4) + 1 = 0x21, so each
            // bank must fit in four bits.
            lstByte.Add((byte)(((byte)SpeedX.Bank << 4) + (byte)SpeedY.Bank));
            
            lstByte.Add(Layer);

            // The X word goes at offset 3 and the Y word at offset 5, matching DecodeData.
            lstByte.AddRange(EncodeOper(SpeedX.Address, zlen.Z_WORD, true));
            lstByte.AddRange(EncodeOper(SpeedY.Address, zlen.Z_WORD, true));
            
            Data = lstByte.ToArray();
        }
    }
}
