namespace soldier
{
    public enum Buttons : ushort
    {
        NONE = 0x0000,

        /// <summary>
        /// hold to hear sounds around area in overworld
        /// </summary>
        Assist =      1 << 0,//0x0001,

        Unknown01 =   1 << 1,//0x0002,
        Start =       1 << 3,//0x0008,

        Up =          1 << 4,//0x0010,
        Right =       1 << 5,//0x0020,
        Down =        1 << 6,//0x0040,
        Left =        1 << 7,//0x0080,

        /// <summary>
        /// [O] camera
        /// </summary>
        Camera = 1 << 8,// 0x0100,

        /// <summary>
        /// [l2] change target
        /// </summary>
        Target = 1 << 9, // 0x0200,

        /// <summary>
        /// [r1] 
        /// </summary>
        PageUp = 1 << 10, //0x0400,

        /// <summary>
        /// [l1] 
        /// </summary>
        PageDown = 1 << 11, // 0x0800,

        /// <summary>
        /// [t] menu
        /// </summary>
        Menu = 1 << 12, // 0x1000,

        /// <summary>
        /// [x] ok
        /// </summary>
        Ok = 1 << 13, // 0x2000,

        /// <summary>
        /// [s] cancel
        /// </summary>
        Cancel = 1 << 14, // 0x4000,

        /// <summary>
        /// [c] switch
        /// </summary>
        Switch = 1 << 15,// 0x8000,

        Any = 0xFFFF,
    }
}
