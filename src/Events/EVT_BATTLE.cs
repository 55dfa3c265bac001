/*
 * Converts a battle-start command whose battle number is a bank byte at index 1 followed by a
 * word-sized value at index 2. The BattleId property wraps the pair, and EncodeData writes opcode,
 * bank and value in the order DecodeData reads them.
 */
using System.Collections.Generic;
using System.Linq;

namespace soldier.Events
{
    public class EVT_BATTLE : FF7EventObject
    {
        public EVT_BATTLE() : base(eventOpCodes.EVT_BATTLE) { }

        public StrVariables BattleId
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
        internal override void DecodeData()
        {
            Params.Clear();

            Params.Add("Bank", Data[1]);
            // The value is read as Z_WORD, so it can hold numbers beyond a single byte.
            Params.Add("Value", DecodeOper(Data, 2, zlen.Z_WORD, false));
        }
        internal override void EncodeData()
        {
            Data = new byte[Size];
            var l = new List<byte>();

            l.Add((byte)OpCode);
            l.Add((byte)BattleId.Bank);
            l.AddRange(EncodeOper(BattleId.Address, zlen.Z_WORD, false));

            Data = l.ToArray();
        }

    }
}
