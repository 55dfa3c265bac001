/*
 * Maps a three-byte event payload (opcode, bank byte, one address byte) to the BattleResult
 * variable in Params and back; DecodeData must run, or the property be set, before EncodeData can
 * read it.
 */
using System.Collections.Generic;
using System.Linq;

namespace soldier.Events
{
    public class EVT_BTRLD : FF7EventObject
    {
        public EVT_BTRLD()
            : base(eventOpCodes.EVT_BTRLD)
        {
        }

        public StrVariables BattleResult { get { return new StrVariables((eventBanks)Params["Bank"], Params["Value"]); } set { Params["Bank"] = (long)value.Bank; Params["Value"] = value.Address; } }

        internal override void DecodeData()
        {
            Params.Clear();
            Params.Add("Bank", Data[1]);
            Params.Add("Value", DecodeOper(Data, 2, zlen.Z_BYTE, false));
            return;
        }
        internal override void EncodeData()
        {
            Data = new byte[Size];
            List<byte> tmpBytes = new List<byte>();
            tmpBytes.Add((byte)OpCode);
            tmpBytes.Add((byte)BattleResult.Bank);            
            tmpBytes.AddRange(EncodeOper(BattleResult.Address, zlen.Z_BYTE, false));
            // The list always holds three bytes, so this array replaces the Size-long one
            // allocated above.
            Data = tmpBytes.ToArray();
        }
    }
}
