/*
 * Has the same layout as the other party-member command: opcode, bank byte, party member byte,
 * then a word-sized value from index 3. DecodeData splits Data into Params, the Amount and Member
 * properties wrap those entries, and EncodeData appends opcode, bank, member and value in that
 * order to form the new Data.
 */
using System.Collections.Generic;
using System.Linq;


namespace soldier.Events
{
    public class EVT_HPd : FF7EventObject
    {
        public EVT_HPd() : base(eventOpCodes.EVT_HPd) { }

        public StrVariables Amount
        {
            get
            {
                return new StrVariables((eventBanks)Params["Bank"], Params["Value"]);
            }
            set
            {
                Params["Bank"] = (int)value.Bank;
                Params["Value"] = value.Address;
            }
        }

        public PartyMember Member
        {
            get
            {
                return (PartyMember)Params["PartyMember"];
            }
            set
            {
                Params["PartyMember"] = (uint)value;
            }
        }

        internal override void DecodeData()
        {
            Params.Clear();

            Params.Add("Bank", Data[1]);
            Params.Add("PartyMember", Data[2]);
            Params.Add("Value", DecodeOper(Data, 3, zlen.Z_WORD, false));
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];
            var l = new List<byte>();

            l.Add((byte)OpCode);
            l.Add((byte)Amount.Bank);
            l.Add((byte)Member);
            // The value is appended last, so it lands at index 3 where DecodeData reads it.
            l.AddRange(EncodeOper(Amount.Address, zlen.Z_WORD, false));

            Data = l.ToArray();
        }

    }

}
