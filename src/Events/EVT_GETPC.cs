/*
 * Models an instruction that takes a party member and a destination variable. In the raw bytes the
 * destination bank comes first, then the party member, then a one-byte destination value.
 * DecodeData stores these under Bank, PartyMember and Value, and EncodeData rebuilds them through
 * the Member and Destination properties.
 */
using System.Collections.Generic;

namespace soldier.Events
{
    public class EVT_GETPC : FF7EventObject
    {
        public EVT_GETPC() : base(eventOpCodes.EVT_GETPC) { }

        public PartyMember Member
        {
            get { return (PartyMember)Params["PartyMember"]; }
            set { Params["PartyMember"] = (long)value; }
        }

        public StrVariables Destination
        {
            get { return new StrVariables((eventBanks)Params["Bank"], Params["Value"]); }
            set { Params["Bank"] = (long)value.Bank; Params["Value"] = value.Address; }
        }

        // Méthodes internes
        internal override void DecodeData()
        {
            Params.Clear();

            // The bank byte precedes the member even though the value byte sits after it, so the
            // destination is split around the member.
            Params.Add("Bank", (long)Data[1]);
            Params.Add("PartyMember", (long)Data[2]);
            Params.Add("Value", DecodeOper(Data, 3, zlen.Z_BYTE, false));
        }

        internal override void EncodeData()
        {
            Data = new byte[Size];
            var data = new List<byte>();
            data.Add((byte)OpCode);

            data.Add((byte)Destination.Bank);
            data.Add((byte)Member);
            // Z_BYTE makes the value a single byte at offset 3, keeping the instruction aligned
            // with DecodeData.
            data.AddRange(EncodeOper(Destination.Address, zlen.Z_BYTE, false));

            Data = data.ToArray();
        }
    }
}
