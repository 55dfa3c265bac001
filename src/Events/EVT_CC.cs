/*
 * Wraps a command whose only parameter is an entity id byte at offset 1, kept in Params under
 * "Entity".
 */
namespace soldier.Events
{
  public class EVT_CC : FF7EventObject
  {
    public EVT_CC()
      : base(eventOpCodes.EVT_CC)
    {
    }

    public byte EntityId
    {
      get
      {
        return (byte)Params["Entity"];
      }
      set
      {
        Params["Entity"] = value;
      }
    }

    internal override void DecodeData()
    {
      Params.Clear();
      Params.Add("Entity", Data[1]);
    }

    internal override void EncodeData()
    {
      Data = new byte[Size];
      Data[0] = (byte)OpCode;
      // Read back through EntityId, so Params must already hold "Entity".
      Data[1] = EntityId;
    }
  }
}
