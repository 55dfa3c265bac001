/*
 * Maps a party-setup command whose three members each come from a variable: a bank plus a one-byte
 * address. DecodeData splits the banks out of nibbles in bytes 1 and 2 and reads the addresses at
 * bytes 3 to 5. The properties wrap those Params as party-character variables, and EncodeData
 * packs them back into the same six-byte layout.
 */
using System.Collections.Generic;
using System.Linq;

namespace soldier.Events
{
    /// <summary>
    /// 0xEA
    /// </summary>
    public class EVT_SPTYE : FF7EventObject
    {
        public EVT_SPTYE() : base(eventOpCodes.EVT_SPTYE) { }

        public StrVariables FirstCharacter
        {
            get
            {
                return new StrVariables((eventBanks)this.Params["Bank1"], this.Params["Value1"], eValueType.PartyCharacter);
            }
            set
            {
                this.Params["Bank1"] = (int)value.Bank;
                this.Params["Value1"] = value.Address;
            }
        }

        public StrVariables SecondCharacter
        {
            get
            {
                return new StrVariables((eventBanks)this.Params["Bank2"], this.Params["Value2"], eValueType.PartyCharacter);
            }
            set
            {
                this.Params["Bank2"] = (int)value.Bank;
                this.Params["Value2"] = value.Address;
            }
        }

        public StrVariables ThirdCharacter
        {
            get
            {
                return new StrVariables((eventBanks)this.Params["Bank3"], this.Params["Value3"], eValueType.PartyCharacter);
            }
            set
            {
                this.Params["Bank3"] = (int)value.Bank;
                this.Params["Value3"] = value.Address;
            }
        }
        
        internal override void DecodeData()
        {
            //eaXXXXYYZZ
            this.Params.Clear();

            // For byte 1 = 0x31, the first character's bank is 3 and the second's is 1. Only the
            // high nibble of byte 2 carries a bank, so its low nibble is dropped on decode.
            this.Params.Add("Bank1", this.Data[1] >> 4);
            this.Params.Add("Bank2", this.Data[1] & 15);
            this.Params.Add("Bank3", this.Data[2] >> 4);
            this.Params.Add("Value1", DecodeOper(this.Data, 3, zlen.Z_BYTE));
            this.Params.Add("Value2", DecodeOper(this.Data, 4, zlen.Z_BYTE));
            this.Params.Add("Value3", DecodeOper(this.Data, 5, zlen.Z_BYTE));
        }

        internal override void EncodeData()
        {
            //eaXXXXYYZZ
            this.Data = new byte[this.Size];
            List<byte> data = new List<byte>();

            data.Add((byte)this.OpCode);
            data.Add((byte)(((byte) this.FirstCharacter.Bank << 4) + (byte) this.SecondCharacter.Bank));
            // The third bank sits in the high nibble, and the low nibble is written as zero.
            data.Add((byte) ((byte) this.ThirdCharacter.Bank << 4));
            // Addresses follow in character order at offsets 3, 4 and 5. Every bank must stay
            // within 0 to 15 to fit its nibble.
            data.AddRange(EncodeOper(this.FirstCharacter.Address, zlen.Z_BYTE));
            data.AddRange(EncodeOper(this.SecondCharacter.Address, zlen.Z_BYTE));
            data.AddRange(EncodeOper(this.ThirdCharacter.Address, zlen.Z_BYTE));
            this.Data = data.ToArray();
        }
    }
}
