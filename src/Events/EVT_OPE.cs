using System;

namespace soldier.Events
{
    /// <summary>
    /// Do the Or operation of two 2-bytes variables.
    /// </summary>
    public class EVT_OR2 : EVT_OPEW
    {
        #region Methods

        /// <summary>
        /// Object's constructor.
        /// </summary>
        public EVT_OR2()
            : base(eventOpCodes.EVT_OR2)
        { }

        #endregion
    }

    /// <summary>
    /// Store the modulo of two 1-byte variables into a 1-byte variable.
    /// </summary>
    public class EVT_MOD : EVT_OPEB
    {
        #region Methods

        /// <summary>
        /// Object's constructor.
        /// </summary>
        public EVT_MOD()
            : base(eventOpCodes.EVT_MOD)
        { }

        #endregion
    }

    /// <summary>
    /// Subtract two 2-bytes variables.
    /// </summary>
    public class EVT_MINUS2 : EVT_OPEW
    {
        #region Methods

        /// <summary>
        /// Object's constructor.
        /// </summary>
        public EVT_MINUS2()
            : base(eventOpCodes.EVT_MINUS2)
        { }

        #endregion
    }


    /// <summary>
    /// Decrement a 2-bytes variable.
    /// </summary>
    public class EVT_DEC2 : EVT_OPE2B
    {
        #region Methods

        /// <summary>
        /// Object's constructor.
        /// </summary>
        public EVT_DEC2()
            : base(eventOpCodes.EVT_DEC2)
        { }

        #endregion
    }

    /// <summary>
    /// Decrement a 1-byte variable.
    /// </summary>
    public class EVT_DEC : EVT_OPE2B
    {
        #region Methods

        /// <summary>
        /// Object's constructor.
        /// </summary>
        public EVT_DEC()
            : base(eventOpCodes.EVT_DEC)
        { }

        #endregion
    }
}
