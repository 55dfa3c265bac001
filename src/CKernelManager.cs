/*
 * Reads a kernel archive into a list of 27 gzip-decompressed sections, either from a local file or
 * from an ISO image through CUpdateManager, lets callers read and replace the messages of a
 * section as strings, and writes the sections back as a new archive. GetSection walks a section's
 * offset table, expands two-byte back-references and removes battle-text colour padding, then
 * decodes through CResourceManager. SetSection does the reverse: it encodes, adds padding,
 * compresses text sections with CompressMessage and rebuilds the offset table. Reading, replacing
 * and saving all need a prior successful load, tracked by two flags that each load clears first.
 * SaveSections recompresses every section and refuses output whose text sections exceed the
 * configured limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ICSharpCode.SharpZipLib.GZip;
using System.IO;

namespace soldier
{
    public class CKernelManager
    {
        #region Attributes
        /// <summary>
        /// Number of sections LoadSections reads. SaveSections writes whatever m_sections holds,
        /// which after a load is this many, because SetSection only replaces entries.
        /// </summary>
        private const int SECTION_COUNT = 27;
        /// <summary>
        /// Sections from this index on count toward m_sizeSections, and SaveSections caps the third
        /// header field at this value. Together with LAST_DESCRIPTION_SECTION it bounds the range
        /// SetSection compresses.
        /// </summary>
        private const int FIRST_TEXT_SECTION = 9;
        private const int LAST_DESCRIPTION_SECTION = 16;
        /// <summary>
        /// Byte that GetSection reads as the start of a two-byte back-reference: the flag, then a
        /// control byte.
        /// </summary>
        private const byte COMPRESSION_FLAG = 0xF9;
        /// <summary>
        /// Inclusive range of battle-text colour codes; SetSection inserts two COLOR_PADDING bytes
        /// after each one and GetSection drops them again.
        /// </summary>
        private const byte FIRST_COLOR_CODE = 0xEA;
        private const byte LAST_COLOR_CODE = 0xF0;
        private const byte COLOR_PADDING = 0xFF;

        /// <summary>
        /// Supplies END_TEXT, FLG_COMP and MAX_LEN_KERNEL, which encoding, compression and saving
        /// use throughout.
        /// </summary>
        private soldier.Properties.Settings m_myParams;
        private CResourceManager m_res;
        /// <summary>
        /// Path of the last local load, reused by SaveFile.
        /// </summary>
        private FileInfo m_kernelFile;
        /// <summary>
        /// Decompressed section bytes in archive order, indexed by casting eKernelSections to int.
        /// </summary>
        private List<byte[]> m_sections;
        /// <summary>
        /// Set only after a load finishes. Each load clears both flags first, so a failed load
        /// leaves the manager unopened and every section accessor throws.
        /// </summary>
        private bool m_isExtractedFromFile;
        private bool m_isExtractedFromIso;
        /// <summary>
        /// ISO path of the last ISO load, reused by the parameterless SaveFileInIso.
        /// </summary>
        private string m_isoFile;
        /// <summary>
        /// Sum of the uncompressed lengths of the sections from FIRST_TEXT_SECTION on, as computed
        /// by the latest SaveSections; it is zero until the first save.
        /// </summary>
        private int m_sizeSections;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public CKernelManager()
        {
            m_myParams = new soldier.Properties.Settings();
            m_res = new CResourceManager(eAsciiTableData.KERNEL, eAsciiTableRegion.PAL);
            m_sections = new List<byte[]>();
            m_isExtractedFromFile = false;
            m_isExtractedFromIso = false;
        }
        #endregion

        #region Properties
        /// <summary>
        /// This property gets or sets the CResourceManager entity used by this CKernelManager instance.
        /// </summary>
        public CResourceManager ResourceManager
        {
            get
            {
                return m_res;
            }
            set
            {
                m_res = value;
            }
        }
        /// <summary>
        /// This property returns if a KERNEL.BIN file has been extracted.
        /// </summary>
        public bool ExtractedFromFile
        {
            get
            {
                return m_isExtractedFromFile;
            }
        }
        /// <summary>
        /// This property returns if a KERNEL.BIN file has been extracted from an ISO file.
        /// </summary>
        public bool ExtractedFromIso
        {
            get
            {
                return m_isExtractedFromIso;
            }
        }
        /// <summary>
        /// This property gets the Size of the text Sections.
        /// </summary>
        public int SizeSections
        {
            get
            {
                // Reflects only the most recent save; SetSection does not update it.
                return m_sizeSections;
            }
        }
        /// <summary>
        /// This property gets the maximum size of the text Sections.
        /// </summary>
        public int MaxSize
        {
            get
            {
                // The limit SaveSections enforces on SizeSections.
                return m_myParams.MAX_LEN_KERNEL;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// This method compresses a message, using the bytes already written into the section as dictionary.
        /// </summary>
        /// <param name="p_message">The encoded message to compress.</param>
        /// <param name="p_lstCompressed">The compressed bytes of the section written so far.</param>
        /// <returns>The compressed message.</returns>
        private string CompressMessage(string p_message, List<byte> p_lstCompressed)
        {
            List<byte> l_lstUnCompressed;
            List<byte> l_lstCompressed;
            int l_iMinMatchLen;
            int l_dictionarySize;
            int l_messageIndex;

            // Latin-1 maps each char from 0 to 255 to the byte of the same value, so the encoded
            // text converts byte for byte.
            l_lstUnCompressed = new List<byte>(Encoding.Latin1.GetBytes(p_message));
            l_lstCompressed = new List<byte>();
            // Caps each step's lookahead at 10 bytes. With lengths of at least 4 rounded down to
            // even, a reference covers 4, 6, 8 or 10 bytes, which fits the control byte's top two
            // bits as (length - 4) / 2.
            l_iMinMatchLen = 10;
            // Back-references reach only the last 64 bytes of the section, matching the 6-bit
            // distance in the control byte.
            l_dictionarySize = 64;
            l_messageIndex = 0;

            // A message starting with bytes 0xF8 0x02 is stored verbatim. It is still appended to
            // the shared list so that later distances stay right.
            if (p_message[0] == 0xF8 && p_message[1] == 0x02)
            {
                p_lstCompressed.AddRange(l_lstUnCompressed);
                return p_message;
            }

            // Matches need at least four dictionary bytes, so the first bytes of a section are
            // copied literally until the shared list holds four; for the first message of a
            // section, its first four bytes are literal. A message no longer than the bytes still
            // needed is returned unchanged.
            if (p_lstCompressed.Count < 4)
            {
                int l_iProcessBytes;

                l_iProcessBytes = 4 - p_lstCompressed.Count;
                if (l_lstUnCompressed.Count > l_iProcessBytes)
                {
                    l_lstCompressed.AddRange(l_lstUnCompressed.GetRange(0, l_iProcessBytes));
                    p_lstCompressed.AddRange(l_lstUnCompressed.GetRange(0, l_iProcessBytes));
                    l_messageIndex = l_iProcessBytes;
                }
                else
                {
                    l_lstCompressed.AddRange(l_lstUnCompressed);
                    p_lstCompressed.AddRange(l_lstUnCompressed);
                    return Encoding.Latin1.GetString(l_lstCompressed.ToArray());
                }
            }

            do
            {
                List<byte> l_lstToCompress;
                int l_iEndOfString;
                int l_iRelativeDictionaryStart;
                int l_iRelativeDictionarySize;
                int l_iMatchIndex, l_iMatchMaxLen;
                int l_matchOffset;

                // Window of up to 10 bytes starting at the current position; near the end of the
                // message it is shorter.
                l_lstToCompress = l_lstUnCompressed.GetRange(
                        l_messageIndex,
                        l_lstUnCompressed.Count - l_messageIndex >= l_iMinMatchLen ? l_iMinMatchLen : l_lstUnCompressed.Count - l_messageIndex);

                // An END_TEXT within the first three window bytes cannot be part of a four-byte
                // match. The bytes up to and including it are copied and compression stops, and
                // anything after it is appended literally at the end.
                l_iEndOfString = l_lstToCompress.IndexOf(m_myParams.END_TEXT);
                if (l_iEndOfString >= 0 && l_iEndOfString < 3)
                {
                    l_lstCompressed.AddRange(l_lstToCompress.GetRange(0, l_iEndOfString + 1));
                    p_lstCompressed.AddRange(l_lstToCompress.GetRange(0, l_iEndOfString + 1));
                    l_messageIndex += (l_iEndOfString + 1);
                    break;
                }

                // The dictionary is the last 64 bytes or fewer written to the section: with 100
                // bytes written it starts at 36 and holds 64, and with 30 bytes it starts at 0 and
                // holds 30.
                l_iRelativeDictionaryStart
                    = p_lstCompressed.Count > l_dictionarySize ? p_lstCompressed.Count - l_dictionarySize : 0;
                l_iRelativeDictionarySize
                    = p_lstCompressed.Count > l_dictionarySize ? l_dictionarySize : p_lstCompressed.Count;

                List<byte> l_lstDictionary
                    = p_lstCompressed.GetRange(l_iRelativeDictionaryStart, l_iRelativeDictionarySize);

                l_iMatchIndex = 0;
                l_iMatchMaxLen = 0;
                l_matchOffset = 0;

                // Each occurrence of the window's first byte that leaves at least four dictionary
                // bytes after it is a candidate start.
                int l_iSearchResult = l_lstDictionary.IndexOf(l_lstToCompress[0], l_iMatchIndex);
                while (l_iSearchResult >= 0 && l_iSearchResult <= l_iRelativeDictionarySize - 4)
                {
                    // A candidate just after FLG_COMP is the control byte of an earlier reference,
                    // not text, so it is skipped.
                    if (l_iRelativeDictionaryStart + l_iSearchResult > 0
                        && p_lstCompressed[l_iRelativeDictionaryStart + l_iSearchResult - 1] == m_myParams.FLG_COMP)
                    {
                        l_iSearchResult = l_lstDictionary.IndexOf(l_lstToCompress[0], l_iSearchResult += 1);
                        continue;
                    }

                    int l_iMatchLen;
                    int l_iProspectiveSize;

                    l_iMatchLen = 0;
                    l_iProspectiveSize = 1;
                    // Extends the match byte by byte until a mismatch or the end of the window or
                    // dictionary; l_iProspectiveSize counts the matched bytes, including the
                    // first.
                    while (l_lstToCompress[++l_iMatchLen] == l_lstDictionary[++l_iSearchResult])
                    {
                        ++l_iProspectiveSize;
                        if (l_iMatchLen == l_lstToCompress.Count - 1 || l_iSearchResult == l_lstDictionary.Count - 1)
                            break;
                    }
                    ++l_iMatchLen;

                    // Keeps the longest match of at least four bytes, rounded down to even, so 7
                    // matching bytes give 6. l_matchOffset is the match start as an index into
                    // p_lstCompressed, because the increments above cancel out.
                    if (l_iProspectiveSize >= 4 && l_iProspectiveSize > l_iMatchMaxLen)
                    {
                        l_matchOffset = l_iRelativeDictionaryStart + l_iSearchResult - l_iMatchLen + 1;
                        l_iMatchMaxLen = l_iProspectiveSize - l_iProspectiveSize % 2;
                    }

                    // The next search starts from where the comparison stopped.
                    l_iMatchIndex = l_iSearchResult;
                    l_iSearchResult = l_lstDictionary.IndexOf(l_lstToCompress[0], l_iMatchIndex);
                }

                // A match becomes FLG_COMP plus a control byte: its top two bits are (length - 4)
                // / 2 and its low bits the distance back. With 50 bytes already written and a
                // 6-byte match at index 20, the control byte is 64 + (51 - 2 - 20) = 93, which
                // GetSection decodes as length 6 from index 50 - 29 - 1 = 20.
                if (l_iMatchMaxLen > 0)
                {
                    // Every byte goes to both lists: the local one is this message's result, and
                    // the shared one is the dictionary for the rest of the section.
                    l_lstCompressed.Add(m_myParams.FLG_COMP);
                    p_lstCompressed.Add(m_myParams.FLG_COMP);

                    // The index lets dictionary sizes go beyond 64.
                    byte l_compressedMatch = (byte)(((l_iMatchMaxLen - 4) / 2 << 6) + p_lstCompressed.Count - 2 - l_matchOffset);

                    l_lstCompressed.Add(l_compressedMatch);
                    p_lstCompressed.Add(l_compressedMatch);

                    // When the match consumes the rest of the message, an END_TEXT byte is written
                    // after the reference.
                    if (l_messageIndex + l_iMatchMaxLen == l_lstUnCompressed.Count)
                    {
                        l_lstCompressed.Add(m_myParams.END_TEXT);
                        p_lstCompressed.Add(m_myParams.END_TEXT);
                    }

                    l_messageIndex += l_iMatchMaxLen;
                }
                else
                {
                    // No usable match, so the window's first byte is copied literally.
                    l_lstCompressed.Add(l_lstToCompress[0]);
                    p_lstCompressed.Add(l_lstToCompress[0]);
                    l_messageIndex += 1;
                }
            } while (l_messageIndex < l_lstUnCompressed.Count - 3);

            // Any remainder, whether from an early stop or a short tail, is copied literally.
            l_lstCompressed.AddRange(l_lstUnCompressed.GetRange(l_messageIndex, l_lstUnCompressed.Count - l_messageIndex));
            p_lstCompressed.AddRange(l_lstUnCompressed.GetRange(l_messageIndex, l_lstUnCompressed.Count - l_messageIndex));
            return Encoding.Latin1.GetString(l_lstCompressed.ToArray());
        }
        /// <summary>
        /// This method loads the Sections from a KERNEL.BIN file buffer into the memory.
        /// </summary>
        /// <param name="p_fileBuffer">Binary buffer of the file to extract.</param>
        private void LoadSections(byte[] p_fileBuffer)
        {
            int l_iSize;
            int l_iUncompressedSize;
            byte[] l_buffer;
            byte[] l_uncompressedBuffer;
            MemoryStream l_msKernelFile;
            MemoryStream l_msCompressedSection;
            GZipInputStream l_zisCompressedSection;
            byte[] l_sectionHeader = new Byte[6];

            l_msKernelFile = new MemoryStream(p_fileBuffer);
            // A fresh list replaces the old sections, so nothing from an earlier load survives.
            m_sections = new List<byte[]>();
            // Only SECTION_COUNT sections are read; any trailing bytes, such as the two zero bytes
            // SaveSections appends, are ignored.
            for (int i = 0; i < SECTION_COUNT; i++)
            {
                // Each section starts with a 6-byte header: compressed size, uncompressed size,
                // and a third 16-bit field that is not used here.
                l_msKernelFile.Read(l_sectionHeader, 0, 6);

                l_iSize = System.BitConverter.ToUInt16(l_sectionHeader, 0);
                l_iUncompressedSize = System.BitConverter.ToUInt16(l_sectionHeader, 2);
                l_buffer = new byte[l_iSize];
                // The compressed bytes are gzip data, inflated into a buffer of exactly the
                // uncompressed size given in the header.
                l_msKernelFile.Read(l_buffer, 0, l_iSize);
                l_msCompressedSection = new MemoryStream(l_buffer);
                l_zisCompressedSection = new GZipInputStream(l_msCompressedSection);
                l_msCompressedSection.Seek(0, System.IO.SeekOrigin.Begin);
                l_uncompressedBuffer = new byte[l_iUncompressedSize];
                l_zisCompressedSection.Read(l_uncompressedBuffer, 0, l_uncompressedBuffer.Length);
                l_zisCompressedSection.Close();
                m_sections.Add(l_uncompressedBuffer);
            }

            l_msKernelFile.Close();
        }
        /// <summary>
        /// This method compresses the memory sections into a KERNEL.BIN file buffer.
        /// </summary>
        /// <returns>Binary buffer of the KERNEL.BIN file.</returns>
        private byte[] SaveSections()
        {
            int l_iNumSection;
            MemoryStream l_writer;
            MemoryStream l_mstream;
            GZipOutputStream zos;

            m_sizeSections = 0;
            l_writer = new MemoryStream();
            l_iNumSection = 0;
            foreach (byte[] l_section in m_sections)
            {
                // Only sections from FIRST_TEXT_SECTION on count toward the size checked against
                // MAX_LEN_KERNEL.
                if (l_iNumSection >= FIRST_TEXT_SECTION)
                    m_sizeSections += l_section.Length;

                l_mstream = new MemoryStream();
                zos = new GZipOutputStream(l_mstream);
                // Maximum gzip compression level.
                zos.SetLevel(9);
                zos.Write(l_section, 0, l_section.Length);
                zos.Finish();
                l_mstream.Capacity = (int)l_mstream.Length;
                zos.Close();

                // The header fields are the first two bytes of each int, the 16-bit fields that
                // LoadSections reads back with ToUInt16.
                l_writer.Write(BitConverter.GetBytes(l_mstream.ToArray().Length), 0, 2);
                l_writer.Write(BitConverter.GetBytes(l_section.Length), 0, 2);
                // Third field: the section index for sections 0 to 9, and 9 for every later
                // section, so section 12 gets 9.
                if (l_iNumSection <= FIRST_TEXT_SECTION)
                    l_writer.Write(BitConverter.GetBytes(l_iNumSection), 0, 2);
                else
                    l_writer.Write(BitConverter.GetBytes(FIRST_TEXT_SECTION), 0, 2);
                l_iNumSection++;
                l_writer.Write(l_mstream.ToArray(), 0, l_mstream.ToArray().Length);
            }

            // Two zero bytes follow the last section.
            l_writer.WriteByte(0x00);
            l_writer.WriteByte(0x00);

            // MemoryStream.ToArray still works after Close, so the archive bytes can be returned
            // below.
            l_writer.Close();

            Console.WriteLine(String.Format("The size of text Sections is {0}/{1} bytes.", m_sizeSections, m_myParams.MAX_LEN_KERNEL));
            // The exception is thrown before any bytes are returned, so callers that pass the
            // result on to a file or an ISO write nothing.
            if (m_sizeSections > m_myParams.MAX_LEN_KERNEL)
                throw new FF7Exception(String.Format("The size of text Sections cannot be larger than {1} bytes (currently {0} bytes)!", m_sizeSections, m_myParams.MAX_LEN_KERNEL));

            return l_writer.ToArray();
        }
        /// <summary>
        /// This method loads the Sections from a local KERNEL.BIN file into the memory.
        /// </summary>
        /// <param name="p_file">Complete path of the file to extract.</param>
        public void LoadKernel(string p_file)
        {
            m_kernelFile = new FileInfo(p_file);
            // The flags are cleared before the existence check, so a missing or unreadable file
            // leaves the manager unopened.
            m_isExtractedFromFile = false;
            m_isExtractedFromIso = false;
            if (!m_kernelFile.Exists)
                throw new FF7Exception("Kernel file not found!");
            LoadSections(File.ReadAllBytes(p_file));
            m_isExtractedFromFile = true;
        }
        /// <summary>
        /// This method loads the Sections from a KERNEL.BIN file, included in the FF7 ISO, into the memory.
        /// </summary>
        /// <param name="p_isoFile">Complete path of the FF7 ISO.</param>
        public void LoadKernelFromIso(string p_isoFile)
        {
            uint l_iSectionStart;
            uint l_iSectionSize;
            byte[] l_buffer;

            if (m_isExtractedFromFile || m_isExtractedFromIso)
            {
                m_isExtractedFromFile = false;
                m_isExtractedFromIso = false;
            }

            // Stored before extraction so that SaveFileInIso() writes back into the same image.
            m_isoFile = p_isoFile;
            CUpdateManager l_umIsoManager = new CUpdateManager(p_isoFile);
            // CUpdateManager locates KERNEL.BIN inside the image and returns its start and size,
            // which ExtractFile uses to read the raw archive.
            l_umIsoManager.ReadFileInformations("KERNEL.BIN", out l_iSectionStart, out l_iSectionSize);
            l_buffer = l_umIsoManager.ExtractFile(l_iSectionStart, l_iSectionSize);
            LoadSections(l_buffer);
            m_isExtractedFromIso = true;
        }
        /// <summary>
        /// This method saves memory sections into the opened local KERNEL.BIN file.
        /// </summary>
        public void SaveFile()
        {
            // Only a local load records a path; after an ISO load, use SaveFileAs or SaveFileInIso
            // instead.
            if (!m_isExtractedFromFile)
                throw new FF7Exception("You must open a file before!");
            SaveFileAs(m_kernelFile.FullName);
        }
        /// <summary>
        /// This method saves memory sections into the indicated local file.
        /// </summary>
        /// <param name="p_file">The complete path of the file where you want save the memory sections.</param>
        public void SaveFileAs(string p_file)
        {
            if (!m_isExtractedFromFile && !m_isExtractedFromIso)
                throw new FF7Exception("You must open a file before!");
            File.WriteAllBytes(p_file, SaveSections());
        }
        /// <summary>
        /// This method saves memory sections into the opened KERNEL.BIN file included in the FF7 ISO, too!
        /// </summary>
        public void SaveFileInIso()
        {
            // Needs an ISO load because it writes into the image stored in m_isoFile.
            if (!m_isExtractedFromIso)
                throw new FF7Exception("You must open a file before!");
            CUpdateManager l_umIsoManager = new CUpdateManager(m_isoFile);
            l_umIsoManager.UpdateFile("KERNEL.BIN", SaveSections());
        }
        /// <summary>
        /// This method saves memory sections into indicated the KERNEL.BIN file included in the FF7 ISO, too!
        /// </summary>
        /// <param name="p_isoFile">Complete path of the FF7 ISO.</param>
        public void SaveFileInIso(string p_isoFile)
        {
            // Accepts either kind of load, so sections read from a local file can be written into
            // any ISO.
            if (!m_isExtractedFromFile && !m_isExtractedFromIso)
                throw new FF7Exception("You must open a file before!");
            CUpdateManager l_umIsoManager = new CUpdateManager(p_isoFile);
            l_umIsoManager.UpdateFile("KERNEL.BIN", SaveSections());
        }
        /// <summary>
        /// Gets the messages of a section of the opened KERNEL.BIN file.
        /// </summary>
        /// <param name="p_num">Number of the section.</param>
        /// <returns>A strings lists with the messages of the section.</returns>
        public List<string> GetSection(eKernelSections p_num)
        {
            string l_message;
            int l_messageIndex;
            int l_messageKernelIndex;
            List<string> l_messages;

            if (!m_isExtractedFromFile && !m_isExtractedFromIso)
                throw new FF7Exception("You must open a file before!");

            l_messages = new List<string>();
            // The section starts with a table of 16-bit message offsets, and the first offset
            // equals the table size, so it gives the message count: an offset of 64 means 32
            // messages.
            l_messageKernelIndex = BitConverter.ToUInt16(m_sections[(int)p_num], 0);

            for (int i = 0; i < (l_messageKernelIndex / 2); i++)
            {
                l_message = "";
                l_messageIndex = 0;
                int l_padding = 0;
                // Reads from the message's offset until the last appended character is END_TEXT.
                do
                {
                    List<byte> l_bytes = new List<byte>();
                    // COMPRESSION_FLAG starts a back-reference. The next byte's top two bits give
                    // the length as 4 + 2 * n, and its low six bits give the distance; the source
                    // starts that distance plus one byte before the flag, so control byte 93 at
                    // position 50 copies 6 bytes from index 20.
                    if (m_sections[(int)p_num][BitConverter.ToUInt16(m_sections[(int)p_num], (i * 2)) + l_messageIndex] == COMPRESSION_FLAG)
                    {
                        byte l_control;
                        int l_dictionaryIndex;
                        int l_dictionarySize;

                        l_control = m_sections[(int)p_num][BitConverter.ToUInt16(m_sections[(int)p_num], i * 2) + l_messageIndex + 1];

                        // The index lets dictionary sizes go beyond 64.
                        l_dictionaryIndex = BitConverter.ToUInt16(m_sections[(int)p_num], i * 2) + l_messageIndex - (l_control & 0x3F) - 1;

                        l_dictionarySize = (4 + 2 * (l_control >> 6));
                        for (int j = 0; j < l_dictionarySize; j++)
                        {
                            // Copied bytes are taken raw from the section, so a flag inside the
                            // copied range is not expanded again.
                            l_bytes.Add(m_sections[(int)p_num][l_dictionaryIndex + j]);
                        }
                        l_messageIndex += 2;
                    }
                    else
                    {
                        l_bytes.Add(m_sections[(int)p_num][BitConverter.ToUInt16(m_sections[(int)p_num], i * 2) + l_messageIndex]);
                        l_messageIndex += 1;
                    }

                    // The two padding bytes after a battle-text colour code are not part of the text
                    foreach (byte l_byte in l_bytes)
                    {
                        // l_padding counts down over up to two COLOR_PADDING bytes after a colour
                        // code, and any other byte resets it. It lives for the whole message, so
                        // padding split across a back-reference boundary is still dropped.
                        if (l_padding > 0 && l_byte == COLOR_PADDING)
                        {
                            l_padding--;
                            continue;
                        }
                        l_padding = (p_num == eKernelSections.BattleText && l_byte >= FIRST_COLOR_CODE && l_byte <= LAST_COLOR_CODE) ? 2 : 0;
                        // Convert.ToChar maps each byte to the char with the same code, the form
                        // DecodeString receives.
                        l_message += Convert.ToChar(l_byte);
                    }
                } while (l_message[l_message.Length - 1] != m_myParams.END_TEXT);

                l_messages.Add(m_res.DecodeString(l_message));
            }

            return l_messages;
        }
        /// <summary>
        /// Sets the messages of a section of the opened KERNEL.BIN file.
        /// </summary>
        /// <param name="p_section">The strings lists with the secion messages.</param>
        /// <param name="p_num">The number of section destination.</param>
        public void SetSection(List<string> p_section, eKernelSections p_num)
        {
            int l_iAddress, l_iMessage;
            MemoryStream l_ms;
            string l_encodedMessage;
            string l_compressedMessage;
            List<byte> l_lstCompressed;

            if (!m_isExtractedFromFile && !m_isExtractedFromIso)
                throw new FF7Exception("You must open a file before!");

            // The new section is built in a MemoryStream. l_iAddress is the next offset-table slot
            // and l_iMessage is where the next message's data starts, first just after the table;
            // with 3 messages, data starts at 6.
            l_iAddress = 0;
            l_iMessage = (p_section.Count * 2);
            l_ms = new MemoryStream();
            l_lstCompressed = new List<byte>();

            p_section.ForEach(pMessage =>
            {
                // Writes the table slot, then moves to the data position. A MemoryStream extends
                // when written past its end, so data can be placed after table slots that are not
                // yet written.
                l_ms.Seek(l_iAddress, System.IO.SeekOrigin.Begin);
                l_ms.Write(BitConverter.GetBytes(l_iMessage), 0, 2);
                l_ms.Seek(l_iMessage, System.IO.SeekOrigin.Begin);

                l_encodedMessage = m_res.EncodeString(pMessage);
                // END_TEXT is appended unless it is already the last character.
                if (l_encodedMessage.LastIndexOf((char)m_myParams.END_TEXT) != (l_encodedMessage.Length - 1))
                    l_encodedMessage += (String.Format("{0}", (char)m_myParams.END_TEXT));

                if (p_num == eKernelSections.BattleText)
                {
                    List<byte> l_tempMessage;
                    int l_iColorPos;

                    l_tempMessage = new List<byte>(Encoding.Latin1.GetBytes(l_encodedMessage));
                    // Two COLOR_PADDING bytes go after each colour code. The search resumes just
                    // after the code, and 0xFF lies outside the colour range, so inserted padding
                    // is never matched: [0xEA, x] becomes [0xEA, 0xFF, 0xFF, x].
                    l_iColorPos = 0;
                    l_iColorPos = l_tempMessage.FindIndex(l_iColorPos, new Predicate<byte>(code =>
                    {
                        return code >= FIRST_COLOR_CODE && code <= LAST_COLOR_CODE;
                    }));
                    while (l_iColorPos >= 0)
                    {
                        l_iColorPos++;
                        l_tempMessage.Insert(l_iColorPos, COLOR_PADDING);
                        l_tempMessage.Insert(l_iColorPos, COLOR_PADDING);
                        l_iColorPos = l_tempMessage.FindIndex(l_iColorPos, new Predicate<byte>(code =>
                        {
                            return code >= FIRST_COLOR_CODE && code <= LAST_COLOR_CODE;
                        }));
                    }
                    l_encodedMessage = Encoding.Latin1.GetString(l_tempMessage.ToArray());
                }

                // Sections FIRST_TEXT_SECTION to LAST_DESCRIPTION_SECTION and battle text are
                // compressed. All their messages share l_lstCompressed, so later messages can
                // refer back to earlier ones; other sections are stored as encoded.
                if (((int)p_num >= FIRST_TEXT_SECTION && (int)p_num <= LAST_DESCRIPTION_SECTION) || p_num == eKernelSections.BattleText)
                    l_compressedMessage = CompressMessage(l_encodedMessage, l_lstCompressed);
                else
                    l_compressedMessage = l_encodedMessage;

                // A result of a single byte after the first message is not stored. Its table entry
                // points at the previous message's last byte (l_iMessage - 1), and the data
                // position does not advance.
                if (l_compressedMessage.Length > 1 || l_iAddress == 0)
                    l_ms.Write(Encoding.Latin1.GetBytes(l_compressedMessage), 0, l_compressedMessage.Length);
                else
                {
                    l_compressedMessage = "";
                    // Drops the byte CompressMessage appended to the shared list, keeping the list
                    // equal to the bytes actually written so later distances stay right.
                    if (((int)p_num >= FIRST_TEXT_SECTION && (int)p_num <= LAST_DESCRIPTION_SECTION)
                        || p_num == eKernelSections.BattleText)
                        l_lstCompressed.RemoveAt(l_lstCompressed.Count - 1);

                    l_ms.Seek(l_iAddress, System.IO.SeekOrigin.Begin);
                    l_ms.Write(BitConverter.GetBytes(l_iMessage - 1), 0, 2);
                }

                l_iAddress += 2;
                l_iMessage += l_compressedMessage.Length;
            });

            // An odd-length section gets one END_TEXT byte appended, so stored section lengths are
            // always even.
            if (((l_ms.ToArray().Length) % 2) != 0)
            {
                l_ms.Seek(0, SeekOrigin.End);
                l_ms.WriteByte(m_myParams.END_TEXT);
            }
            // Replaces the stored section; SizeSections stays stale until the next save.
            m_sections[(int)p_num] = l_ms.ToArray();
        }
        #endregion
    }
}
