/*
 * Handles a command with a source and a destination variable, each a bank plus a byte operand.
 * Byte 1 packs both banks, and the destination operand comes before the source operand.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace soldier.Events
{
  public class EVT_LBYTE : FF7EventObject
  {
    public EVT_LBYTE()
      : base(eventOpCodes.EVT_LBYTE)
    {
    }

    public StrVariables Source
    {
      get
      {
        return new StrVariables((eventBanks)Params["SrcBank"], Params["SrcValue"]);
      }

      set
      {
        Params["SrcBank"] = (long)value.Bank;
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
        Params["DstBank"] = (long)value.Bank;
        Params["DstValue"] = value.Address;
      }
    }

    internal override void DecodeData()
    {
      Params.Clear();
      // The low nibble is the source bank and the high nibble the destination bank, so 0x21 gives
      // source bank 1 and destination bank 2.
      Params.Add("SrcBank", Data[1] & 0x0F);
      Params.Add("DstBank", Data[1] >> 4);
      Params.Add("SrcValue", DecodeOper(Data, 3, zlen.Z_BYTE, false));
      Params.Add("DstValue", DecodeOper(Data, 2, zlen.Z_BYTE, false));
    }

    internal override void EncodeData()
    {
      Data = new byte[Size];
      List<Byte> bytes = new List<byte>();

      bytes.Add((byte)OpCode);
      bytes.Add((byte)((byte)Destination.Bank << 4));
      bytes.AddRange(EncodeOper(Destination.Address, zlen.Z_BYTE, false));
      // Adds the source bank into the low nibble that the shift left empty; a bank must be between
      // 0 and 15 to stay within its nibble.
      bytes[1] += (byte)Source.Bank;
      bytes.AddRange(EncodeOper(Source.Address, zlen.Z_BYTE, false));

      // Replaces the Size-byte buffer with the list, so the output length follows what EncodeOper
      // returns.
      Data = bytes.ToArray();
    }
  }
}
