using System.Text;

namespace soldier.Tests
{
    /// <summary>
    /// Builds a small raw CD image (2352-byte sectors): a path table at 18, the root and FIELD folders,
    /// a boot file at sector 24 whose tables name FIELD.BIN and CNFGMENU.MNU, FIELD.BIN (its table names
    /// the .DAT and .BSX), YAMADA.BIN (naming KERNEL.BIN, WINDOW.BIN and BATTLE.X), BATTLE.X and WORLD.BIN
    /// (the boot file names it; each names one file, TEST.LZS and TEST.BSZ), the files, a few free sectors
    /// and one spare data sector at the end.
    /// </summary>
    internal class IsoImage
    {
        internal const int SECTOR = 2352, DATA = 2048;
        internal const string BOOT = "SCES_008.68";
        internal const int FREE_SECTORS = 3;
        private static readonly byte[] SH_DATA = { 0, 0, 8, 0, 0, 0, 8, 0 }, SH_END = { 0, 0, 0x89, 0, 0, 0, 0x89, 0 }, SH_FREE = { 0, 0, 0x20, 0, 0, 0, 0x20, 0 };

        internal readonly Dictionary<string, int> Sectors = new Dictionary<string, int>();
        internal readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        internal int FreeStart;

        internal static int Count(int p_size) => Math.Max(1, (p_size + DATA - 1) / DATA);

        /// <summary>An archive unpacked: the (sector, size) pairs at p_position (FIELD.BIN: the .DAT and .BSX at 197208).</summary>
        internal static byte[] Table(int p_position, params int[] p_pairs)
        {
            var l_table = new byte[p_position + 64];
            Pairs(p_pairs).CopyTo(l_table, p_position);
            return l_table;
        }

        internal static byte[] Archive(byte[] p_table)
        {
            var l_bin = new List<byte>(BitConverter.GetBytes(p_table.Length)) { 0, 0, 0, 0 };
            l_bin.AddRange(PackedFiles.Gzip(p_table));
            return l_bin.ToArray();
        }

        internal static byte[] Pairs(params int[] p_values) => p_values.SelectMany(BitConverter.GetBytes).ToArray();

        internal IsoImage(byte[] p_dat, byte[] p_bsx, byte[] p_kernel, byte[] p_window, byte[] p_menu)
        {
            Files["TEST.DAT"] = p_dat;
            Files["TEST.BSX"] = p_bsx;
            Files["KERNEL.BIN"] = p_kernel;
            Files["WINDOW.BIN"] = p_window;
            Files["CNFGMENU.MNU"] = p_menu;
            Files["YAMADA.BIN"] = new byte[64];
            Files["FIELD.BIN"] = Archive(Table(197208, 0, 0, 0, 0, 7, 7));
            Files["BATTLE.X"] = Archive(Table(294224, 0, 0));
            Files["WORLD.BIN"] = Archive(Table(158244, 0, 0));
            Files["TEST.LZS"] = new byte[] { 1, 2, 3 };
            Files["TEST.BSZ"] = new byte[] { 4, 5, 6 };
            Files[BOOT] = new byte[0x39700];

            // Sectors: boot file at 24, then every file in turn
            int l_next = 24;
            foreach (string l_name in new[] { BOOT, "FIELD.BIN", "YAMADA.BIN", "KERNEL.BIN", "WINDOW.BIN", "CNFGMENU.MNU", "TEST.DAT", "TEST.BSX", "BATTLE.X", "WORLD.BIN", "TEST.LZS", "TEST.BSZ" })
            {
                Sectors[l_name] = l_next;
                l_next += Count(Files[l_name].Length);
            }
            FreeStart = l_next;

            // The tables that name the files
            Files["FIELD.BIN"] = Archive(Table(197208, Sectors["TEST.DAT"], p_dat.Length, Sectors["TEST.BSX"], p_bsx.Length, 7, 7));
            Files["BATTLE.X"] = Archive(Table(294224, Sectors["TEST.LZS"], 3));
            Files["WORLD.BIN"] = Archive(Table(158244, Sectors["TEST.BSZ"], 3));
            Files["YAMADA.BIN"] = Pairs(Sectors["KERNEL.BIN"], p_kernel.Length, Sectors["WINDOW.BIN"], p_window.Length, Sectors["BATTLE.X"], Files["BATTLE.X"].Length, 1, 1, 0, 0);
            Pairs(Sectors["FIELD.BIN"], Files["FIELD.BIN"].Length, Sectors["WORLD.BIN"], Files["WORLD.BIN"].Length, 0x414D4159, 0).CopyTo(Files[BOOT], 0x393F8);
            Pairs(Sectors["CNFGMENU.MNU"], Count(p_menu.Length) * DATA, 0, 0).CopyTo(Files[BOOT], 0x39664);
        }

        internal string Write()
        {
            int l_total = FreeStart + FREE_SECTORS + 1;
            var l_image = new byte[l_total * SECTOR];
            for (int s = 0; s < l_total; s++) Header(l_image, s, s >= FreeStart && s < FreeStart + FREE_SECTORS ? SH_FREE : SH_DATA);

            foreach (var l_file in Files)
                Put(l_image, Sectors[l_file.Key], l_file.Value);

            // Volume size, path table, folders
            Put(l_image, 16, new byte[80].Concat(Pairs(l_total)).Concat(BitConverter.GetBytes(l_total).Reverse()).ToArray());
            Put(l_image, 18, new byte[] { 1, 0 }.Concat(Pairs(19)).Concat(new byte[] { 1, 0, 0, 0 })
                .Concat(new byte[] { 5, 0 }).Concat(Pairs(20)).Concat(new byte[] { 1, 0 }).Concat(Encoding.ASCII.GetBytes("FIELD")).Concat(new byte[2]).ToArray());
            Put(l_image, 19, Records(BOOT, "FIELD.BIN", "YAMADA.BIN", "KERNEL.BIN", "WINDOW.BIN", "CNFGMENU.MNU", "BATTLE.X", "WORLD.BIN", "TEST.LZS", "TEST.BSZ"));
            Put(l_image, 20, Records("TEST.DAT", "TEST.BSX"));

            string l_path = Path.Combine(Path.GetTempPath(), "soldier-" + Guid.NewGuid().ToString("N"), "DISC.IMG");
            Directory.CreateDirectory(Path.GetDirectoryName(l_path));
            File.WriteAllBytes(l_path, l_image);
            return l_path;
        }

        private byte[] Records(params string[] p_names)
        {
            var l_dir = new List<byte>();
            foreach (string l_name in p_names)
            {
                byte[] l_id = Encoding.ASCII.GetBytes(l_name + ";1");
                int l_length = 33 + l_id.Length + (l_id.Length % 2 == 0 ? 1 : 0);
                var l_record = new byte[l_length];
                l_record[0] = (byte)l_length;
                Pairs(Sectors[l_name]).CopyTo(l_record, 2);
                BitConverter.GetBytes(Sectors[l_name]).Reverse().ToArray().CopyTo(l_record, 6);
                Pairs(Files[l_name].Length).CopyTo(l_record, 10);
                BitConverter.GetBytes(Files[l_name].Length).Reverse().ToArray().CopyTo(l_record, 14);
                l_record[32] = (byte)l_id.Length;
                l_id.CopyTo(l_record, 33);
                l_dir.AddRange(l_record);
            }
            return l_dir.ToArray();
        }

        private static void Header(byte[] p_image, int p_sector, byte[] p_subHeader) => p_subHeader.CopyTo(p_image, p_sector * SECTOR + 16);

        /// <summary>Writes a file's bytes in its sectors, the last one marked as the end of the record.</summary>
        private static void Put(byte[] p_image, int p_sector, byte[] p_data)
        {
            int l_count = Count(p_data.Length);
            for (int i = 0; i < l_count; i++)
            {
                Header(p_image, p_sector + i, i == l_count - 1 ? SH_END : SH_DATA);
                Array.Copy(p_data, i * DATA, p_image, (p_sector + i) * SECTOR + 24, Math.Min(DATA, p_data.Length - i * DATA));
            }
        }

        /// <summary>The data bytes of a run of sectors.</summary>
        internal static byte[] Read(string p_image, int p_sector, int p_size)
        {
            byte[] l_image = File.ReadAllBytes(p_image);
            var l_data = new List<byte>();
            for (int i = 0; l_data.Count < p_size; i++)
                l_data.AddRange(l_image.Skip((p_sector + i) * SECTOR + 24).Take(Math.Min(DATA, p_size - l_data.Count)));
            return l_data.ToArray();
        }
    }
}
