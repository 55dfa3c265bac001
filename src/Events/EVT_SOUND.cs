/*
 * Opcode naming a sound variable and a direction variable through one shared bank byte. Data[1]
 * keeps the sound bank in its high nibble and the direction bank in its low nibble. The sound
 * address is a word at offset 2 and the direction address one byte at offset 4. DecodeData fills
 * Params, the properties wrap those entries, and EncodeData writes them back in the same order.
 */
using System.Collections.Generic;

namespace soldier.Events
{
    public class EVT_SOUND : FF7EventObject //06: B0  26 01 26 (EVT_SOUND)         B0{[var0112] [var0101] } 
    {
        #region Constructors

        public EVT_SOUND()
            : base(eventOpCodes.EVT_SOUND)
        {
        }

        #endregion

        #region Properties

        public StrVariables SoundID
        {
            get
            {
                return new StrVariables((eventBanks)Params["BankS"], Params["ValueS"]);
            }
            set
            {
                Params["BankS"] = (byte)value.Bank;
                Params["ValueS"] = value.Address;
            }
        }

        public StrVariables Direction
        {
            get
            {
                return new StrVariables((eventBanks)Params["BankD"], Params["ValueD"]);
            }
            set
            {
                Params["BankD"] = (byte)value.Bank;
                Params["ValueD"] = value.Address;
            }
        }

        #endregion

        #region Methods

        internal override void DecodeData()
        {
            Params.Clear();
            // Here the first-named value takes the high nibble, the reverse of EVT_HBYTE, where
            // the source sits in the low nibble.
            Params.Add("BankS", Data[1] >> 4); //high nibble
            Params.Add("BankD", Data[1] & 0x0F); //low nibble
            Params.Add("ValueS", DecodeOper(Data, 2, zlen.Z_WORD));
            Params.Add("ValueD", DecodeOper(Data, 4, zlen.Z_BYTE));
        }

        internal override void EncodeData()
        {
            int defSize = (int)Size;
            Data = new byte[defSize];

            List<byte> ofsOptions = new List<byte>();
            ofsOptions.Add((byte)OpCode);
            // For sound bank 1 and direction bank 2 this gives (1 << 4) + 2 = 0x12; a direction
            // bank above 15 would carry into the sound bank's nibble.
            ofsOptions.Add((byte)(((byte)SoundID.Bank << 4) + (byte)Direction.Bank));
            ofsOptions.AddRange(EncodeOper(SoundID.Address, zlen.Z_WORD));
            ofsOptions.AddRange(EncodeOper(Direction.Address, zlen.Z_BYTE));

            Data = ofsOptions.ToArray();
        }

        #endregion
    }
}
