using System;

namespace soldier.Events
{
    /// <summary>
    /// Model: 10
    /// Description: XOR operation between two variables ("Exclusive Or")
    /// Comment: Flag = $xx Bank1 ^ $yy Bank2 — Byte
    /// Original name: --
    /// </summary>
    public class EVT_XOR : EVT_OPEB
    {
        public EVT_XOR()
            : base(eventOpCodes.EVT_XOR)
        { }
    }
}
