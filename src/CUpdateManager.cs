/*
 * Replaces files inside a raw disc image in place. It reads the image's directory into memory,
 * keeps a map of free sector runs, chooses where a replacement file's sectors go, writes those
 * sectors with their headers, and patches every table that records the file's sector and size.
 * UpdateFile drives the flow: ReadFileInformations gets the old location, CalculateFragmentation
 * loads or rebuilds the free map, CalculateLocation picks the new sector and resizes the image, an
 * UpdateFAT_* method patches the lookup table inside a container file, WriteFileInformations
 * patches the directory record, and CreateSector with InsertSector writes the data. Patching a
 * container calls UpdateFile again for that container, so one update can cascade through several
 * files. The free map lives in the .frg file, which UpdateFile reloads on each call and which
 * CalculateFragmentation and CalculateLocation write back.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.GZip;


namespace soldier
{
    /// <summary>
    /// Each instance is bound to one image path and one .frg path. The folder list is read once at
    /// construction; WriteFileInformations keeps it in step with later rewrites, while the free map
    /// is reloaded from disk on every UpdateFile call.
    /// </summary>
    public class CUpdateManager
    {
        /// <summary>
        /// This is the first uint of the .frg file. ReadFragmentation returns null when the value
        /// differs, and the caller then rebuilds the map by scanning the whole image.
        /// </summary>
        private const uint FRAG_SIGNATURE = 0x31475246;

        /// <summary>
        /// Supplies the layout sizes used throughout: S_SIZE for a whole sector, H_SIZE for its
        /// header, D_SIZE for its data, B_SIZE for its trailing bytes, PH_SIZE and SH_SIZE for the
        /// header parts, and MAX_DAT_SIZE.
        /// </summary>
        private Properties.Settings m_myParams = new soldier.Properties.Settings();
        /// <summary>
        /// Scratch buffer shared by the container table scans, which read each 4-byte sector field
        /// into it.
        /// </summary>
        private byte[] m_buff = new byte[4];
        /// <summary>
        /// Copied as the first PH_SIZE bytes of every sector that CreateSector builds.
        /// </summary>
        private byte[] m_preHeader = { 0, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0 };
        /// <summary>
        /// Subheader for every sector of a newly built file except the last. These subheader
        /// patterns are compared against header bytes 0x10 to 0x17.
        /// </summary>
        private byte[] m_shData = { 0, 0, 8, 0,   0, 0, 8, 0 };
        /// <summary>
        /// Subheader marking the last sector of a file or directory. ExtractFile(uint) and
        /// InitializeFAT stop reading when they see it.
        /// </summary>
        private byte[] m_shEnd = { 0, 0, 137, 0,   0, 0, 137, 0 };
        /// <summary>
        /// Subheader that InitializeFragmentation treats as a free sector. Any sector whose bytes
        /// 0x10 to 0x17 match it becomes a one-sector free run.
        /// </summary>
        private byte[] m_shVoid = { 0, 0, 32, 0,   0, 0, 32, 0 };
        /// <summary>
        /// Folders from the path entries, each holding the file records parsed from its directory
        /// sectors. FindFile searches them in this order.
        /// </summary>
        private List<StrArbo> m_arbo = new List<StrArbo>();

        private string m_fileIso;
        private string m_fileFrag;
        private string m_fileData;
        /// <summary>
        /// Free-space map: the key is the first free sector and the value is the run length in
        /// sectors. The largest key marks the end of the image, and its value serves as a sentinel
        /// length. Adjacent runs are always merged after a change.
        /// </summary>
        private SortedList<uint, ushort> m_fragmentation;
        /// <summary>
        /// When set, the container table patches, the directory record rewrite and the sector write
        /// are skipped.
        /// </summary>
        private bool m_readOnly;

        public delegate void WriteLogFunc(string p_message, bool p_line, bool p_replace);

        /// <summary>
        /// A static hook shared by all instances. Its default does nothing, so no log output
        /// appears until a caller assigns a handler. The third argument asks the handler to
        /// overwrite the previous message, which the progress updates use.
        /// </summary>
        public static WriteLogFunc WriteLogPrototype = delegate(string p_message, bool p_line, bool p_replace) { return; };

        /// <summary>
        /// Fails early when the image is missing. The map path is derived by swapping the image's
        /// extension for .frg, so image.bin pairs with image.frg in the same folder.
        /// </summary>
        public CUpdateManager(string p_fileIso)
        {
            FileInfo l_file = new FileInfo(p_fileIso);
            if (!l_file.Exists)
                throw new FF7Exception(
                    eErrorCodes.FILE_NOT_FOUND,
                    "The image disk [" + l_file.FullName + "] could not be found!");


            this.m_fileIso = p_fileIso;
            this.m_fileFrag = Path.ChangeExtension(l_file.FullName, ".frg");

            // The directory must be loaded before any lookup, because FindFile and the UpdateFAT_*
            // methods only search m_arbo.
            this.InitializeFAT();
        }

        /// <summary>
        /// Unlike the other constructor, this one skips the existence check, so a missing image
        /// fails inside InitializeFAT when the file is opened.
        /// </summary>
        public CUpdateManager(string p_fileIso, string p_fileFrag)
        {
            this.m_fileIso = p_fileIso;
            this.m_fileFrag = p_fileFrag;

            this.InitializeFAT();
        }

        public void WriteLog(string p_message)
        {
            WriteLogPrototype(p_message, false, false);
        }

        public void WriteLineLog(string p_message)
        {
            WriteLogPrototype(p_message, true, false);
        }

        public void WriteReplaceLog(string p_message)
        {
            WriteLogPrototype(p_message, false, true);
        }

        public void WriteLog(string p_message, bool p_line, bool p_replace)
        {
            WriteLogPrototype(p_message, p_line, p_replace);
        }

        /// <summary>
        /// Returns the first record whose name matches exactly, case-sensitive and without the
        /// version suffix, scanning folders in path-entry order. It throws when no folder has the
        /// name, so callers never receive an empty record.
        /// </summary>
        private StrArboFile FindFile(string p_fileToAdd)
        {
            foreach (StrArbo l_folder in m_arbo)
            {
                int index = l_folder.Files.FindIndex(
                        delegate(StrArboFile pObj) { return pObj.FileName == p_fileToAdd; }
                    );
                if (index >= 0)
                    return l_folder.Files[index];
            }
            throw new FF7Exception("File [" + p_fileToAdd + "] not found in iso [" + m_fileIso + "]!");
        }

        /// <summary>
        /// Reports the starting sector and byte size stored in the in-memory directory record,
        /// which UpdateFile treats as the file's current location.
        /// </summary>
        internal void ReadFileInformations(string p_fichier, out uint p_secteur, out uint p_taille)
        {
            StrArboFile l_file = this.FindFile(p_fichier);

            p_secteur = l_file.FileSector;
            p_taille = l_file.FileSize;
        }

        /// <summary>
        /// Builds the free map by reading the header of every whole sector in the image. It merges
        /// the runs, truncates the image to the end marker, and stores that end sector both little-
        /// and big-endian at byte 0x9368.
        /// </summary>
        private void InitializeFragmentation()
        {
            FileInfo l_iso = new FileInfo(m_fileIso);
            // Integer division drops a trailing partial sector, so it is never scanned and lies
            // past the end marker.
            uint l_chunckNumber = (uint)(l_iso.Length / m_myParams.S_SIZE);
            byte[] l_buff = new byte[m_myParams.H_SIZE];
            
            this.m_fragmentation = new SortedList<uint, ushort>();

            FileStream l_stream = new FileStream(this.m_fileIso, FileMode.Open);

            this.WriteLineLog(String.Format(
                "Initializing fragmentation (may take a moment, be patient!): {0}/{1}",
                0, l_chunckNumber));

            for (uint i = 0; i < l_chunckNumber; i++)
            {
                // Each pass reads only the header and then skips the data and trailing bytes. The
                // next Seek repositions absolutely anyway.
                l_stream.Seek(i * m_myParams.S_SIZE, SeekOrigin.Begin);
                l_stream.Read(l_buff, 0, m_myParams.H_SIZE);
                l_stream.Seek(m_myParams.D_SIZE + m_myParams.B_SIZE, SeekOrigin.Current);

                if (l_buff[0x10] == m_shVoid[0] && l_buff[0x11] == m_shVoid[1] &&
                    l_buff[0x12] == m_shVoid[2] && l_buff[0x13] == m_shVoid[3] &&
                    l_buff[0x14] == m_shVoid[4] && l_buff[0x15] == m_shVoid[5] &&
                    l_buff[0x16] == m_shVoid[6] && l_buff[0x17] == m_shVoid[7])
                {
                    m_fragmentation.Add(i, 1);
                }

                if (i > 0 && (i % 10000) == 0)
                {
                    this.WriteReplaceLog(String.Format(
                        "Initializing fragmentation (may take a moment, be patient!): {0}/{1}",
                        i, l_chunckNumber));
                }
            }
            l_stream.Close();

            this.WriteReplaceLog(String.Format(
                "Initializing fragmentation (may take a moment, be patient!): {0}/{0}",
                l_chunckNumber));
            
            // The end-of-image entry lets a free run that reaches the end merge into it, which
            // moves the end marker down and trims the image below.
            this.m_fragmentation.Add(l_chunckNumber, 777);

            // Merges runs that touch. For example, {100:2, 102:3, 998:2, 1000:777} becomes {100:5,
            // 998:779}, so the image is cut to 998 sectors.
            for (int i = 0; i < m_fragmentation.Keys.Count - 1; i++)
            {
                if ((m_fragmentation.Keys[i] + m_fragmentation.Values[i]) == m_fragmentation.Keys[i + 1])
                {
                    m_fragmentation[m_fragmentation.Keys[i]] =
                        (ushort)(m_fragmentation[m_fragmentation.Keys[i]] + m_fragmentation.Values[i + 1]);
                    m_fragmentation.Remove(m_fragmentation.Keys[i + 1]);
                    // Stays on the same entry after a merge, so a chain of three or more adjacent
                    // runs collapses fully in one pass.
                    i--;
                }
            }

            l_stream = new FileStream(this.m_fileIso, FileMode.Open);
            // Drops every sector from the end marker onward, removing trailing free space.
            l_stream.SetLength(m_fragmentation.Keys[m_fragmentation.Count - 1] * m_myParams.S_SIZE);
            // The count is written little-endian, its bytes are reversed in place, and it is
            // written again big-endian, filling eight consecutive bytes.
            byte[] l_intHeader = BitConverter.GetBytes(m_fragmentation.Keys[m_fragmentation.Count - 1]);
            l_stream.Seek(0x9368, SeekOrigin.Begin);
            l_stream.Write(l_intHeader, 0, 4);
            byte l_tmp = l_intHeader[0];
            l_intHeader[0] = l_intHeader[3];
            l_intHeader[3] = l_tmp;
            l_tmp = l_intHeader[1];
            l_intHeader[1] = l_intHeader[2];
            l_intHeader[2] = l_tmp;
            l_stream.Write(l_intHeader, 0, 4);
            l_stream.Close();
        }

        /// <summary>
        /// Writes the map format that ReadFragmentation expects: the signature, an int count, then
        /// each entry as a 4-byte key and a 2-byte length, all little-endian through BinaryWriter.
        /// </summary>
        private void WriteFragmentation(Stream p_stream)
        {
            BinaryWriter l_writer = new BinaryWriter(p_stream);
            l_writer.Write(FRAG_SIGNATURE);
            l_writer.Write(this.m_fragmentation.Count);
            foreach (KeyValuePair<uint, ushort> l_frag in this.m_fragmentation)
            {
                l_writer.Write(l_frag.Key);
                l_writer.Write(l_frag.Value);
            }
            l_writer.Flush();
        }

        /// <summary>
        /// Returns null for a stream shorter than 8 bytes or with the wrong signature. Otherwise it
        /// trusts the stored count and reads that many key and length pairs.
        /// </summary>
        private SortedList<uint, ushort> ReadFragmentation(Stream p_stream)
        {
            BinaryReader l_reader = new BinaryReader(p_stream);
            if (p_stream.Length < 8 || l_reader.ReadUInt32() != FRAG_SIGNATURE)
                return null;

            int l_count = l_reader.ReadInt32();
            SortedList<uint, ushort> l_res = new SortedList<uint, ushort>();
            for (int i = 0; i < l_count; i++)
                l_res.Add(l_reader.ReadUInt32(), l_reader.ReadUInt16());
            return l_res;
        }

        /// <summary>
        /// Loads the map from the .frg file when the file exists and carries the signature, and
        /// rebuilds it by scanning otherwise. It then writes the result back so the .frg file
        /// reflects this state. UpdateFile calls this before every placement, so nested updates
        /// start from what the outer update persisted.
        /// </summary>
        private void CalculateFragmentation()
        {
            FileInfo l_frag = new FileInfo(m_fileFrag);

            // A scan happens only when nothing is in memory and no .frg file exists. A .frg file
            // with a bad signature leads to a scan through the null check below.
            if (m_fragmentation == null && !l_frag.Exists)
                this.InitializeFragmentation();
            else
            {
                FileStream l_stream = new FileStream(this.m_fileFrag, FileMode.Open);
                this.m_fragmentation = this.ReadFragmentation(l_stream);
                l_stream.Close();

                if (this.m_fragmentation == null)
                    this.InitializeFragmentation();
            }

            // Writes from position 0 over the existing file.
            FileStream l_fileFrags = new FileStream(this.m_fileFrag, FileMode.OpenOrCreate);
            this.WriteFragmentation(l_fileFrags);
            l_fileFrags.Close();
        }

        /// <summary>
        /// Chooses the sector for a file moving from p_secteurInit with p_tailleInit bytes to
        /// p_newTaille bytes, and updates the free map to match. It prefers the smallest free run
        /// that fits, keeps the file in place when it can, and otherwise appends the file at the
        /// image end. When the location or sector count changes, it resizes the image and persists
        /// the map.
        /// </summary>
        private void CalculateLocation(uint p_secteurInit, uint p_tailleInit, out uint p_newSect, uint p_newTaille)
        {
            byte[] l_buff = new byte[4];
            // Sizes are rounded up to whole sectors. With a D_SIZE of 2048, 5000 bytes gives 2
            // plus a remainder, so 3 sectors.
            ushort l_new = (ushort)((p_newTaille / m_myParams.D_SIZE));

            if ((p_newTaille % m_myParams.D_SIZE) != 0)
                l_new++;

            ushort l_init = (ushort)((p_tailleInit / m_myParams.D_SIZE));
            if ((p_tailleInit % m_myParams.D_SIZE) != 0)
                l_init++;

            // The end-of-image marker, which is the largest key in the map.
            uint index = m_fragmentation.Keys[m_fragmentation.Keys.Count - 1];

            // The same sector count fits where the file already is, so the map is untouched apart
            // from the merge pass.
            if (l_new == l_init)
            {
                p_newSect = p_secteurInit;
            }
            else
            {
                // Best fit: a run qualifies if it holds l_new sectors and is no longer than the
                // current pick, so the shortest fitting run wins. Ties go to the later key because
                // of the <= comparison. l_min stays at index when no run beats the sentinel entry.
                uint l_min = index;

                foreach (KeyValuePair<uint, ushort> l_frag in m_fragmentation)
                {
                    if (l_frag.Value >= l_new)
                        if (l_frag.Value <= m_fragmentation[l_min])
                            l_min = l_frag.Key;
                }

                if (l_min != index)
                {
                    p_newSect = l_min;

                    // The old copy ended exactly at the image end. The chosen hole is consumed,
                    // and the end marker slides down by the old sector count instead of the old
                    // area being freed.
                    if ((p_secteurInit + l_init) == index)
                    {
                        m_fragmentation.Remove(l_min);
                        m_fragmentation.Add(index - l_init, m_fragmentation[index]);
                        m_fragmentation.Remove(index);
                        index -= l_init;
                    }
                    else
                    {
                        // The unused tail of the hole stays free, and the old area becomes a new
                        // free run. For example, a 5-sector hole at 300 taking 3 sectors leaves
                        // 303:2, and an old file at 120 with 4 sectors adds 120:4.
                        ushort l_newEnd = (ushort)(m_fragmentation[l_min] - l_new);
                        if (l_newEnd > 0)
                            m_fragmentation.Add(l_min + l_new, l_newEnd);
                        m_fragmentation.Remove(l_min);
                        m_fragmentation.Add(p_secteurInit, l_init);
                    }
                }
                else
                {
                    // No hole fits. A shrinking file, or one sitting at the image end, stays where
                    // it is.
                    if (l_new < l_init || (p_secteurInit + l_init) == index)
                    {
                        p_newSect = p_secteurInit;
                        // Frees the sectors a shrunk file no longer uses, unless they sit at the
                        // end, where moving the marker handles them.
                        if (l_new < l_init && (p_secteurInit + l_init) != index)
                            m_fragmentation.Add(p_newSect + l_new, (ushort)(l_init - l_new));
                        if ((p_secteurInit + l_init) == index)
                        {
                            // Moves the end marker by the size change. A file at 990 with 10
                            // sectors growing to 12 moves the marker from 1000 to 1002.
                            m_fragmentation.Add(index + l_new - l_init, m_fragmentation[index]);
                            m_fragmentation.Remove(index);
                            index += (uint)l_new - (uint)l_init;
                        }
                    }
                    else
                    {
                        // A growing file with no fitting hole goes at the current end. Its old
                        // area is freed, and the end marker moves past the new copy.
                        p_newSect = index;
                        m_fragmentation.Add(p_secteurInit, l_init);
                        m_fragmentation.Add(index + l_new, m_fragmentation[index]);
                        m_fragmentation.Remove(index);
                        index += l_new;
                    }
                }
            }

            // The same merge as in InitializeFragmentation, applied after the entries added above.
            for (int i = 0; i < m_fragmentation.Keys.Count - 1; i++)
            {
                if ((m_fragmentation.Keys[i] + m_fragmentation.Values[i]) == m_fragmentation.Keys[i + 1])
                {
                    m_fragmentation[m_fragmentation.Keys[i]] = 
                        (ushort)(m_fragmentation[m_fragmentation.Keys[i]] + m_fragmentation.Values[i + 1]);
                    m_fragmentation.Remove(m_fragmentation.Keys[i+1]);
                    i--;
                }
            }

            // The image length and the stored end sector change only when the file moves or
            // changes size. The map is then persisted again so the next UpdateFile call reloads
            // it.
            if (p_secteurInit != p_newSect || l_init != l_new)
            {
                FileStream l_file = new FileStream(m_fileIso, FileMode.Open);
                l_file.SetLength(index * m_myParams.S_SIZE);
                l_buff = BitConverter.GetBytes(index);
                l_file.Seek(0x9368, SeekOrigin.Begin);
                l_file.Write(l_buff, 0, 4);
                byte l_tmp = l_buff[0];
                l_buff[0] = l_buff[3];
                l_buff[3] = l_tmp;
                l_tmp = l_buff[1];
                l_buff[1] = l_buff[2];
                l_buff[2] = l_tmp;
                l_file.Write(l_buff, 0, 4);
                l_file.Close();
                
                l_file = new FileStream(m_fileFrag, FileMode.OpenOrCreate);
                this.WriteFragmentation(l_file);
                l_file.Close();
            }
        }

        /// <summary>
        /// Patches the file's directory record in the image. Bytes 2 to 9 get the sector and bytes
        /// 10 to 17 get the size, each written little-endian and then big-endian. The in-memory
        /// record is then updated so later lookups return the new values.
        /// </summary>
        private void WriteFileInformations(string p_fichier, uint p_secteur, uint p_taille)
        {
            byte[] l_buff = new byte[4];

            StrArboFile file = FindFile(p_fichier);

            FileStream l_stream = new FileStream(this.m_fileIso, FileMode.Open);

            // FileRecordLocation is the absolute image offset of the record's length byte,
            // captured by InitializeFAT.
            l_stream.Seek(file.FileRecordLocation + 2, SeekOrigin.Begin);
            l_buff = BitConverter.GetBytes(p_secteur);
            l_stream.Write(l_buff, 0, 4);

            byte l_tmp = l_buff[0];
            l_buff[0] = l_buff[3];
            l_buff[3] = l_tmp;
            l_tmp = l_buff[1];
            l_buff[1] = l_buff[2];
            l_buff[2] = l_tmp;
            l_stream.Write(l_buff, 0, 4);

            l_buff = BitConverter.GetBytes(p_taille);
            l_stream.Write(l_buff, 0, 4);

            l_tmp = l_buff[0];
            l_buff[0] = l_buff[3];
            l_buff[3] = l_tmp;
            l_tmp = l_buff[1];
            l_buff[1] = l_buff[2];
            l_buff[2] = l_tmp;
            l_stream.Write(l_buff, 0, 4);

            l_stream.Close();

            // L'arborescence en mémoire suit l'enregistrement du disque
            foreach (StrArbo l_folder in m_arbo)
            {
                // Matches on record location rather than name, so the slot is found even if
                // another folder holds an entry with the same name.
                int l_index = l_folder.Files.FindIndex(pObj => pObj.FileRecordLocation == file.FileRecordLocation);
                if (l_index >= 0)
                {
                    file.FileSector = p_secteur;
                    file.FileSize = p_taille;
                    l_folder.Files[l_index] = file;
                }
            }
        }

        /// <summary>
        /// Packs a value from 0 to 99 as two decimal digits in one byte, so 25 becomes 2*16+5,
        /// which is 0x25.
        /// </summary>
        private byte Dec2Hex(byte p_dec)
        {
            return (byte)(((p_dec / 10) * 16) + (p_dec % 10));
        }

        /// <summary>
        /// The inverse of Dec2Hex: 0x25 (37) becomes 3*10-10+... more simply 2*10+5, which is 25.
        /// </summary>
        private byte Hex2Dec(byte p_hex)
        {
            return (byte)(((p_hex / 16) * 10) + (p_hex % 16));
        }

        /// <summary>
        /// Builds the 4-byte address field for sector p_number from packed decimal digits. Byte 0
        /// counts units of 75*60, byte 1 counts units of 75, byte 2 holds the remainder (all after
        /// adding 150), and byte 3 is always 0x02. Sector 100 gives 00 03 25 02, and sector 5000
        /// gives 01 08 50 02.
        /// </summary>
        private byte[] Int2Header(int p_number)
        {
            byte[] l_res = new byte[4];

            // Below 4350, adding 150 keeps the total under 4500, so byte 0 is 0 and byte 1 equals
            // n/75+2. This matches the general branch below.
            if (p_number < 4350)
            {
                l_res[0] = Dec2Hex(0);
                l_res[1] = Dec2Hex(
                    (byte)(((p_number) / 75) + 2)
                    );
                l_res[2] = Dec2Hex(
                    (byte)(p_number - (75 * ((Hex2Dec(l_res[1]) - 2))))
                    );
                l_res[3] = Dec2Hex(2);
            }
            else
            {
                // Example: 5000+150 = 5150. 5150/4500 = 1, the remainder 650/75 = 8, and 650-600 =
                // 50.
                l_res[0] = Dec2Hex(
                    (byte)((p_number + 150) / (75 * 60))
                    );
                l_res[1] = Dec2Hex(
                    (byte)((p_number + 150 - (Hex2Dec(l_res[0]) * 75*60)) / 75));
                l_res[2] = Dec2Hex(
                    (byte)(p_number + 150 - (Hex2Dec(l_res[0]) * 75 * 60) - Hex2Dec(l_res[1]) * 75));
                l_res[3] = Dec2Hex(2);
            }
            return l_res;
        }

        /// <summary>
        /// Turns a file's bytes into whole sectors numbered from p_sector. Each sector holds the
        /// pre-header, the Int2Header address, a subheader (the data pattern except the end pattern
        /// on the last sector), D_SIZE data bytes and B_SIZE zero bytes. These parts must add up to
        /// S_SIZE, or InsertSector rejects the result.
        /// </summary>
        private byte[] CreateSector(byte[] p_file, int p_sector)
        {
            byte[] l_header = new byte[4];
            byte[] l_data = new byte[m_myParams.D_SIZE];
            byte[] l_void = new byte[m_myParams.B_SIZE];
            MemoryStream l_input = new MemoryStream(p_file);
            // Example with D_SIZE 2048: 5000 bytes gives 2 full chunks plus a 904-byte final
            // chunk, so 3 sectors. An exact 4096 gives 2 sectors whose last chunk is full.
            int l_chunkCount = (int)(l_input.Length / m_myParams.D_SIZE);
            int l_finalDataSize = (int)(l_input.Length % m_myParams.D_SIZE);
            if (l_finalDataSize != 0) l_chunkCount = l_chunkCount + 1;
            if (l_finalDataSize == 0) l_finalDataSize = m_myParams.D_SIZE;
            MemoryStream l_res = new MemoryStream();
            int l_read;

            // Every sector but the last is a full data sector. The last one is written separately
            // below so it can carry the end subheader.
            for (int i = 0; i < l_chunkCount - 1; i++)
            {
                l_res.Write(m_preHeader, 0, m_myParams.PH_SIZE);
                l_header = this.Int2Header(p_sector + i);
                l_res.Write(l_header, 0, 4);
                l_res.Write(m_shData, 0, m_myParams.SH_SIZE);
                l_read = l_input.Read(l_data, 0, m_myParams.D_SIZE);
                if (l_read != m_myParams.D_SIZE) throw new FF7Exception("Error reading");
                l_res.Write(l_data, 0, m_myParams.D_SIZE);
                l_res.Write(l_void, 0, m_myParams.B_SIZE);
            }
            
            l_res.Write(m_preHeader, 0, m_myParams.PH_SIZE);
            l_header = this.Int2Header(p_sector + l_chunkCount - 1);
            l_res.Write(l_header, 0, 4);
            l_res.Write(m_shEnd, 0, m_myParams.SH_SIZE);
            l_read = l_input.Read(l_data, 0, l_finalDataSize);
            // An empty buffer ends up here, because the final chunk expects D_SIZE bytes and reads
            // none, so it throws.
            if (l_read != l_finalDataSize) throw new FF7Exception("Error reading");
            l_res.Write(l_data, 0, l_finalDataSize);
            // Zero-pads the final chunk so every sector keeps its full length.
            for (int i = l_finalDataSize; i < m_myParams.D_SIZE; i++)
            {
                l_res.WriteByte(0x00);
            }
            l_res.Write(l_void, 0, m_myParams.B_SIZE);

            // Trimming Capacity to Length makes GetBuffer return an array holding exactly the
            // sectors written.
            l_res.Capacity = (int)l_res.Length;
            
            l_input.Close();
            l_res.Close();

            return l_res.GetBuffer();
        }

        /// <summary>
        /// Overwrites whole sectors in the image, starting at p_sector. The input must be a
        /// multiple of S_SIZE, and writing past the current end extends the file.
        /// </summary>
        private void InsertSector(string p_iso, byte[] p_sectors, uint p_sector)
        {
            byte[] l_chunk = new byte[m_myParams.S_SIZE];
            MemoryStream l_input = new MemoryStream(p_sectors);
            FileStream l_iso = new FileStream(p_iso, FileMode.Open);

            if ((l_input.Length % m_myParams.S_SIZE) != 0)
            {
                l_input.Close();
                l_iso.Close();
                throw new FF7Exception("File strange !");
            }
            
            l_iso.Seek(p_sector * m_myParams.S_SIZE, SeekOrigin.Begin);

            int l_chunkCount = (int)l_input.Length / m_myParams.S_SIZE;

            for (int i = 0; i < l_chunkCount; i++)
            {
                l_input.Read(l_chunk, 0, m_myParams.S_SIZE);
                l_iso.Write(l_chunk, 0, m_myParams.S_SIZE);
            }

            l_input.Close();
            l_iso.Close();
        }

        /// <summary>
        /// Reassembles p_taille bytes of a file that starts at p_secteur. For each sector it skips
        /// the H_SIZE header and the B_SIZE trailer and keeps only the data. The last sector
        /// contributes just the remainder, so 5000 bytes with D_SIZE 2048 reads 2048, 2048 and 904.
        /// </summary>
        internal byte[] ExtractFile(uint p_secteur, uint p_taille)
        {
            byte[] l_buff = new byte[m_myParams.D_SIZE];
            MemoryStream l_mem = new MemoryStream();
            FileStream l_stream = new FileStream(m_fileIso, FileMode.Open);
            int l_read;

            ushort l_nbSect = (ushort)((p_taille / m_myParams.D_SIZE));
            if ((p_taille % m_myParams.D_SIZE) != 0)
                l_nbSect++;

            l_stream.Seek(p_secteur * m_myParams.S_SIZE, SeekOrigin.Begin);
            
            int i;
            for (i = 0; i < (l_nbSect - 1); i++)
            {
                l_stream.Seek(m_myParams.H_SIZE, SeekOrigin.Current);
                l_read = l_stream.Read(l_buff, 0, m_myParams.D_SIZE);
                l_mem.Write(l_buff, 0, l_read);
                l_stream.Seek(m_myParams.B_SIZE, SeekOrigin.Current);
            }
            l_stream.Seek(m_myParams.H_SIZE, SeekOrigin.Current);
            l_read = l_stream.Read(l_buff, 0, (int)(p_taille % m_myParams.D_SIZE == 0 ? m_myParams.D_SIZE : p_taille % m_myParams.D_SIZE));
            l_mem.Write(l_buff, 0, l_read);
            l_stream.Seek(m_myParams.B_SIZE, SeekOrigin.Current);

            l_mem.Capacity = (int)l_mem.Length;

            l_stream.Close();
            l_mem.Close();
            return l_mem.GetBuffer();
        }

        /// <summary>
        /// Follows consecutive sectors from p_secteur until one carries the end subheader. It keeps
        /// the full D_SIZE data of each, including the last, so the result is always a whole number
        /// of data chunks.
        /// </summary>
        private byte[] ExtractFile(uint p_secteur)
        {
            byte[] l_buff = new byte[m_myParams.D_SIZE];
            byte[] l_header = new byte[m_myParams.H_SIZE];
            MemoryStream l_mem = new MemoryStream();
            FileStream l_stream = new FileStream(m_fileIso, FileMode.Open);
            int l_read;

            l_stream.Seek(p_secteur * m_myParams.S_SIZE, SeekOrigin.Begin);

            bool l_bEnd = false;

            while (!l_bEnd)
            {
                l_stream.Read(l_header, 0, m_myParams.H_SIZE);

                // On the end sector, the trailing bytes are not skipped because reading stops
                // here.
                if (l_header[0x10] == m_shEnd[0] && l_header[0x11] == m_shEnd[1] &&
                    l_header[0x12] == m_shEnd[2] && l_header[0x13] == m_shEnd[3] &&
                    l_header[0x14] == m_shEnd[4] && l_header[0x15] == m_shEnd[5] &&
                    l_header[0x16] == m_shEnd[6] && l_header[0x17] == m_shEnd[7])
                {
                    l_read = l_stream.Read(l_buff, 0, m_myParams.D_SIZE);
                    l_mem.Write(l_buff, 0, l_read);
                    l_bEnd = true;
                }
                else
                {
                    l_read = l_stream.Read(l_buff, 0, m_myParams.D_SIZE);
                    l_mem.Write(l_buff, 0, l_read);
                    l_stream.Seek(m_myParams.B_SIZE, SeekOrigin.Current);
                }
            }
            
            l_mem.Capacity = (int)l_mem.Length;

            l_stream.Close();
            l_mem.Close();
            return l_mem.GetBuffer();
        }

        /// <summary>
        /// Patches the sector and size entry for the file that starts at p_secteurInit in the table
        /// held by the file at sector 24, then writes that file back through UpdateFile. The table
        /// offset depends on the name of that file, and unknown names are refused.
        /// </summary>
        private void UpdateFAT_Init(uint p_secteurInit, uint p_tailleInit, uint p_newSect, uint p_newTaille)
        {
            StrArboFile l_init = new StrArboFile();
            bool l_found = false;

            foreach (StrArbo l_folder in this.m_arbo)
            {
                // The first record in folder order that starts at sector 24 is taken as the table
                // holder.
                int index = l_folder.Files.FindIndex(
                        delegate(StrArboFile pObj) { return pObj.FileSector == 24; }
                    );
                if (index >= 0)
                {
                    l_init = l_folder.Files[index];
                    l_found = true;
                    break;
                }
            }
            if (!l_found) throw new FF7Exception("File not found in iso [" + this.m_fileIso + "]!");
            
            uint l_initSect = l_init.FileSector;
            uint l_initSize = l_init.FileSize;
            byte[] l_initBuf = this.ExtractFile(l_initSect, l_initSize);
            MemoryStream l_file = new MemoryStream(l_initBuf);

            switch (l_init.FileName)
            {
                case "SCES_008.68":
                    l_file.Seek(0x393F8, SeekOrigin.Begin);
                    break;

                case "SLPS_007.00":
                    l_file.Seek(0x3929C, SeekOrigin.Begin);
                    break;

                case "SCUS_941.63":
                    l_file.Seek(0x394FC, SeekOrigin.Begin);
                    break;

                default:
                    throw new FF7Exception("Not supported file [" + l_init.FileName + "]! Send me mail with this file and I'll update the program.");
            }

            byte[] l_data = new byte[4];
            uint l_sect;
            // Entries are 8-byte pairs: a 4-byte sector followed by a 4-byte size. Only the sector
            // is compared, and reading the whole pair before testing leaves the stream just past
            // the match.
            do
            {
                l_file.Read(l_data, 0, 4);
                l_sect = BitConverter.ToUInt32(l_data, 0);
                l_file.Seek(4, SeekOrigin.Current);
                // This value ends the table, so reaching it means the sector is not listed.
                if (l_sect == 0x414D4159)
                {
                    l_file.Close();
                    throw new FF7Exception("File not found in [" + l_init.FileName + "]!");
                }
            } while (l_sect != p_secteurInit);

            // Steps back to the start of the matched pair so the new sector and size overwrite it.
            l_file.Seek(-8, SeekOrigin.Current);
            if (!this.m_readOnly)
            {
                l_file.Write(BitConverter.GetBytes(p_newSect), 0, 4);
                l_file.Write(BitConverter.GetBytes(p_newTaille), 0, 4);
            }
            l_file.Close();

            // Writes the patched buffer back as a normal file update. That file matches no
            // dispatch branch in UpdateFile, so the cascade ends there.
            this.UpdateFile(l_init.FileName, l_file.ToArray());
        }

        /// <summary>
        /// Same scan and patch as UpdateFAT_Init, but it supports only one holder name, a zero
        /// sector ends the table, and the size is stored rounded up to whole sectors.
        /// </summary>
        private void UpdateFAT_MNU(uint p_secteurInit, uint p_tailleInit, uint p_newSect, uint p_newTaille)
        {
            StrArboFile l_init = new StrArboFile();
            bool l_found = false;

            foreach (StrArbo l_folder in this.m_arbo)
            {
                int index = l_folder.Files.FindIndex(
                        delegate(StrArboFile pObj) { return pObj.FileSector == 24; }
                    );
                if (index >= 0)
                {
                    l_init = l_folder.Files[index];
                    l_found = true;
                    break;
                }
            }
            if (!l_found) throw new FF7Exception("File not found in iso [" + this.m_fileIso + "]!");

            uint l_initSect = l_init.FileSector;
            uint l_initSize = l_init.FileSize;
            byte[] l_initBuf = this.ExtractFile(l_initSect, l_initSize);
            MemoryStream l_file = new MemoryStream(l_initBuf);

            switch (l_init.FileName)
            {
                case "SCES_008.68":
                    l_file.Seek(0x39664, SeekOrigin.Begin);
                    break;
                default:
                    throw new FF7Exception("Not supported file [" + l_init.FileName + "]! Send me mail with this file and I'll update the program.");
            }

            byte[] l_data = new byte[4];
            uint l_sect;
            do
            {
                l_file.Read(l_data, 0, 4);
                l_sect = BitConverter.ToUInt32(l_data, 0);
                l_file.Seek(4, SeekOrigin.Current);
                if (l_sect == 0x0)
                {
                    l_file.Close();
                    throw new FF7Exception("File not found in [" + l_init.FileName + "]!");
                }
            } while (l_sect != p_secteurInit);
            
            l_file.Seek(-8, SeekOrigin.Current);
            if (!this.m_readOnly)
            {
                l_file.Write(BitConverter.GetBytes(p_newSect), 0, 4);
                // Example with D_SIZE 2048: 5000 bytes is stored as 3*2048, which is 6144.
                l_file.Write(BitConverter.GetBytes(
                    (uint)(m_myParams.D_SIZE * Math.Ceiling((double)p_newTaille / m_myParams.D_SIZE))
                ), 0, 4);
            }
            l_file.Close();

            this.UpdateFile(l_init.FileName, l_file.ToArray());
        }
        
        /// <summary>
        /// Patches the pair for p_secteurInit in the table inside YAMADA.BIN, scanning 8-byte pairs
        /// from offset 0 until the end of the buffer. It then writes YAMADA.BIN back through
        /// UpdateFile, which dispatches no further.
        /// </summary>
        private void UpdateFAT_Yamada(uint p_secteurInit, uint p_tailleInit, uint p_newSect, uint p_newTaille)
        {
            StrArboFile l_yamada = this.FindFile("YAMADA.BIN");

            uint l_yamadaSect = l_yamada.FileSector;
            uint l_yamadaSize = l_yamada.FileSize;
            byte[] l_yamadaBuf = this.ExtractFile(l_yamadaSect, l_yamadaSize);
            MemoryStream l_file = new MemoryStream(l_yamadaBuf);

            byte[] l_data = new byte[4];
            uint l_sect;
            do
            {
                l_file.Read(l_data, 0, 4);
                l_sect = BitConverter.ToUInt32(l_data, 0);
                l_file.Seek(4, SeekOrigin.Current);
                if (l_file.Position >= l_file.Length)
                {
                    l_file.Close();
                    throw new FF7Exception("File not found in [" + l_yamada.FileName + "]!");
                }
            } while (l_sect != p_secteurInit);

            l_file.Seek(-8, SeekOrigin.Current);
            if (!this.m_readOnly)
            {
                l_file.Write(BitConverter.GetBytes(p_newSect), 0, 4);
                l_file.Write(BitConverter.GetBytes(p_newTaille), 0, 4);
            }
            l_file.Close();

            this.UpdateFile("YAMADA.BIN", l_file.ToArray());
        }

	/// <summary>
	/// Patches a sector table that sits inside gzip data. BATTLE.X is an 8-byte header whose first
	/// 4 bytes give the unpacked length, followed by a gzip stream. The method unpacks it, searches
	/// fixed windows for the pair, recompresses at level 9, puts the original header back, and
	/// saves it through UpdateFile. That call patches YAMADA.BIN in turn.
	/// </summary>
	private void UpdateFAT_Battle(uint p_secteurInit, uint p_tailleInit, uint p_newSect, uint p_newTaille)
        {
            byte[] l_header = new byte[8];
            StrArboFile l_battle = this.FindFile("BATTLE.X");

            uint l_battleSect = l_battle.FileSector;
            uint l_battleSize = l_battle.FileSize;
            byte[] l_battleBuf = this.ExtractFile(l_battleSect, l_battleSize);
            MemoryStream l_file = new MemoryStream();
            l_file.Write(l_battleBuf, 0, (int)l_battleSize);
            l_file.Seek(0, SeekOrigin.Begin);
            l_file.Read(l_header, 0, 8);
            // The buffer for the unpacked data is sized from this header field.
            long l_originalSize = BitConverter.ToInt32(l_header, 0);
            byte[] l_tmp = new byte[l_battleSize - 8];
            l_file.Read(l_tmp, 0, l_tmp.Length);
            MemoryStream l_fileZip = new MemoryStream();
            l_fileZip.Write(l_tmp, 0, l_tmp.Length);
            l_file.Close();

            MemoryStream l_fileUnzip = new MemoryStream();
            GZipInputStream l_gStream = new GZipInputStream(l_fileZip);
            l_fileZip.Seek(0, SeekOrigin.Begin);
            l_tmp = new byte[l_originalSize];
            l_gStream.Read(l_tmp, 0, l_tmp.Length);
            l_fileUnzip = new MemoryStream(l_tmp);
            l_gStream.Close();
            
            // Each start offset begins a search window. l_search grows by 4 for each 8-byte pair,
            // so the limit of 4432 allows up to 1108 pairs per window. The first window holding
            // the sector wins.
            long[] l_mapsSearchs = new long[] { 294224, 294244, 295804 };
            int l_search = 0;
            uint l_sect = 0;
            foreach (long l_mapAddress in l_mapsSearchs)
            {
                l_fileUnzip.Seek(l_mapAddress, SeekOrigin.Begin);
                l_search = 0;
                do
                {
                    l_fileUnzip.Read(m_buff, 0, 4);
                    l_sect = BitConverter.ToUInt32(m_buff, 0);
                    l_fileUnzip.Seek(4, SeekOrigin.Current);
                    l_search += 4;
                } while (l_sect != p_secteurInit && l_search < 4432);
                if (l_sect == p_secteurInit)
                    break;
            }
            if (l_sect != p_secteurInit)
            {
                l_fileUnzip.Close();
                throw new FF7Exception("File not found in BATTLE.X !");
            }

	    // The header is kept unchanged while the compressed length changes. In read-only mode
	    // l_fileZip still holds the original compressed bytes, so the same content is written
	    // back.
	    if (!this.m_readOnly)
            {
                l_fileUnzip.Seek(-8, SeekOrigin.Current);
                l_fileUnzip.Write(BitConverter.GetBytes(p_newSect), 0, 4);
                l_fileUnzip.Write(BitConverter.GetBytes(p_newTaille), 0, 4);
                l_fileZip = new MemoryStream();
                GZipOutputStream l_zStream = new GZipOutputStream(l_fileZip);
                l_zStream.SetLevel(9);
                l_zStream.Write(l_fileUnzip.ToArray(), 0, l_fileUnzip.ToArray().Length);
                l_zStream.Finish();
                l_fileZip.Capacity = (int)l_fileZip.Length;
                l_zStream.Close();
            }

            uint l_count = (uint)l_fileZip.ToArray().Length; 
            l_file = new MemoryStream();
            l_file.Write(l_header, 0, 8);          
            l_file.Write(l_fileZip.ToArray(), 0, (int)l_count);

            this.UpdateFile("BATTLE.X", l_file.ToArray());
        }

        /// <summary>
        /// The same unpack, patch and repack as UpdateFAT_Battle, applied to FIELD.BIN with its own
        /// windows. The limit of 19260 allows up to 4815 pairs per window. Saving FIELD.BIN goes
        /// through UpdateFile, which then patches the table in the sector-24 file.
        /// </summary>
        private void UpdateFAT_Field(uint p_secteurInit, uint p_tailleInit, uint p_newSect, uint p_newTaille)
        {
            byte[] l_header = new byte[8];
            StrArboFile l_field = this.FindFile("FIELD.BIN");

            uint l_fieldSect = l_field.FileSector;
            uint l_fieldSize = l_field.FileSize;
            byte[] l_fieldBuf = this.ExtractFile(l_fieldSect, l_fieldSize);
            MemoryStream l_file = new MemoryStream();
            l_file.Write(l_fieldBuf, 0, (int)l_fieldSize);
            l_file.Seek(0, SeekOrigin.Begin);
            l_file.Read(l_header, 0, 8);
            long l_originalSize = BitConverter.ToInt32(l_header, 0);
            byte[] l_tmp = new byte[l_fieldSize - 8];
            l_file.Read(l_tmp, 0, l_tmp.Length);
            MemoryStream l_fileZip = new MemoryStream();
            l_fileZip.Write(l_tmp, 0, l_tmp.Length);
            l_file.Close();

            MemoryStream l_fileUnzip = new MemoryStream();
            GZipInputStream l_gStream = new GZipInputStream(l_fileZip);
            l_fileZip.Seek(0, SeekOrigin.Begin);
            l_tmp = new byte[l_originalSize];
            l_gStream.Read(l_tmp, 0, l_tmp.Length);
            l_fileUnzip = new MemoryStream(l_tmp);
            l_gStream.Close();

            long[] l_mapsSearchs = new long[] { 197208, 236936, 239032 };
            int l_search = 0;
            uint l_sect = 0;
            foreach (long l_mapAddress in l_mapsSearchs)
            {
                l_fileUnzip.Seek(l_mapAddress, SeekOrigin.Begin);
                l_search = 0;
                do
                {
                    l_fileUnzip.Read(m_buff, 0, 4);
                    l_sect = BitConverter.ToUInt32(m_buff, 0);
                    l_fileUnzip.Seek(4, SeekOrigin.Current);
                    l_search += 4;
                } while (l_sect != p_secteurInit && l_search < 19260);
                if (l_sect == p_secteurInit)
                    break;
            }
            if (l_sect != p_secteurInit)
            {
                l_fileUnzip.Close();
                throw new FF7Exception("File not found in FIELD.BIN !");
            }

            if (!this.m_readOnly)
            {
                l_fileUnzip.Seek(-8, SeekOrigin.Current);
                l_fileUnzip.Write(BitConverter.GetBytes(p_newSect), 0, 4);
                l_fileUnzip.Write(BitConverter.GetBytes(p_newTaille), 0, 4);
                l_fileZip = new MemoryStream();
                GZipOutputStream l_zStream = new GZipOutputStream(l_fileZip);
                l_zStream.SetLevel(9);
                l_zStream.Write(l_fileUnzip.ToArray(), 0, l_fileUnzip.ToArray().Length);
                l_zStream.Finish();
                l_fileZip.Capacity = (int)l_fileZip.Length;
                l_zStream.Close();
            }

            uint l_count = (uint)l_fileZip.ToArray().Length; 
            l_file = new MemoryStream();
            l_file.Write(l_header, 0, 8);          
            l_file.Write(l_fileZip.ToArray(), 0, (int)l_count);

            this.UpdateFile("FIELD.BIN", l_file.ToArray());
        }

        /// <summary>
        /// The same unpack, patch and repack as UpdateFAT_Battle, applied to WORLD.BIN. Each window
        /// allows only 84 pairs (336/4). Saving WORLD.BIN then patches the sector-24 file through
        /// UpdateFile.
        /// </summary>
        private void UpdateFAT_World(uint p_secteurInit, uint p_tailleInit, uint p_newSect, uint p_newTaille)
        {
            byte[] l_header = new byte[8];
            StrArboFile l_world = this.FindFile("WORLD.BIN");

            uint l_worldSect = l_world.FileSector;
            uint l_worldSize = l_world.FileSize;
            byte[] l_worldBuf = this.ExtractFile(l_worldSect, l_worldSize);
            MemoryStream l_file = new MemoryStream();
            l_file.Write(l_worldBuf, 0, (int)l_worldSize);
            l_file.Seek(0, SeekOrigin.Begin);
            l_file.Read(l_header, 0, 8);
            long l_originalSize = BitConverter.ToInt32(l_header, 0);
            byte[] l_tmp = new byte[l_worldSize - 8];
            l_file.Read(l_tmp, 0, l_tmp.Length);
            MemoryStream l_fileZip = new MemoryStream();
            l_fileZip.Write(l_tmp, 0, l_tmp.Length);
            l_file.Close();

            MemoryStream l_fileUnzip = new MemoryStream();
            GZipInputStream l_gStream = new GZipInputStream(l_fileZip);
            l_fileZip.Seek(0, SeekOrigin.Begin);
            l_tmp = new byte[l_originalSize];
            l_gStream.Read(l_tmp, 0, l_tmp.Length);
            l_fileUnzip = new MemoryStream(l_tmp);
            l_gStream.Close();

            long[] l_mapsSearchs = new long[] { 158244, 160680, 160740 };
            int l_search = 0;
            uint l_sect = 0;
            foreach (long l_mapAddress in l_mapsSearchs)
            {
                l_fileUnzip.Seek(l_mapAddress, SeekOrigin.Begin);
                l_search = 0;
                do
                {
                    l_fileUnzip.Read(m_buff, 0, 4);
                    l_sect = BitConverter.ToUInt32(m_buff, 0);
                    l_fileUnzip.Seek(4, SeekOrigin.Current);
                    l_search += 4;
                } while (l_sect != p_secteurInit && l_search < 336);
                if (l_sect == p_secteurInit)
                    break;
            }
            if (l_sect != p_secteurInit)
            {
                l_fileUnzip.Close();
                throw new FF7Exception("File not found in WORLD.BIN !");
            }

            if (!this.m_readOnly)
            {
                l_fileUnzip.Seek(-8, SeekOrigin.Current);
                l_fileUnzip.Write(BitConverter.GetBytes(p_newSect), 0, 4);
                l_fileUnzip.Write(BitConverter.GetBytes(p_newTaille), 0, 4);
                l_fileZip = new MemoryStream();
                GZipOutputStream l_zStream = new GZipOutputStream(l_fileZip);
                l_zStream.SetLevel(9);
                l_zStream.Write(l_fileUnzip.ToArray(), 0, l_fileUnzip.ToArray().Length);
                l_zStream.Finish();
                l_fileZip.Capacity = (int)l_fileZip.Length;
                l_zStream.Close();
            }

            uint l_count = (uint)l_fileZip.ToArray().Length; 
            l_file = new MemoryStream();
            l_file.Write(l_header, 0, 8);          
            l_file.Write(l_fileZip.ToArray(), 0, (int)l_count);

            this.UpdateFile("WORLD.BIN", l_file.ToArray());
        }

        /// <summary>
        /// Builds m_arbo in two passes. The first reads path entries starting at sector 18 to get
        /// each folder's first sector. The second walks each folder's directory sectors and
        /// collects file records with their sector, size, name and absolute record offset.
        /// </summary>
        private void InitializeFAT()
        {
            byte[] l_lbuff = new byte[4];
            string l_name = "";
            byte[] l_chunk = new byte[m_myParams.H_SIZE];
            uint l_folderSector;

            // The entries can span several sectors, so ExtractFile(uint) follows them until the
            // end subheader.
            MemoryStream l_root = new MemoryStream(this.ExtractFile(18));

            // Each entry holds a name-length byte, one skipped byte, a 4-byte little-endian first
            // sector, two skipped bytes, the name, and a pad byte when the length is odd. A zero
            // length, or -1 at the end of the stream, stops the loop.
            int l_nameLength = l_root.ReadByte();
            while (l_nameLength > 0)
            {
                l_root.Seek(1, SeekOrigin.Current);
                l_root.Read(l_lbuff, 0, 4);
                l_folderSector = BitConverter.ToUInt32(l_lbuff, 0);
                l_root.Seek(2, SeekOrigin.Current);
                l_name = "";

                for (int i = 0; i < l_nameLength; i++)
                {
                    l_name = l_name + Convert.ToChar(l_root.ReadByte());
                }
                // An entry whose name is one byte long is named ROOT here.
                if (l_nameLength == 1) l_name = "ROOT";

                if ((l_nameLength % 2) != 0)
                    l_root.Seek(1, SeekOrigin.Current);

                StrArbo l_folder = new StrArbo();

                l_folder.FolderName = l_name;
                l_folder.FolderSector = l_folderSector;
                m_arbo.Add(l_folder);

                l_nameLength = l_root.ReadByte();
            }

            FileStream l_iso = new FileStream(m_fileIso, FileMode.Open);

            for (int i = 0; i < m_arbo.Count; i++)
            {
                m_arbo[i].Files = new List<StrArboFile>();
                bool l_lastSector = false;
                int l_sect = 0;

                while (!l_lastSector)
                {
                    // Folder sectors are read one after another. The end subheader is checked
                    // before parsing, so the flagged sector is still parsed and then ends the
                    // loop.
                    l_iso.Seek((m_arbo[i].FolderSector + l_sect) * m_myParams.S_SIZE, SeekOrigin.Begin);
                    l_iso.Read(l_chunk, 0, m_myParams.H_SIZE);

                    if (l_chunk[0x10] == m_shEnd[0] && l_chunk[0x11] == m_shEnd[1] &&
                        l_chunk[0x12] == m_shEnd[2] && l_chunk[0x13] == m_shEnd[3] &&
                        l_chunk[0x14] == m_shEnd[4] && l_chunk[0x15] == m_shEnd[5] &&
                        l_chunk[0x16] == m_shEnd[6] && l_chunk[0x17] == m_shEnd[7])
                    { l_lastSector = true; }

                    // After the header read the stream sits at the start of the data area. A zero
                    // record length means no more records in this sector.
                    byte l_length = (byte)l_iso.ReadByte();
                    while (l_length > 0)
                    {
                        StrArboFile l_file = new StrArboFile();
                        // Position is one past the length byte just read, so subtracting 1 gives
                        // the record's start. WriteFileInformations later adds 2 to this offset to
                        // reach the sector field.
                        l_file.FileRecordLocation = (uint)l_iso.Position - 1;
                        l_iso.Seek(1, SeekOrigin.Current);
                        l_iso.Read(l_lbuff, 0, 4);
                        l_file.FileSector = BitConverter.ToUInt32(l_lbuff, 0);
                        l_iso.Seek(4, SeekOrigin.Current);
                        l_iso.Read(l_lbuff, 0, 4);
                        l_file.FileSize = BitConverter.ToUInt32(l_lbuff, 0);
                        // From byte 14 of the record, skipping 18 bytes reaches the name length at
                        // byte 32.
                        l_iso.Seek(18, SeekOrigin.Current);
                        l_nameLength = l_iso.ReadByte();
                        l_name = "";
                        for (int j = 0; j < l_nameLength; j++)
                        {
                            l_name = l_name + Convert.ToChar(l_iso.ReadByte());
                        }

                        // Removes the ';' and the one character after it, so a name ending in ";1"
                        // is stored without the suffix. FindFile relies on this form.
                        if (l_name.LastIndexOf(';') > 0)
                            l_name = l_name.Remove(l_name.LastIndexOf(';'), 2);

                        if ((l_nameLength % 2) != 0)
                            l_iso.Seek(1, SeekOrigin.Current);

                        l_file.FileName = l_name;
                        m_arbo[i].Files.Add(l_file);

                        // Jumps to the next record using the length byte, so any padding or
                        // trailing fields are skipped correctly.
                        l_iso.Position = l_file.FileRecordLocation + l_length;
                        l_length = (byte)l_iso.ReadByte();
                    }

                    l_sect++;
                }
            }

            l_iso.Close();
        }

        /// <summary>
        /// Loads a file from disk and stores it in the image under its file name, without the
        /// folder path. For a .DAT file that unpacks, the unpacked size must not exceed
        /// MAX_DAT_SIZE. When CFieldManager.Decompress throws, decomp stays 0 and the limit is not
        /// checked.
        /// </summary>
        public bool UpdateFile(string p_fullpath)
        {
            byte[] l_fileContent = File.ReadAllBytes(p_fullpath);

            if (new FileInfo(p_fullpath).Extension == ".DAT")
            {
                long decomp = 0;
                try
                {
                    decomp = CFieldManager.Decompress(l_fileContent).Length;
                }
                catch (FF7Exception)
                {
                    //do nothing, DAT is not compressed
                }
                if (decomp > m_myParams.MAX_DAT_SIZE)
                    throw new FF7Exception(
                        String.Format(
                        "File [{2}] is too big ({0} bytes > {1} bytes MAX), it cannot be used by the game!", 
                        decomp, m_myParams.MAX_DAT_SIZE, p_fullpath)
                        );
            }


            // The byte overload repeats the .DAT size check, so callers that pass bytes directly
            // still get it.
            return this.UpdateFile(new FileInfo(p_fullpath).Name, l_fileContent);
        }

        /// <summary>
        /// Replaces the named file's contents in the image. It returns true only when the file's
        /// starting sector changed.
        /// </summary>
        public bool UpdateFile(string p_fileName, byte[] p_buffer)
        {
            uint l_initSect = 0, l_initSize = 0;
            uint l_newSect = 0, l_newSize = 0;

            if (p_fileName.EndsWith(".DAT"))
            {
                long decomp = 0;
                try
                {
                    decomp = CFieldManager.Decompress(p_buffer).Length;
                }
                catch (FF7Exception)
                {
                    //do nothing, DAT is not compressed
                }
                if (decomp > m_myParams.MAX_DAT_SIZE)
                    throw new FF7Exception(
                        String.Format(
                        "File [{2}] is too big ({0} bytes > {1} bytes MAX), it cannot be used by the game!",
                        decomp, m_myParams.MAX_DAT_SIZE, p_fileName)
                        );
            }

            // Throws when the name is not in the directory, before the map is loaded or anything
            // is written.
            this.ReadFileInformations(p_fileName, out l_initSect, out l_initSize);

            l_newSize = (uint)p_buffer.Length;

            // Reloads the map persisted by any earlier or enclosing update, so the nested calls
            // made by the UpdateFAT_* methods see the space already taken.
            this.CalculateFragmentation();
            this.CalculateLocation(l_initSect, l_initSize, out l_newSect, l_newSize);

            // Chooses which container table lists this file. Field data goes to FIELD.BIN, .BSZ to
            // WORLD.BIN, .LZS to BATTLE.X, the three named binaries to YAMADA.BIN, FIELD.BIN and
            // WORLD.BIN to the sector-24 file, and .MNU to the sector-24 file at another offset.
            // Other files patch no table. The patch runs even when nothing moved, because the new
            // size is always written.
            string l_ext = new FileInfo(p_fileName).Extension.ToUpper();
            if (l_ext == ".DAT" || l_ext == ".BSX" || l_ext == ".BCX" || l_ext == ".MIM")
            {
                this.UpdateFAT_Field(l_initSect, l_initSize, l_newSect, l_newSize);
            }
            else if (l_ext == ".BSZ")
            {
                this.UpdateFAT_World(l_initSect, l_initSize, l_newSect, l_newSize);
            }
	        else if (l_ext == ".LZS")
	        {
	            this.UpdateFAT_Battle(l_initSect, l_initSize, l_newSect, l_newSize);
	        }
            else if (p_fileName.ToUpper() == "WINDOW.BIN" || p_fileName.ToUpper() == "KERNEL.BIN" || p_fileName.ToUpper() == "BATTLE.X")
            {
                this.UpdateFAT_Yamada(l_initSect, l_initSize, l_newSect, l_newSize);
            }
            else if(p_fileName.ToUpper() == "FIELD.BIN" || p_fileName.ToUpper() == "WORLD.BIN")
            {
                this.UpdateFAT_Init(l_initSect, l_initSize, l_newSect, l_newSize);
            }
            else if (l_ext == ".MNU")
            {
                this.UpdateFAT_MNU(l_initSect, l_initSize, l_newSect, l_newSize);
            }

            // The directory record is rewritten only when the sector or byte size differs.
            if (l_newSect != l_initSect || l_newSize != l_initSize)
            {
                if (!this.m_readOnly)
                    this.WriteFileInformations(p_fileName, l_newSect, l_newSize);
            }

            // The sectors are built with addresses for the new location and written even when the
            // location is unchanged.
            byte[] l_sectors = this.CreateSector(p_buffer, (int)l_newSect);
            if (!this.m_readOnly)
                this.InsertSector(this.m_fileIso, l_sectors, l_newSect);
            
            // Looked up after the rewrite, so the checks below see the record's current sector.
            StrArboFile l_file = this.FindFile(p_fileName);

            // Suppresses the message for the sector-24 file and the containers, so only the file
            // the caller asked for is reported during a cascade.
            if (l_file.FileSector != 24 && l_file.FileName != "FIELD.BIN" && 
                l_file.FileName != "YAMADA.BIN" && l_file.FileName != "BATTLE.X" && l_file.FileName != "WORLD.BIN")
            {
                string l_msg = String.Format("File {0} updated", p_fileName);

                // The log reports sizes in sectors, rounded up as in CalculateLocation. For
                // example, a file going from 5000 to 7000 bytes with a D_SIZE of 2048 logs "3 -->
                // 4".
                ushort l_new = (ushort)((l_newSize / m_myParams.D_SIZE));
                if ((l_newSize % m_myParams.D_SIZE) != 0)
                    l_new++;

                ushort l_init = (ushort)((l_initSize / m_myParams.D_SIZE));
                if ((l_initSize % m_myParams.D_SIZE) != 0)
                    l_init++;

                if (l_new == l_init)
                    l_msg += ", same size";
                else
                    l_msg += String.Format(", new size ({0} --> {1})", l_init, l_new);

                if (l_newSect != l_initSect)
                    l_msg += String.Format(" and moved ({0} --> {1})", l_initSect, l_newSect);

                this.WriteLineLog(l_msg);
            }

            return (l_newSect != l_initSect);
        }
    }
}
