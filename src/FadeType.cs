namespace soldier
{
    public enum FadeType : uint
    {
        /// <summary>
        /// 7E9DCA (fade+lowerbyte)-> first 18 rainbow palettes
        /// </summary>
        unkFadeType1 = 1,

        /// <summary>
        /// 7E9DCA (fade) first 6 palettes 
        /// The rest of the 24 result screen palettes are stuck
        /// </summary>
        unkFadeType2 = 2,

        /// <summary>
        /// 7E9DCA (fade?faded_out=?TARGET=TRUE) 7E8EFDis full black
        /// </summary>
        InstantBlackToScreen = 3,

        /// <summary>
        /// 7E9DCA (fade+h'00)
        /// </summary>
        InstantScreenToBlack = 4,

        /// <summary>
        /// BBA514 -> 7E9DCA (fade+target&h10+h'10)
        /// </summary>
        ColourFadeToScreen = 5,

        /// <summary>
        /// BBA514 -> 7E9DCA (fade+target&h10+h'00) 7E8EFDis full black 
        /// </summary>
        ScreenToColourFade = 6,

        unkFadeType3 = 7,
        unkFadeType4 = 8,
        unkFadeType5 = 9,
        unkFadeType6 = 10,
    }
}
