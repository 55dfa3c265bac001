/*
 * Wraps a command carrying one movie id byte at offset 1, kept in Params under "Movie".
 */
namespace soldier.Events
{
  public class EVT_PMVIE : FF7EventObject
  {
    public EVT_PMVIE()
      : base(eventOpCodes.EVT_PMVIE)
    {
    }

    public byte MovieID
    {
      get
      {
        return (byte)Params["Movie"];
      }
      set
      {
        Params["Movie"] = value;
      }
    }

    internal override void DecodeData()
    {
      Params.Clear();
      Params.Add("Movie", Data[1]);
    }

    internal override void EncodeData()
    {
      Data = new byte[Size];
      Data[0] = (byte)OpCode;
      // Taken from MovieID, so DecodeData or the setter must have stored "Movie" first.
      Data[1] = MovieID;
    }
  }
}
