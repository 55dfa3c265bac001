/*
 * Converts one command between its bytes and three named parameters: a bank byte at index 1, a
 * party member byte at index 2 and a word-sized value from index 3. DecodeData fills Params from
 * Data, Amount and Member read and write those entries, and EncodeData rebuilds Data in the same
 * order, so Params must hold all three keys before encoding.
 */
using System.Collections.Generic;
using System.Linq;

namespace soldier.Events
{
    public class EVT_HPu : FF7EventObject
    {
        public EVT_HPu() : base(eventOpCodes.EVT_HPu) { }

        public StrVariables Amount
        {
            get
            {
                // Each read builds a new StrVariables from the stored entries, so edits to the
                // returned object only reach Params when assigned back through the setter.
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
            l.AddRange(EncodeOper(Amount.Address, zlen.Z_WORD, false));

            Data = l.ToArray();
        }

    }

}
