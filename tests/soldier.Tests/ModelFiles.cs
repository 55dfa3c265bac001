/*
 * Builds byte images of model archives for the tests. Part and animation data come first, after an
 * eight-byte prefix, followed by headers whose offsets point back into that data. The prefix is
 * written last, holding the total length and the header section's offset. The Part(8) and Anim(20)
 * entries reference PartData at 8 and AnimData at 20.
 */
namespace soldier.Tests
{
    /// <summary>
    /// Builds small model files (.BSX, .BCX, decompressed layout) for the tests.
    /// </summary>
    internal static class ModelFiles
    {
        /// <summary>
        /// This flag is ORed into every data offset written below, with the low bits carrying the
        /// file offset itself.
        /// </summary>
        private const uint HIGH = 0x80000000;

        /// <summary>Part data: a 4-byte header then one vertex (x, y, z, pad).</summary>
        internal static byte[] PartData = { 0, 0, 0, 0, 10, 0, 20, 0, 30, 0, 0, 0 };

        /// <summary>Animation data: a 4-byte header then one static channel.</summary>
        internal static byte[] AnimData = { 1, 0, 0, 0, 0, 64, 128, 32, 255, 255, 255, 0 };

        internal static byte[] Bone(short p_length) => new List<byte>(BitConverter.GetBytes(p_length)) { 0xFF, 1 }.ToArray();

        internal static byte[] Part(int p_dataOffset)
        {
            // The entry is twelve header bytes, six ushorts, the flagged offset and four zero
            // bytes, 32 in all, which is the size Bsx counts for a part.
            var l_part = new List<byte> { 0, 0, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0 };
            foreach (ushort l_v in new ushort[] { 0, 12, 12, 12, 12, 0 }) l_part.AddRange(BitConverter.GetBytes(l_v));
            l_part.AddRange(BitConverter.GetBytes(HIGH | (uint)p_dataOffset));
            l_part.AddRange(new byte[4]);
            return l_part.ToArray();
        }

        internal static byte[] Anim(int p_dataOffset)
        {
            var l_anim = new List<byte> { 1, 0, 1, 0, 0, 0, 12, 0, 12, 0, 12, 0 };
            l_anim.AddRange(BitConverter.GetBytes(HIGH | (uint)p_dataOffset));
            return l_anim.ToArray();
        }

        /// <summary>
        /// A .BSX with an ordinary model (id 5: one bone, one part, one animation) and, when asked,
        /// a player model (id 256, its bones and parts in CLOUD.BCX, one animation of its own).
        /// </summary>
        internal static byte[] Bsx(bool p_player, bool p_noModel = false)
        {
            int l_models = p_noModel ? 0 : p_player ? 2 : 1;
            var l_file = new List<byte>(new byte[8]);
            if (!p_noModel) { l_file.AddRange(PartData); l_file.AddRange(AnimData); }
            if (p_player) l_file.AddRange(AnimData);
            // Section 2 starts right after the data: at 32 for one model, at 44 with the player's
            // extra animation, and at 8 with no model.
            int l_sec2 = l_file.Count;
            l_file.AddRange(BitConverter.GetBytes(HIGH + (uint)l_sec2));
            l_file.AddRange(BitConverter.GetBytes(l_models));
            l_file.AddRange(new byte[4]);
            l_file.AddRange(new byte[] { 9, 9, 9, 9 });
            // This is the absolute offset of the first entry after the 16-byte section header and
            // all 48-byte records, and each record stores its distance to its own entry. With the
            // player: 44 + 16 + 96 = 156, so record 0 at 60 stores 96, and record 1 at 108 stores
            // 208 - 108 = 100.
            int l_skeleton = l_sec2 + 16 + 48 * l_models;
            for (int i = 0; i < l_models; i++)
            {
                var l_record = new byte[48];
                l_record[0] = (byte)(i == 0 ? 5 : 0);
                // Bytes 0 and 1 read as a little-endian id: 5 for the first record, 0x0100 = 256
                // for the second.
                l_record[1] = (byte)(i == 0 ? 0 : 1);
                l_record[3] = (byte)(40 + i);
                BitConverter.GetBytes(l_skeleton - (l_sec2 + 16 + 48 * i)).CopyTo(l_record, 4);
                // The second record sets only byte 47, since it carries nothing but its own
                // animation.
                l_record[23] = (byte)(i == 0 ? 1 : 0);
                l_record[35] = (byte)(i == 0 ? 1 : 0);
                l_record[47] = 1;
                l_file.AddRange(l_record);
                // Record 0 owns a bone, a part and an animation (4 + 32 + 16 = 52 bytes), while
                // record 1 owns only an animation.
                l_skeleton += i == 0 ? 4 + 32 + 16 : 16;
            }
            if (!p_noModel) { l_file.AddRange(Bone(100)); l_file.AddRange(Part(8)); l_file.AddRange(Anim(20)); }
            if (p_player) l_file.AddRange(Anim(32));
            // The section length, counted before the trailer, is put into the four zero bytes
            // reserved after the model count.
            FieldFiles.Put(l_file, l_sec2 + 8, l_file.Count - l_sec2, 4);
            // The trailer lies outside section 2's length but inside the total length written
            // next.
            l_file.AddRange(new byte[] { 0xAA, 0xBB, 0xCC, 0xDD });
            FieldFiles.Put(l_file, 0, l_file.Count, 4);
            FieldFiles.Put(l_file, 4, l_sec2, 4);
            return l_file.ToArray();
        }

        /// <summary>CLOUD.BCX: one bone, one part, one animation.</summary>
        internal static byte[] Bcx()
        {
            var l_file = new List<byte>(new byte[8]);
            l_file.AddRange(PartData);
            l_file.AddRange(AnimData);
            int l_sec = l_file.Count;
            var l_header = new byte[32];
            l_header[2] = 1; l_header[3] = 1; l_header[4] = 1;
            // The header's pointer at 0x1C targets the bone that directly follows the 32-byte
            // header.
            BitConverter.GetBytes(HIGH | (uint)(l_sec + 32)).CopyTo(l_header, 0x1C);
            l_file.AddRange(l_header);
            l_file.AddRange(Bone(200));
            l_file.AddRange(Part(8));
            l_file.AddRange(Anim(20));
            FieldFiles.Put(l_file, 0, l_file.Count, 4);
            FieldFiles.Put(l_file, 4, l_sec, 4);
            return l_file.ToArray();
        }
    }
}
