/*
 * Opcode that names two variables, a source and a destination, in one shared bank byte. Data[1]
 * keeps the source bank in its low nibble and the destination bank in its high nibble. The
 * destination address is one byte at offset 2 and the source address a word at offset 3. For
 * example, Data[1] = 0x21 decodes to source bank 1 and destination bank 2.
 */
using System.Collections.Generic;

namespace soldier.Events
{
    public class EVT_HBYTE : FF7EventObject
    {
        #region Constructors

        public EVT_HBYTE() : base(eventOpCodes.EVT_HBYTE)
        {
        }

        #endregion

        #region Properties

        public StrVariables Source
        {
            get
            {
                return new StrVariables((eventBanks)Params["SrcBank"], Params["SrcValue"]);
            }
            set
            {
                Params["SrcBank"] = (byte)value.Bank;
                Params["SrcValue"] = value.Address;
            }
        }

        public StrVariables Destination
        {
            get
            {
                return new StrVariables((eventBanks)Params["DstBank"], Params["DstValue"]);
            }
            set
            {
                Params["DstBank"] = (byte)value.Bank;
                Params["DstValue"] = value.Address;
            }
        }

        #endregion

        #region Methods

        internal override void DecodeData()
        {
            Params.Clear();
            Params.Add("SrcBank", (Data[1] & 0x0F));
            Params.Add("DstBank", (Data[1] >> 4));

            Params.Add("SrcValue", DecodeOper(Data, 3, zlen.Z_WORD));
            Params.Add("DstValue", DecodeOper(Data, 2, zlen.Z_BYTE));
        }

        internal override void EncodeData()
        {
            int defSize = (int)Size;
            Data = new byte[defSize];

            List<byte> ofsOptions = new List<byte>();
            ofsOptions.Add((byte)OpCode);
            // Only the destination bank goes in at first; the source bank is added below once the
            // destination address has been appended, so the output keeps the destination before
            // the source, as DecodeData expects.
            ofsOptions.Add((byte)(((byte)Destination.Bank << 4)));
            ofsOptions.AddRange(EncodeOper(Destination.Address, zlen.Z_BYTE));
            // With destination bank 2 and source bank 1 this gives 0x20 + 1 = 0x21, the same byte
            // DecodeData splits.
            ofsOptions[1] += (byte)Source.Bank;
            ofsOptions.AddRange(EncodeOper(Source.Address, zlen.Z_WORD));

            Data = ofsOptions.ToArray();
        }

        #endregion
    }

}
