/*
 * Reads and writes a command holding two 3D points, A and B, each coordinate a 16-bit
 * little-endian value after the opcode byte. The properties are typed views over the Params
 * entries that DecodeData fills and EncodeData reads back.
 */
using System;

namespace soldier.Events
{
  public class EVT_LINE : FF7EventObject
  {
    public EVT_LINE()
      : base(eventOpCodes.EVT_LINE)
    {
    }

    public UInt16 Xa
    {
      get
      {
        return (UInt16)Params["XA"];
      }
      set
      {
        Params["XA"] = value;
      }
    }

    public UInt16 Ya
    {
      get
      {
        return (UInt16)Params["YA"];
      }
      set
      {
        Params["YA"] = value;
      }
    }
    public UInt16 Za
    {
      get
      {
        return (UInt16)Params["ZA"];
      }
      set
      {
        Params["ZA"] = value;
      }
    }

    public UInt16 Xb
    {
      get
      {
        return (UInt16)Params["XB"];
      }
      set
      {
        Params["XB"] = value;
      }
    }
    public UInt16 Yb
    {
      get
      {
        return (UInt16)Params["YB"];
      }
      set
      {
        Params["YB"] = value;
      }
    }

    public UInt16 Zb
    {
      get
      {
        return (UInt16)Params["ZB"];
      }
      set
      {
        Params["ZB"] = value;
      }
    }

    internal override void DecodeData()
    {
      Params.Clear();
      // Each coordinate is the low byte plus the high byte times 256, so bytes 0x34 and 0x12 give
      // 0x1234 (4660).
      Params.Add("XA", Data[1] + Data[2] * 256);
      Params.Add("YA", Data[3] + Data[4] * 256);
      Params.Add("ZA", Data[5] + Data[6] * 256);

      Params.Add("XB", Data[7] + Data[8] * 256);
      Params.Add("YB", Data[9] + Data[10] * 256);
      Params.Add("ZB", Data[11] + Data[12] * 256);
    }

    internal override void EncodeData()
    {
      // A fresh zeroed buffer of Size bytes; every key set by DecodeData or the setters must be
      // present, and only the low 16 bits of each value are written.
      Data = new byte[Size];
      Data[0] = (byte)OpCode;
      // Low byte first, then high byte, mirroring DecodeData so a decode followed by an encode
      // reproduces bytes 1 to 12.
      Data[1] = (byte)(Params["XA"] & 0xFF);
      Data[2] = (byte)(Params["XA"] >> 8);
      Data[3] = (byte)(Params["YA"] & 0xFF);
      Data[4] = (byte)(Params["YA"] >> 8);
      Data[5] = (byte)(Params["ZA"] & 0xFF);
      Data[6] = (byte)(Params["ZA"] >> 8);
      Data[7] = (byte)(Params["XB"] & 0xFF);
      Data[8] = (byte)(Params["XB"] >> 8);
      Data[9] = (byte)(Params["YB"] & 0xFF);
      Data[10] = (byte)(Params["YB"] >> 8);
      Data[11] = (byte)(Params["ZB"] & 0xFF);
      Data[12] = (byte)(Params["ZB"] >> 8);
    }
  }
}
