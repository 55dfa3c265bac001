namespace soldier.Events
{
    /// <summary>
    /// "This instruction subtracts B from A and sets destination D to the resulting value.
    /// Destination D can be any global variable, local variable, or unsigned integer.
    /// Sources A and B can be any global variable, local variable, signed integer, or unsigned integer."
    /// </summary>
    public class EVT_MINUS : EVT_OPEB//11: A0  26 41  4B (EVT_MINUS)      var0041 = var0041 - 4B 
    {
        #region Constructors

        public EVT_MINUS()
            : base(eventOpCodes.EVT_MINUS)
        {
        }

        #endregion
    }
}
