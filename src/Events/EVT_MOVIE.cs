/*
 * Handles a parameterless command: only the opcode byte is set, and the rest of the Size-byte
 * buffer stays zero.
 */
namespace soldier.Events
{
  public class EVT_MOVIE : FF7EventObject
  {
    public EVT_MOVIE()
      : base(eventOpCodes.EVT_MOVIE)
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
