/*
 * Two addition commands that reuse the EVT_OPEW and EVT_OPEB layouts and differ from them only in
 * the opcode they pass up.
 */
namespace soldier.Events
{
  public class EVT_PLUS2: EVT_OPEW
  {
    public EVT_PLUS2()
      : base(eventOpCodes.EVT_PLUS2)
    {
    }
  }

  public class EVT_PLUS : EVT_OPEB
  {
    public EVT_PLUS()
      : base(eventOpCodes.EVT_PLUS)
    {
    }
  }
}
