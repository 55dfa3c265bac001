using soldier;

namespace soldier.Tests
{
    /// <summary>
    /// Builds small field files (.DAT, decompressed layout) for the tests, and compresses them with the library's LZSS.
    /// </summary>
    internal static class FieldFiles
    {
        internal const uint PSX_BASE = 0x80100000;

        /// <summary>
        /// The later sections (2 to 7), their bytes kept as they are by the library: a walkmesh of one sector,
        /// a tile map (two layer-1 groups: two 8-bit tiles with palette 1 on page 5, one on page 6; one 16-bit
        /// sprite on page 5 at -16, -16), a camera, then three sections of other bytes.
        /// </summary>
        internal static byte[][] OtherSections = {
            Shorts(1, 0, 1, 2, 3, 0, 4, 5, 6, 0, 7, 8, 9, 0, -1, -1, -1),
            Shorts(32, 0, 56, 0, 60, 0, 74, 0, 0, 0, 2, 0, 2, 1, 0x7FFF, 0,
                   0, 0, 0, 1 << 6, 16, 0, 16, 1 << 6, 0, 16, 0, 1 << 6,     // layer-1 tiles
                   5 | 1 << 7, 6 | 1 << 7,                                     // texture pages
                   -16, -16, 8 | 16 << 8, 0, 5 | 2 << 7, 1, 0x81,              // sprite
                   0),
            Shorts(4096, 0, 0, 0, -4096, 0, 0, 0, 2048, 2048, 100, 0, -200, -1, 300, 0, 0, 600),
            new byte[] { 17, 18, 19, 20, 21, 22, 23, 24 }, new byte[] { 25, 26, 27, 28 }, new byte[] { 29, 30, 31, 32 } };

        internal static byte[] Shorts(params int[] p_values) => p_values.SelectMany(v => BitConverter.GetBytes((short)v)).ToArray();

        internal static byte[] ModelInfo = { 1, 2, 3, 4, 5, 1, 7, 8 };

        /// <summary>
        /// Two entities: scripts in slots 0 and 1 of the first, slot 0 of the second; each script ends at its 0xFF byte.
        /// </summary>
        internal static byte[][][] Scripts = {
            new[] {
                new byte[] { 0x50, 0, 10, 0, 20, 0, 100, 0, 41, 0, 0x40, 0, 0, 0x00, 0xFF },
                new byte[] { 0x48, 0, 1, 1, 0, 1, 0, 0x00, 0xFF } },
            new[] { new byte[] { 0x40, 0, 2, 0x00, 0xFF } } };

        internal static List<byte[]> Texts(params string[] p_texts)
        {
            var l_res = new CResourceManager(eAsciiTableData.FIELD, eAsciiTableRegion.PAL);
            return p_texts.Select(t => System.Text.Encoding.Latin1.GetBytes(l_res.EncodeString(t))).ToList();
        }

        /// <summary>
        /// The decompressed bytes of a field.
        /// </summary>
        internal static byte[] Build(List<byte[]> p_texts, byte[][] p_akaos, byte[][][] p_scripts = null, byte[][] p_sections = null, byte[][] p_models = null)
        {
            p_scripts = p_scripts ?? Scripts;
            p_models = p_models ?? new[] { ModelInfo };
            p_sections = p_sections ?? OtherSections;
            var s1 = new List<byte>();
            int l_akaoTable = 16 + 8 * p_scripts.Length;
            int l_scriptTable = l_akaoTable + 4 * p_akaos.Length;
            int l_pos = l_scriptTable + 64 * p_scripts.Length;
            s1.AddRange(new byte[l_pos]);
            s1[2] = (byte)p_scripts.Length;
            s1[3] = (byte)p_models.Length;
            s1[6] = (byte)p_akaos.Length;
            for (int e = 0; e < p_scripts.Length; e++)
            {
                for (int c = 0; c < 7; c++) s1[16 + 8 * e + c] = (byte)("ENTITY" + e)[c];
                for (int j = 0; j < p_scripts[e].Length; j++)
                {
                    Put(s1, l_scriptTable + 64 * e + 2 * j, s1.Count, 2);
                    s1.AddRange(p_scripts[e][j]);
                }
            }
            Put(s1, 4, s1.Count, 2);
            int l_table = s1.Count;
            s1.AddRange(BitConverter.GetBytes((ushort)p_texts.Count));
            int l_text = 2 + 2 * p_texts.Count;
            foreach (byte[] l_t in p_texts) { s1.AddRange(BitConverter.GetBytes((ushort)l_text)); l_text += l_t.Length; }
            p_texts.ForEach(s1.AddRange);
            while (s1.Count % 4 != 0) s1.Add(0);
            for (int k = 0; k < p_akaos.Length; k++)
            {
                Put(s1, l_akaoTable + 4 * k, s1.Count, 4);
                s1.AddRange(p_akaos[k]);
            }

            var l_file = new List<byte>(new byte[28]);
            l_file.AddRange(s1);
            uint l_ptr = PSX_BASE;
            for (int k = 0; k < 7; k++)
            {
                Put(l_file, 4 * k, (int)l_ptr, 4);
                if (k < 6) { l_ptr = (uint)(PSX_BASE + l_file.Count - 28); l_file.AddRange(p_sections[k]); }
            }
            l_file.AddRange(BitConverter.GetBytes((ushort)(4 + 8 * p_models.Length)));
            l_file.AddRange(BitConverter.GetBytes((ushort)p_models.Length));
            foreach (byte[] l_model in p_models) l_file.AddRange(l_model);
            return l_file.ToArray();
        }

        internal static void Put(List<byte> p_list, int p_pos, int p_value, int p_size)
        {
            for (int i = 0; i < p_size; i++) p_list[p_pos + i] = (byte)(p_value >> (8 * i));
        }

        internal static byte[] Pack(byte[] p_data)
        {
            var l_ms = new MemoryStream();
            l_ms.Write(p_data, 0, p_data.Length);
            return CFieldManager.Compress(l_ms);
        }

        internal static string Write(byte[] p_data, string p_name = "FIELD.DAT")
        {
            string l_dir = Path.Combine(Path.GetTempPath(), "soldier-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(l_dir);
            string l_path = Path.Combine(l_dir, p_name);
            File.WriteAllBytes(l_path, Pack(p_data));
            return l_path;
        }

        internal static byte[] Unpack(string p_path)
        {
            return CFieldManager.Decompress(File.ReadAllBytes(p_path)).ToArray();
        }
    }
}
