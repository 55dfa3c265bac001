namespace soldier.Events
{
    /// <summary>
    /// EVT_ANIME1
    /// Replaces EVT_ANIM
    /// Also replaces EVT_ANIMY
    /// </summary>
    public class EVT_ANIME1 : FF7EventAnim1//0A: 26 6D (EVT_ANIME1) 
    {
        #region Constructors

        public EVT_ANIME1()
            : base(eventOpCodes.EVT_ANIME1)
        {
        }

        #endregion
    }
}
