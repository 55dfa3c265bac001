/*
 * Reads a resource made of three gzip-compressed sections, either from a loose file or from the
 * WINDOW.BIN entry of a disc image, and keeps the decompressed bytes in m_sections. Load and
 * LoadFromIso both hand the raw bytes to LoadSections, and every save path calls SaveSections to
 * rebuild the packed form. Two flags record where the data came from and decide which saves are
 * allowed: SaveFile needs a loose-file load, the no-argument SaveFileInIso needs an image load,
 * and the other saves accept either. Section 1 holds the font, which GetFont splits and SetFont
 * rejoins.
 */
using System;
using System.Collections.Generic;
using System.IO;

using ICSharpCode.SharpZipLib.GZip;

namespace soldier
{
    public class CWindowManager
    {
        #region Private's members

        private Properties.Settings m_myParams;
        
        /// <summary>
        /// Path of the last successful Load; SaveFile writes back to it.
        /// </summary>
        private FileInfo m_windowFile;
        /// <summary>
        /// Decompressed section contents in file order; index 1 is the font section used by GetFont
        /// and SetFont.
        /// </summary>
        private List<byte[]> m_sections;

        /// <summary>
        /// Set only after Load has parsed a loose file; SaveFile requires it.
        /// </summary>
        private bool m_isExtractedFromFile = false;
        /// <summary>
        /// Set after LoadFromIso has parsed an image; the no-argument SaveFileInIso requires it.
        /// </summary>
        private bool m_isExtractedFromIso = false;
        private string m_isoFile;

        #endregion

        #region Public getters & setters

        /// <summary>
        /// Returns the live list, so edits made through it are what the next save compresses and
        /// writes.
        /// </summary>
        public List<byte[]> Sections
        {
            get { return m_sections; }
            set { m_sections = value; }
        }

        #endregion

        #region Constructors

        public CWindowManager()
        {
            m_myParams          = new Properties.Settings();

            m_sections = new List<byte[]>();

            m_isExtractedFromFile = false;
            m_isExtractedFromIso = false;
        }
        #endregion

        #region Private fonctions

        /// <summary>
        /// Walks the buffer as three consecutive records. Each record is a 6-byte header followed
        /// by gzip data. The header's first two ushorts, in BitConverter's host order, are the
        /// compressed and decompressed lengths, and its last two bytes are read but not used.
        /// Example on a little-endian host: a header starting 34 12 00 40 gives packedSize 0x1234
        /// and unpackedSize 0x4000. The list is replaced, not appended to.
        /// </summary>
        private void LoadSections(byte[] p_fileBuffer)
        {
            MemoryStream reader = new MemoryStream(p_fileBuffer);

            m_sections = new List<byte[]>();

            byte[] headerBuffer = new byte[6];

            for (int i = 0; i < 3; i++)
            {
                reader.Read(headerBuffer, 0, 6);

                int packedSize = BitConverter.ToUInt16(headerBuffer, 0);
                int unpackedSize = BitConverter.ToUInt16(headerBuffer, 2);

                byte[] currentCmpBuffer = new byte[packedSize];
                reader.Read(currentCmpBuffer, 0, packedSize);

                MemoryStream cmpStream = new MemoryStream(currentCmpBuffer);
                GZipInputStream gz = new GZipInputStream(cmpStream);

                cmpStream.Seek(0, SeekOrigin.Begin);

                byte[] currentBuffer = new byte[unpackedSize];
                gz.Read(currentBuffer, 0, currentBuffer.Length);
                gz.Close();

                m_sections.Add(currentBuffer);
            }

            reader.Close();
        }
        
        /// <summary>
        /// Rebuilds the layout that LoadSections reads: each section is compressed with gzip at
        /// level 9 and preceded by its header, and two zero bytes follow the last record. Only the
        /// first two bytes of each BitConverter length are written, which are the low 16 bits on a
        /// little-endian host, so each section and its compressed form must stay under 65536 bytes
        /// to round-trip.
        /// </summary>
        private byte[] SaveSections()
        {
            MemoryStream mstream = new MemoryStream();

            int cpt = 0;
            foreach (byte[] section in m_sections)
            {
                MemoryStream cmpStream = new MemoryStream();
                GZipOutputStream outStream = new GZipOutputStream(cmpStream);
                outStream.SetLevel(9);
                outStream.Write(section, 0, section.Length);
                outStream.Finish();

                cmpStream.Capacity = (int)cmpStream.Length;
                outStream.Close();


                mstream.Write(BitConverter.GetBytes(cmpStream.ToArray().Length), 0, 2);
                mstream.Write(BitConverter.GetBytes(section.Length), 0, 2);

                // The third header field is written as 0 for the first two sections and as 1 for
                // the third; LoadSections skips this field.
                switch (cpt)
                {
                    case 0:
                        mstream.Write(BitConverter.GetBytes(0), 0, 2);
                        break;
                    case 1:
                        mstream.Write(BitConverter.GetBytes(0), 0, 2);
                        break;
                    case 2:
                        mstream.Write(BitConverter.GetBytes(1), 0, 2);
                        break;
                }
                cpt++;

                mstream.Write(cmpStream.ToArray(), 0, cmpStream.ToArray().Length);
            }

            mstream.WriteByte(0);
            mstream.WriteByte(0);
            // A MemoryStream still allows ToArray after Close, so the full buffer is returned.
            mstream.Close();

            return mstream.ToArray();
        }

        #endregion

        #region Public fonctions

        /// <summary>
        /// Throws FF7Exception when the path does not exist.
        /// </summary>
        public void Load(string p_file)
        {
            m_windowFile = new FileInfo(p_file);

            // Both flags are cleared before the file is looked for so that, if it is missing or
            // LoadSections throws, no save method accepts the earlier or half-loaded state.
            m_isExtractedFromFile = false;
            m_isExtractedFromIso = false;

            if (!m_windowFile.Exists)
            {
                throw (new FF7Exception("Window.bin file not found!"));
            }

            LoadSections(File.ReadAllBytes(p_file));
            m_isExtractedFromFile = true;
                        
        }
        
        /// <summary>
        /// Looks up WINDOW.BIN in the image through CUpdateManager and parses its bytes. Afterwards
        /// only the image flag is set, so SaveFile refuses to run while SaveFileAs and both
        /// SaveFileInIso overloads work.
        /// </summary>
        public void LoadFromIso(string p_isoFile)
        {
            if (m_isExtractedFromFile || m_isExtractedFromIso)
            {
                m_isExtractedFromFile = false;
                m_isExtractedFromIso = false;
            }

            m_isoFile = p_isoFile;
            CUpdateManager updateMgr = new CUpdateManager(p_isoFile);
            
            UInt32 RefOffset;
            UInt32 RefSize;
            updateMgr.ReadFileInformations("WINDOW.BIN", out RefOffset, out RefSize);

            byte[] fileData = updateMgr.ExtractFile(RefOffset, RefSize);
            LoadSections(fileData);
            
            m_isExtractedFromIso = true;
        }
        
        public void SaveFile()
        {
            if (!m_isExtractedFromFile)
            {
                throw (new FF7Exception("You must open a file before!"));
            }

            SaveFileAs(m_windowFile.FullName);
        }
                
        /// <summary>
        /// Works after either kind of load, so data read from an image can be exported to a loose
        /// file.
        /// </summary>
        public void SaveFileAs(string p_file)
        {
            if (!m_isExtractedFromFile && !m_isExtractedFromIso)
            {
                throw (new FF7Exception("You must open a file before!"));
            }
    
            File.WriteAllBytes(p_file,SaveSections());
            
        }

        /// <summary>
        /// Writes the rebuilt WINDOW.BIN back into the image it was read from.
        /// </summary>
        public void SaveFileInIso()
        {
            if (!m_isExtractedFromIso )
            {
                throw (new FF7Exception("You must open a file before!"));
            }

            CUpdateManager updateMgr = new CUpdateManager(m_isoFile);
          
            updateMgr.UpdateFile("WINDOW.BIN", SaveSections());
            
        }

        public void SaveFileInIso(string p_isoFile)
        {
            if (!m_isExtractedFromFile && !m_isExtractedFromIso)
            {
                throw (new FF7Exception("You must open a file before!"));
            }

            CUpdateManager updateMgr = new CUpdateManager(p_isoFile);

            updateMgr.UpdateFile("WINDOW.BIN", SaveSections());

        }
        #endregion

        #region Font Management

        /// <summary>
        /// Splits section 1 into four parts: an 8-byte header, a palette block whose length is the
        /// Int32 at offset 8, a 12-byte picture header, and the remaining bytes as pixel data. The
        /// Int32 at offset 8 is the palette block's own first four bytes, so the size field stays
        /// inside clut. Example: a 1000-byte section with 44 at offset 8 gives a 44-byte clut and
        /// 1000 - 8 - 44 - 12 = 936 bytes of picData. Throws when nothing has been loaded.
        /// </summary>
        public StrFont GetFont()
        {
            if (m_sections.Count == 0)
            {
                throw (new FF7Exception(""));
            }

            MemoryStream reader = new MemoryStream(m_sections[1]);
            reader.Seek(0, SeekOrigin.Begin);
            StrFont font = new StrFont();

            font.header = new Byte[8];
            reader.Read(font.header, 0, 8);

            Int32 sizeOfClut = BitConverter.ToInt32(m_sections[1], 8);
            font.clut = new byte[sizeOfClut];
            reader.Read(font.clut, 0, sizeOfClut);

            font.picHeader = new byte[12];
            reader.Read(font.picHeader, 0, 12);

            font.picData = new byte[m_sections[1].Length - 8 - sizeOfClut - 12];
            reader.Read(font.picData, 0, m_sections[1].Length - 8 - sizeOfClut - 12);

            reader.Close();

            return font;

        }

        /// <summary>
        /// Concatenates the four parts back into section 1 in the order GetFont reads them. The
        /// leading Int32 of clut must equal the length of clut, or the next GetFont splits the
        /// section at the wrong places.
        /// </summary>
        public void SetFont(StrFont p_font)
        {
            
            if (m_sections.Count == 0)
            {
                throw (new FF7Exception(""));
            }

            MemoryStream mstream = new MemoryStream();
            mstream.Write(p_font.header, 0, p_font.header.Length);
            mstream.Write(p_font.clut, 0, p_font.clut.Length);
            mstream.Write(p_font.picHeader, 0, p_font.picHeader.Length);
            mstream.Write(p_font.picData, 0, p_font.picData.Length);

            m_sections[1] = mstream.ToArray();

            mstream.Close();

        }
        #endregion
    }
}
