using ICSharpCode.SharpZipLib.GZip;

namespace soldier.Tests
{
    /// <summary>
    /// Builds the gzip-packed files for the tests: KERNEL.BIN / WINDOW.BIN records, .MNU menus, a kernel text section.
    /// </summary>
    internal static class PackedFiles
    {
        internal static byte[] Gzip(byte[] p_data)
        {
            var l_ms = new MemoryStream();
            using (var l_gz = new GZipOutputStream(l_ms) { IsStreamOwner = false })
                l_gz.Write(p_data, 0, p_data.Length);
            return l_ms.ToArray();
        }

        /// <summary>Records [u16 packed size][u16 unpacked size][u16 type][gzip], then two zero bytes.</summary>
        internal static byte[] Records(IEnumerable<byte[]> p_sections)
        {
            var l_file = new List<byte>();
            int l_type = 0;
            foreach (byte[] l_section in p_sections)
            {
                byte[] l_packed = Gzip(l_section);
                l_file.AddRange(BitConverter.GetBytes((ushort)l_packed.Length));
                l_file.AddRange(BitConverter.GetBytes((ushort)l_section.Length));
                l_file.AddRange(BitConverter.GetBytes((ushort)Math.Min(l_type++, 9)));
                l_file.AddRange(l_packed);
            }
            l_file.AddRange(new byte[2]);
            return l_file.ToArray();
        }

        /// <summary>A text section: u16 offsets, then the already encoded texts (each ending with 0xFF), padded with 0xFF.</summary>
        internal static byte[] TextSection(params byte[][] p_texts)
        {
            var l_section = new List<byte>();
            int l_offset = 2 * p_texts.Length;
            foreach (byte[] l_text in p_texts) { l_section.AddRange(BitConverter.GetBytes((ushort)l_offset)); l_offset += l_text.Length; }
            foreach (byte[] l_text in p_texts) l_section.AddRange(l_text);
            if (l_section.Count % 2 != 0) l_section.Add(0xFF);
            return l_section.ToArray();
        }

        internal static byte[] Kernel(params byte[][] p_texts)
        {
            var l_sections = new List<byte[]>();
            for (int i = 0; i < 27; i++)
                l_sections.Add(i == 9 ? TextSection(p_texts) : i < 9 ? new byte[] { (byte)i, 1, 2, 3 } : TextSection(new byte[] { 0x21, 0xFF }));
            return Records(l_sections);
        }

        /// <summary>WINDOW.BIN: record 1 is the font (8-byte header, palette block with its own length, 12-byte picture header, pixels).</summary>
        internal static byte[] Window()
        {
            var l_font = new List<byte> { 1, 2, 3, 4, 5, 6, 7, 8 };
            l_font.AddRange(BitConverter.GetBytes(12));
            l_font.AddRange(new byte[] { 9, 9, 9, 9, 9, 9, 9, 9 });
            l_font.AddRange(new byte[] { 20, 0, 0, 0, 0, 0, 0, 0, 4, 0, 2, 0 });
            l_font.AddRange(new byte[] { 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88 });
            return Records(new[] { new byte[] { 1, 2, 3, 4 }, l_font.ToArray(), new byte[] { 5, 6 } });
        }

        /// <summary>CNFGMENU.MNU: texts in 68-byte slots from the u16 at 512 up to the u16 at 2804.</summary>
        internal static byte[] ConfigMenu(params byte[][] p_texts)
        {
            var l_menu = new byte[3000];
            BitConverter.GetBytes((ushort)1000).CopyTo(l_menu, 512);
            BitConverter.GetBytes((ushort)(1000 + 68 * p_texts.Length)).CopyTo(l_menu, 2804);
            for (int i = 0; i < p_texts.Length; i++) p_texts[i].CopyTo(l_menu, 1000 + 68 * i);
            return l_menu;
        }
    }
}
