/*
 * A command with no parameters: decoding just empties Params, and encoding writes the opcode into
 * a zeroed Size-byte buffer.
 */
namespace soldier.Events
{
  public class EVT_SCRLW : FF7EventObject
  {
    public EVT_SCRLW()
      : base(eventOpCodes.EVT_SCRLW)
    {
    }

    internal override void DecodeData()
    {
      Params.Clear();
    }

    internal override void EncodeData()
    {
      Data = new byte[Size];
      Data[0] = (byte)OpCode;
    }
  }
}
