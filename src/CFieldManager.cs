/*
 * Reads, edits and writes back the compressed data of one field: the DAT file (header block,
 * entity names, scripts, messages, music blocks, raw sections, camera, walkmesh, tiles, model
 * infos) and the BSX file (model skeletons, parts and animations), taken either from loose files
 * or from inside a disc image through CUpdateManager. Load decides the source, calls Unload, then
 * runs LoadInformationsDAT before LoadInformationsBSX, because the BSX reader checks its model
 * count against the models the DAT pass created. Scripts are decoded into CEventList objects by
 * GetEvents and CreateEvent, and BuildCalling links callers to callees; SetMessages and
 * UpdateWindows edit messages and the window events that show them. Save re-encodes scripts
 * through SaveEvents and SetEvents, rebuilds both layouts with recomputed offsets and recompresses
 * them with LZSS. LoadInformationsMIM and MakeImage draw the background tiles read by the DAT pass
 * into a bitmap.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;

using soldier.Events;

namespace soldier
{
    /// <summary>
    /// Holds the decoded state of a single field; every load calls Unload first, so one instance
    /// describes at most one field at a time.
    /// </summary>
    public class CFieldManager
    {
        /// <summary>
        /// Logging hook signature: WriteLog passes (false, false), WriteLineLog passes (true,
        /// false) and WriteReplaceLog passes (false, true); the assigned function decides what the
        /// two flags do.
        /// </summary>
        public delegate void WriteLogFunc(string p_message, bool p_line, bool p_replace);
        /// <summary>
        /// Static, so all instances share it; the default lambda does nothing, so log messages are
        /// dropped until a caller assigns its own function.
        /// </summary>
        public static WriteLogFunc WriteLogPrototype = (p_message, p_line, p_replace) => { };
            
        #region Attributes.

        /// <summary>
        /// Valeurs personnalisées pouvant être modifiées à volonté.
        /// </summary>
        private Properties.Settings m_myParams;

        /// <summary>
        /// Le gestionnaire de ressources.
        /// </summary>
        private CResourceManager m_res;

        /// <summary>
        /// Activer les messages dans la console pendant les processus.
        /// </summary>
        private bool m_activateLog;

        /// <summary>
        /// Permet de savoir si les messages doivent s'afficher
        ///     dans un nouveau fichier indépendant ou dans la console.
        /// </summary>
        private bool m_activateConsole;

        /// <summary>
        /// Si le fichier a bien été chargé.
        /// </summary>
        private bool m_isExtractedFromFile;

        /// <summary>
        /// Si le fichier a bien été chargé.
        /// </summary>
        private bool m_isExtractedFromIso;

        /// <summary>
        /// Si le fichier a été déplacé lors de la rédaction dans l'ISO extrait.
        /// </summary>
        private bool m_isMovedInIso;

        /// <summary>
        /// Liste des entités sur le champ.
        /// </summary>
        private List<CFieldEntity> m_entities;

        /// <summary>
        /// Liste des modèles du champ.
        /// </summary>
        private List<CFieldModel> m_models;

        /// <summary>
        /// First SIZE_HEADER bytes of the decompressed DAT; SaveInformationsDAT writes them back
        /// first and then patches the section addresses inside them at byte offsets 4 to 27.
        /// </summary>
        private byte[] m_decHeader; // Entête du fichier décompressé
        /// <summary>
        /// Whole decompressed DAT. Decompress trims the stream's capacity to its length, so the
        /// length of this array is the real content length, which the model-info lookup at the end
        /// of the file depends on.
        /// </summary>
        private byte[] m_decFile;   // Fichier décompressé
        /// <summary>
        /// BSX bytes found after the last model's animation headers, kept as read and appended
        /// unchanged by SaveInformationsBSX, which then writes the new total size at offset 0.
        /// </summary>
        private byte[] m_endOfFile; // Fin du fichier décompressé (Cohérence)
        private byte[] m_datFileDec; // Champ du DAT
        /// <summary>
        /// Decompressed MIM content: palettes, image block and optional effect block, indexed
        /// directly by MakeImage.
        /// </summary>
        private byte[] m_mimFileDec; // Modèle du MIM

        /// <summary>
        /// Disc image path; null after a file load, which makes LoadInformationsBSX read player
        /// .BCX files from the BSX file's folder instead of from a disc image.
        /// </summary>
        private string m_isoFile; // Disque principal
        /// <summary>
        /// DAT name derived in Load; used both as the disc entry name and as the disk path, and as
        /// the prefix of window warnings.
        /// </summary>
        private string m_datFile; // DAT
        private string m_bsxFile; // BSX
        /// <summary>
        /// Seven 32-bit values read from bytes 0 to 27 of the decompressed DAT. Each difference
        /// from entry 0 gives a section's offset after the header; saving rewrites entries 1 to 6
        /// shifted by the change in size of the data before them, while this array keeps the values
        /// from loading.
        /// </summary>
        private uint[] m_adressPSX; //Adresse dans la psx des différentes sections
        /// <summary>
        /// m_nbrUnkNames counts the 8-byte names stored before the entity names; m_nbrAkaos counts
        /// both the 4-byte music addresses and the music blocks.
        /// </summary>
        private byte m_nbrUnkNames, m_unk, m_nbrAkaos;
        /// <summary>
        /// Offset of the message table, counted from the end of the header like every other offset
        /// in the DAT; recomputed by each save to sit right after the last script.
        /// </summary>
        private ushort m_adrTable;      // Adresse des scripts
        /// <summary>
        /// m_adressPSX[1] minus m_adressPSX[0]: where section 2 starts, which is also where the
        /// last music block ends.
        /// </summary>
        private ushort m_adrWalkmesh;   // Adresse de la walkmesh

        /// <summary>
        /// Non utilisé en général par les champs (donc vide).
        /// Peut contenir les noms des tests inconnus (DEBUG à vérifier).
        /// </summary>
        private byte[] m_unk3;
        /// <summary>
        /// Non utilisé en général par les champs (donc vide).
        /// Peut contenir les noms des tests inconnus (DEBUG à vérifier).
        /// </summary>
        private string[] m_unkNames;

        /// <summary>
        /// Adresses des scripts AKAO (musique) des champs.
        /// </summary>
        private uint[] m_adrAkaos;
        /// <summary>
        /// Adresses des messages de la ressource messages.dat.
        /// </summary>
        private ushort[] m_adrMessages;
        /// <summary>
        /// Tableaux des messages de la ressource messages.dat.
        /// </summary>
        private string[] m_messages;
        /// <summary>
        /// Scripts de la musique Akao des champs.
        /// </summary>
        private StrDataArea[] m_Akaos;
        /// <summary>
        /// Autres zones de données pouvant être présentes dans le champ.
        /// </summary>
        private StrDataArea[] m_otherDatas;
        /// <summary>
        /// Holds true if event flow should be decoded when loading a file.
        /// Combines,for each entity, all decoded events together.
        /// </summary>
        private bool m_decodeFlow;
        /// <summary>
        /// Keep messages that are not referenced when saving.
        /// </summary>
        private bool m_keepUnusedMessages;
        /// <summary>
        /// Keep messages that are not visible in the game.
        /// </summary>
        private bool m_keepHiddenMessages;
        /// <summary>
        /// Index 0 holds the 8-byte layer tiles read in groups, index 1 the 14-byte sprite records;
        /// MakeImage draws index 0 first, then index 1.
        /// </summary>
        private List<StrLayer1Tile>[] m_tiles; // Tuiles de la couche 1
        /// <summary>
        /// Texture pages matching m_tiles: for index 0 there is one page per group, for index 1 one
        /// page per sprite, in the same order as the sprites.
        /// </summary>
        private List<StrLayer2Tile>[] m_tiles2;     // Tuiles de la couche 2
        /// <summary>
        /// Scratch tile shared by LoadInformationsDAT and MakeImage; each assignment overwrites it.
        /// </summary>
        private StrLayer1Tile m_tile;           // Tuile maniplulée
        private StrParamTile m_tileParam;           // Tuile maniplulée
        /// <summary>
        /// Drawing extents. The minimums are stored negated, so adding them to a tile's target
        /// coordinates gives non-negative bitmap positions.
        /// </summary>
        private ushort m_largeurMax, m_largeurMin, m_hauteurMax, m_hauteurMin;
        /// <summary>
        /// Image and effect x positions divided by 64; a page's page_x minus one of these gives the
        /// page column inside the MIM data.
        /// </summary>
        private ushort m_firstTexID1, m_firstTexID2;
        /// <summary>
        /// One value per tile group, the sum of two 16-bit counts from the group record; MakeImage
        /// compares the tile index with it to know when to switch to the next group's texture page.
        /// </summary>
        private List<uint> m_nbTiles;

        /// <summary>
        /// Walkmesh sectors from section 2, three vertices each; stays null until a DAT has been
        /// loaded.
        /// </summary>
        private List<StrWalkmeshSector> m_walkmesh; // Walkmesh décompressée

        /// <summary>
        /// Camera translations read as three 32-bit integers at bytes 20, 24 and 28 of section 4.
        /// </summary>
        public StrCameraPosition m_cameraPosition;      // Position de la caméra

        /// <summary>
        /// Three camera axis vectors converted from 16-bit fixed point; this array is created once
        /// and overwritten by every DAT load.
        /// </summary>
        public StrCameraVertex[] m_cameraVertices = new StrCameraVertex[3]; // Vertices de la caméra

        /// <summary>
        /// Total BSX size and offset of its second section; SaveInformationsBSX updates both to the
        /// new layout.
        /// </summary>
        private StrFileHeader m_fh;             // Entête du fichier décompressé
        /// <summary>
        /// 16-byte models header of the BSX; size_section2 and psx_memory are recomputed on save,
        /// the 4 unknown bytes are kept.
        /// </summary>
        private StrModelsHeader m_mh;           // Entête des modèles du champ

        /// <summary>
        /// The three MIM block headers; the width of the image and effect blocks is doubled when
        /// read, and the effect width is left at 0 when there is no effect block.
        /// </summary>
        private StrMIM m_headerPal, m_headerImg, m_headerEffect;
        /// <summary>
        /// 512-byte palette blocks in file order; a tile's palID indexes this list when drawing
        /// 8-bit pixels.
        /// </summary>
        private List<StrPalette> m_palettes; // Tableau des palettes de couleurs

        #endregion

        /// <summary>
        /// A custom character table file, loaded from p_asciiPath, decodes and encodes message
        /// text.
        /// </summary>
        public CFieldManager(string p_asciiPath)
            : this(eAsciiTableRegion.CUSTOM, p_asciiPath) { }

        public CFieldManager(eAsciiTableRegion p_region)
            : this(p_region, null) { }

        /// <summary>
        /// A CUSTOM region loads the table from p_asciiPath; any other region selects a table built
        /// into CResourceManager and ignores the path. Both load flags start false, so message
        /// methods refuse to run until a load succeeds.
        /// </summary>
        public CFieldManager(eAsciiTableRegion p_region, string p_asciiPath)
        {
            m_myParams = new Properties.Settings();

            if (p_region == eAsciiTableRegion.CUSTOM) {
                m_res = new CResourceManager(eAsciiTableData.FIELD, p_asciiPath);
            }
            else {
                m_res = new CResourceManager(eAsciiTableData.FIELD, p_region);
            }

            m_isExtractedFromFile = false;
            m_isExtractedFromIso = false;

            // Parametrizer les logs
            m_activateConsole = false;
            m_activateLog = false;

            m_entities = new List<CFieldEntity>();
            m_models = new List<CFieldModel>();
        }

        /// <summary>
        /// Same setup as the region constructor, with the PAL table fixed.
        /// </summary>
        public CFieldManager() 
        {
            m_myParams = new Properties.Settings();
            m_res = new CResourceManager(eAsciiTableData.FIELD, eAsciiTableRegion.PAL);

            m_isExtractedFromFile = false;
            m_isExtractedFromIso = false;

            // Parametrizer les logs
            m_activateConsole = false;
            m_activateLog = false;

            m_entities = new List<CFieldEntity>();
            m_models = new List<CFieldModel>();
        }

        #region Accesseurs.

        public string FileNameDAT { get { return m_datFile; } }

        public string FileNameBSX { get { return m_bsxFile; } }

        public string FileNameISO { get { return m_isoFile; } }

        public CResourceManager Resources { get { return m_res; } }

        /// <summary>
        /// The setter swaps the whole list without rebuilding call links or model associations;
        /// call LoadEvents or reload if those must stay in step.
        /// </summary>
        public List<CFieldEntity> Entities
        {
            get { return m_entities; }
            set { m_entities = value; }
        }

        /// <summary>
        /// Read by GetEvents on load and by SetEvents on save; changing it between loading and
        /// saving changes whether EncodeFlow runs on scripts whose flow was never decoded.
        /// </summary>
        public bool DecodeFlow
        {
            get { return m_decodeFlow; }
            set { m_decodeFlow = value; }
        }

        public List<CFieldModel> Models { get { return m_models; } }

        /// <summary>
        /// True when the last disc save reported, through CUpdateManager.UpdateFile, that a file
        /// was moved; each Save resets it first.
        /// </summary>
        public bool FileMovedISO { get { return m_isMovedInIso; } }

        /// <summary>
        /// Null until a DAT load has reached section 2.
        /// </summary>
        public List<StrWalkmeshSector> Walkmesh { get { return m_walkmesh; } }

        #endregion

        #region Loggers.

        /// <summary>
        /// The three writers differ only in the flag pair they pass to WriteLogPrototype.
        /// </summary>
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

        #endregion

        #region Outils.

        /// <summary>
        /// Decompresse un flux binaire compressé LZSS.
        /// </summary>
        /// <param name="pBuffer">Le tableau de byte à décompresser.</param>
        /// <returns>Le Tableau de byte décompressé.</returns>
        public static MemoryStream Decompress(byte[] pBuffer)
        {
            // The first 4 bytes, read little-endian, give how many of the following bytes go to
            // DecodeLZSS. Because GetRange runs inside the try, a count that is negative or larger
            // than the remaining data also surfaces as the NOT_LZSS error.
            int size = BitConverter.ToInt32(pBuffer, 0); // Taille du fichier décompressé

            // On enlève les 4 premiers octets, qui sont la taille du fichier décompressé
            List<byte> l = new List<byte>(pBuffer);
            // Removing index 0 four times drops the 4 count bytes, so the list starts at the
            // compressed data.
            l.RemoveAt(0);
            l.RemoveAt(0);
            l.RemoveAt(0);
            l.RemoveAt(0);

            // On décompresse
            MemoryStream ms = new MemoryStream();
            // DecodeLZSS returns how many bytes it produced; the stream is trimmed to that count.
            int realCount = 0;
            try {
                realCount = CResourceManager.DecodeLZSS(l.GetRange(0, size).ToArray(), ms);
            }
            catch (Exception)
            {
                throw new FF7Exception(eErrorCodes.NOT_LZSS, "Not a LZSS encoded file!");
            }

            // On remet le nouveau fichier à la bonne taille.
            ms.SetLength(realCount);
            // Setting Capacity equal to the length makes GetBuffer return an array holding exactly
            // the decompressed bytes, with no spare tail; LoadInformationsDAT finds the model-info
            // block from the array's length.
            ms.Capacity = realCount;

            // The stream's position is left wherever DecodeLZSS stopped writing; callers read it
            // through GetBuffer, ToArray or an explicit Seek.
            return ms;
        }

        /// <summary>
        /// Compresse un flux binaire avec LZSS.
        /// </summary>
        /// <param name="pMsDec">Le tableau de byte à compresser.</param>
        /// <returns>Le tableau de byte compressé.</returns>
        public static byte[] Compress(MemoryStream pMsDec)
        {
            // Compresses into a separate stream, which is closed once its bytes have been copied
            // out.
            MemoryStream msc = new MemoryStream();
            
            // GetBuffer returns the whole internal array, including any capacity beyond Length, so
            // both save methods set Capacity to Length before calling this.
            CResourceManager.EncodeLZSS(pMsDec.GetBuffer(), msc);
            byte[] buffer = msc.ToArray();

            msc.Close();

            return buffer;
        }

        /// <summary>
        /// Get the entity index associated with the model index.
        /// </summary>
        /// <param name="pModelId">The model index.</param>
        /// <returns>Index of the entity associated with the model.</returns>
        public int GetAssociatedEntity(int pModelId)
        {
            // Models are given to entities in entity order: the n-th entity, counting from 0,
            // whose script 0 contains an EVT_CHAR event owns model n. If entities 0, 2 and 5 hold
            // EVT_CHAR, model 1 maps to entity 2; returns -1 when fewer entities qualify.
            int assModelId = -1;

            for (int e = 0; e < m_entities.Count; e++)
            {
                // Only script 0 is searched, so it must already be decoded; LoadInformationsDAT
                // calls this only after every script has gone through GetEvents.
                int evt = m_entities[e].Scripts[0].FindIndex(0,
                    pObj => pObj.OpCode == eventOpCodes.EVT_CHAR);

                if (evt != -1)
                {
                    assModelId++;

                    if (assModelId == pModelId)
                        return e;
                }
            }

            return -1;
        }

        #endregion

        #region Chargers Unloaders.

        /// <summary>
        /// Décharge chaque ressources pour pouvoir recharger un nouveau fichier.
        /// </summary>
        private void Unload()
        {
            // Resets the per-file state before a new load, so values from the previous field
            // cannot leak into it.
            WriteLineLog("Unloading resources...");

            m_decHeader = null;
            m_decFile = null;
            m_adressPSX = null;
            m_nbrUnkNames = 0;
            m_unk = 0;
            m_adrTable = 0;
            m_adrWalkmesh = 0;
            m_nbrAkaos = 0;
            m_unk3 = null;
            m_unkNames = null;
            m_adrAkaos = null;
            m_adrMessages = null;
            m_messages = null;
            m_Akaos = null;
            m_isExtractedFromFile = false;
            m_isExtractedFromIso = false;

            // Event lists are emptied before the entity list is cleared, so any outside reference
            // to an old entity also sees empty scripts.
            foreach (CFieldEntity entity in m_entities)
            {
                foreach (CEventList script_list in entity.Scripts)
                {
                    script_list.Clear();
                }
            }

            // Models are cleared together with entities because the DAT pass rebuilds both and the
            // BSX pass indexes m_models by position.
            m_entities.Clear();
            m_models.Clear();

            // These members are static, so unloading here also resets them for every other
            // CFieldManager instance in the process.
            FF7EventObject.EventsAlone.Clear();
            FF7EventObject.m_seq = 0;
        }

        /// <summary>
        /// Charge un champ.
        /// </summary>
        /// <param name="pIsoFile">Le fichier ISO pointé par le CUErManager.</param>
        /// <param name="pFieldFile">Le nom du fichier visé.</param>
        /// <param name="pWhat">Ce qu'il faut charger.</param>
        /// <param name="pFrom">D'ou il faut charger.</param>
        private void Load(string pIsoFile, string pFieldFile, eLoadValues pWhat, eLoadFromValues pFrom, bool pDecodeFlow)
        {
            // Stored before reading so that LoadInformationsBSX can tell a disc load (path set)
            // from a file load (null).
            m_isoFile = pIsoFile;

            // Determine what file to be load/saved of: .Dat and .BSX
            m_datFile = pFieldFile;
            // Both names are derived from one argument by swapping extensions: "ROOM.BSX" gives
            // "ROOM.DAT" and keeps "ROOM.BSX", a bare "ROOM" gets both suffixes. The match is
            // case-sensitive, so only upper-case extensions are recognised.
            if (m_datFile.Contains(".BSX"))
                m_datFile = m_datFile.Remove(m_datFile.LastIndexOf('.'), ".BSX".Length);
            if (!m_datFile.Contains(".DAT"))
                m_datFile += ".DAT";

            // Same derivation for the BSX name; Remove drops 4 characters starting at the last
            // dot.
            m_bsxFile = pFieldFile;
            if (m_bsxFile.Contains(".DAT"))
                m_bsxFile = m_bsxFile.Remove(m_bsxFile.LastIndexOf('.'), ".DAT".Length);
            if (!m_bsxFile.Contains(".BSX"))
                m_bsxFile += ".BSX";

            // Must be set before the scripts are decoded, because GetEvents reads it while
            // LoadInformationsDAT runs.
            m_decodeFlow = pDecodeFlow;

            // Unload runs after the names are stored but before any parsing, so the entity and
            // model lists start empty.
            Unload();
            WriteLineLog("Loading...");

            switch (pFrom)
            {
                // A single CUpdateManager locates and extracts each file by name inside the image.
                case eLoadFromValues.ISO:
                    {
                        CUpdateManager ue = new CUpdateManager(m_isoFile);
                        uint fileEa, fileSi;

                        // The DAT is read first: it creates the models that the BSX pass fills in.
                        // A MODELS-only load reaches the BSX pass with an empty model list, so a
                        // BSX holding models fails its count check.
                        if (pWhat == eLoadValues.SCRIPT_AND_EVENTS || pWhat == eLoadValues.EVERYTHING)
                        {
                            ue.ReadFileInformations(m_datFile, out fileEa, out fileSi);

                            byte[] datData = ue.ExtractFile(fileEa, fileSi);

                            LoadInformationsDAT(datData);
                        }

                        // ReadFileInformations returns the file's position and size through its
                        // out parameters, and ExtractFile reads those bytes from the image.
                        if (pWhat == eLoadValues.MODELS || pWhat == eLoadValues.EVERYTHING)
                        {
                            ue.ReadFileInformations(m_bsxFile, out fileEa, out fileSi);

                            byte[] bsxData = ue.ExtractFile(fileEa, fileSi);

                            LoadInformationsBSX(bsxData);
                        }

                        // Only set after both reads succeed; an exception leaves both flags false,
                        // so message methods keep refusing.
                        m_isExtractedFromIso = true;
                        WriteLineLog("Loaded from ISO [" + m_isoFile + "].");

                        break;
                    }
                // For loose files the paths are used as given, relative to the process's working
                // folder when they are not absolute.
                case eLoadFromValues.FILE:
                    {
                        switch (pWhat) {
                            case eLoadValues.SCRIPT_AND_EVENTS:
                                LoadInformationsDAT(File.ReadAllBytes(m_datFile));

                                break;
                            case eLoadValues.MODELS:
                                LoadInformationsBSX(File.ReadAllBytes(m_bsxFile));

                                break;
                            // For a full load a missing BSX is tolerated: models then keep only
                            // the infos from the DAT, with null bones, parts and animations.
                            case eLoadValues.EVERYTHING:
                                LoadInformationsDAT(File.ReadAllBytes(m_datFile));

                                // File.Exists is checked only for the BSX; a missing DAT makes
                                // ReadAllBytes throw.
                                if (File.Exists(m_bsxFile)) {
                                    LoadInformationsBSX(File.ReadAllBytes(m_bsxFile));
                                }

                                break;
                        }

                        // Marks the manager as loaded, which GetMessages, SetMessages,
                        // UpdateWindows and SetEvents require.
                        m_isExtractedFromFile = true;
                        WriteLineLog("Loaded from file [" + pFieldFile + "].");

                        break;
                    }
            }
        }

        /// <summary>
        /// Sauvegarde le champ dans le fichier ISO ou le fichier extrait d'ISO.
        /// </summary>
        private void Save(string pIsoFile, string pFieldFile, eLoadValues pWhat, eLoadFromValues pFrom)
        {
            // Cleared up front so a file save or a failed disc save never reports a move left over
            // from an earlier call.
            m_isMovedInIso = false;

            switch (pFrom)
            {
                case eLoadFromValues.ISO:
                    {
                        // An empty pIsoFile falls back to the loaded image; pIsoFile must not be
                        // null, since .Length is read on it.
                        CUpdateManager ue = new CUpdateManager(pIsoFile.Length == 0 ? m_isoFile: pIsoFile);

                        switch (pWhat)
                        {
                            case eLoadValues.EVERYTHING:
                                // The DAT is encoded before the BSX, so model counts that
                                // SaveInformationsBSX writes into ModelsInfos only reach a DAT
                                // saved afterwards.
                                m_isMovedInIso = ue.UpdateFile(m_datFile, this.SaveInformationsDAT());
                                // The |= keeps the flag true if either file was moved.
                                m_isMovedInIso |= ue.UpdateFile(m_bsxFile, this.SaveInformationsBSX());
                                break;
                            case eLoadValues.SCRIPT_AND_EVENTS:
                                m_isMovedInIso = ue.UpdateFile(m_datFile, this.SaveInformationsDAT());
                                break;
                            case eLoadValues.MODELS:
                                m_isMovedInIso = ue.UpdateFile(m_bsxFile, this.SaveInformationsBSX());
                                break;
                        }

                        WriteLineLog("Saved in ISO [" + (pIsoFile.Length == 0 ? m_isoFile : pIsoFile) + "].");
                        break;
                    }
                // For files the caller's path is written directly; m_datFile and m_bsxFile are
                // updated by the public wrappers, not here.
                case eLoadFromValues.FILE:
                    {
                        switch (pWhat)
                        {
                            case eLoadValues.SCRIPT_AND_EVENTS:
                                // The freshly encoded and compressed DAT replaces the whole file
                                // at pFieldFile.
                                File.WriteAllBytes(pFieldFile, this.SaveInformationsDAT());
                                break;
                            case eLoadValues.MODELS:
                                File.WriteAllBytes(pFieldFile, this.SaveInformationsBSX());
                                break;
                        }

                        WriteLineLog("Saved in file [" + pFieldFile + "].");
                        break;
                    }
            }
        }

        private byte[] SaveInformationsDAT()
        {
            // Rebuilds the decompressed DAT in order: header copy, 16-byte info block, names,
            // music addresses, script address table, scripts, message table, padding, music
            // blocks, five raw sections and model infos. Offsets are patched afterwards by seeking
            // back, then the result is size-checked and compressed.
            MemoryStream ms = new MemoryStream();

            //Debut
            ms.Write(m_decHeader, 0, m_myParams.SIZE_HEADER);

            // offsetS follows the write position counted from the end of the header, which is the
            // base of every offset stored in the file; the stream position is always SIZE_HEADER +
            // offsetS, except during the seeks back.
            ushort offsetS = 0;

            //Begin ----------------
            ms.WriteByte(m_nbrUnkNames);
            // The info block written here is 16 bytes: unknown-name count, m_unk, entity count,
            // model count, two zero bytes, music count, then 9 bytes kept from loading.
            ms.WriteByte(m_unk);
            // The counts are cast to byte, so they only stay correct for up to 255 entities and
            // 255 models.
            ms.WriteByte((byte)m_entities.Count);
            ms.WriteByte((byte)m_models.Count);
            // Two placeholder bytes; the message table address is written later at ADR_TABLE, once
            // the scripts have been laid out.
            ms.WriteByte((byte)0);
            ms.WriteByte((byte)0);
            ms.WriteByte(m_nbrAkaos);
            // m_unk3 must hold at least 9 bytes; it comes from the DAT load.
            ms.Write(m_unk3, 0, 9);
            //End ------------------

            offsetS += m_myParams.START_NAMES;

            //Begin UnknownNames
            for (int i = 0; i < m_nbrUnkNames; i++)
            {
                // Each name takes an 8-byte slot: its Latin1 bytes, one per character, then zero
                // padding. A name longer than 8 characters would write past its slot while offsetS
                // still advances by 8, so names must stay within 8 characters.
                ms.Write(System.Text.Encoding.Latin1.GetBytes(m_unkNames[i]), 0, m_unkNames[i].Length);
                // Names read at load keep their trailing zero bytes as characters, so an unchanged
                // name is already 8 long and gets no padding.
                for (int j = m_unkNames[i].Length; j < 8; j++)
                {
                    ms.WriteByte(0);
                }

                // Advances by exactly one slot, matching the 8-byte stride the loader uses for
                // names.
                offsetS += 8;
            }
            //End UnknonwNames

            //Begin Entities_Names_Model
            for (int i = 0; i < m_entities.Count; i++)
            {
                // Entity names follow the same 8-byte slot rule as the unknown names.
                ms.Write(System.Text.Encoding.Latin1.GetBytes(m_entities[i].Name), 0, m_entities[i].Name.Length);

                for (int j = m_entities[i].Name.Length; j < 8; j++)
                {
                    ms.WriteByte(0);
                }

                offsetS += 8;
            }
            //End Entities_Names_Model

            //Begin AkaoAdrs
            ushort _offsetAkao = 0;
            // The music addresses are written with their old values for now and rewritten further
            // down, once the shift caused by scripts and messages is known.
            if (m_nbrAkaos > 0)
            {
                // Remembers where the address slots start so the later pass can seek back to them.
                _offsetAkao = offsetS;
                for (int i = 0; i < m_nbrAkaos; i++)
                {
                    ms.Write(BitConverter.GetBytes(m_adrAkaos[i]), 0, 4);

                    offsetS += 4;
                }
            }
            //End AkaoAdrs

            //Begin EntityAdrScript
            ushort offsetEA = offsetS;
            // Reserves the script address table, 32 two-byte slots per entity, 64 bytes each; the
            // bytes are written in the script loop below by seeking to each slot.
            offsetS += (ushort)(m_entities.Count * 32 * 2);
            //End EntityAdrScript 

            ushort _offsetScript = offsetS;
            // Both counters start at the first byte after the address table: _offsetNewScript is
            // the next free byte, _offsetScript the address given to the current script.
            ushort _offsetNewScript = offsetS;

            //Begin Script
            SaveEvents();
            int _idE, _idS;
            int _cpt;
            byte[] tempBuffer = null;
            // Scripts are laid out one after another in entity order, then script order.
            for (_idE = 0; _idE < m_entities.Count; _idE++) {
                tempBuffer = null;
                for (_idS = 0; _idS < 32; _idS++) {
                    // ToArray gives a copy of the script's bytes; an empty list stands for an
                    // absent script.
                    tempBuffer = m_entities[_idE].ScriptData[_idS].ToArray();

                    // Only non-empty scripts claim space; an empty one leaves the free offset
                    // untouched.
                    if (tempBuffer.Length > 0)
                        _offsetScript = _offsetNewScript;

                    // Slot position: header size + table start + entity * 64 + script * 2. For
                    // entity 2, script 5 that is SIZE_HEADER + offsetEA + 138.
                    ms.Seek(m_myParams.SIZE_HEADER + offsetEA + _idE * 64 + _idS * 2, SeekOrigin.Begin);
                    ms.Write(BitConverter.GetBytes(tempBuffer.Length > 0 ? _offsetScript : (ushort)0), 0, 2);

                    if (tempBuffer.Length > 0) {
                        // Seeks to the script's own offset, which is always the current end of the
                        // stream because scripts follow each other without gaps.
                        ms.Seek(_offsetScript + m_myParams.SIZE_HEADER, SeekOrigin.Begin);
                        ms.Write(tempBuffer, 0, tempBuffer.Length);
                        // offsetS and _offsetNewScript move together, so after the loop offsetS
                        // points just past the last script.
                        offsetS += (ushort)tempBuffer.Length;
                        _offsetNewScript += (ushort)tempBuffer.Length;
                    }
                }
            }
            //End Script

            //Begin MessagesTableAdr
            m_adrTable = offsetS;
            // The message table starts right after the scripts; its address is written into the
            // info block at ADR_TABLE.
            ms.Seek(m_myParams.SIZE_HEADER + m_myParams.ADR_TABLE, SeekOrigin.Begin);
            ms.Write(BitConverter.GetBytes(m_adrTable), 0, 2);
            //End MessagesTableAdr

            ms.Seek(0, SeekOrigin.End);

            //Begin Messages
            ms.Write(BitConverter.GetBytes(m_messages.Length), 0, 2);
            // The count is written as 2 bytes, the low half of the int.
            offsetS += 2;
            // Text starts after the count word and one 2-byte pointer per message. Pointers are
            // relative to the table start: with the table at 0x400 and 3 messages, the first text
            // sits at 0x408 and its pointer is 8.
            ushort adrMsg = (ushort)(offsetS + (m_messages.Length * 2));
            for (int i = 0; i < m_messages.Length; i++) {
                // adrMsg is an unsigned short, so the subtraction is done in int and only its low
                // 2 bytes are written.
                ms.Write(BitConverter.GetBytes(adrMsg - m_adrTable), 0, 2);
                offsetS += 2;
                adrMsg += (ushort)m_messages[i].Length;
            }
            // An empty table still gets two zero bytes after its count.
            if (m_messages.Length == 0) {
                ms.WriteByte(0);
                ms.WriteByte(0);
                offsetS += 2;
                adrMsg += 2;
            }
            // Texts are written in index order so they land exactly where the pointers computed
            // above say.
            for (int i = 0; i < m_messages.Length; i++) {
                for (int j = 0; j < m_messages[i].Length; j++) {
                    // Each character is cast to a byte, so message strings must hold one byte per
                    // character, as the Latin1 decoding at load and EncodeString produce them.
                    ms.WriteByte((byte) m_messages[i][j]);
                }
                offsetS += (ushort)m_messages[i].Length;
            }
            //End Messages

            //Begin WalkMesh
            while (offsetS % 4 != 0)
            {
                // Pads with zeros up to a multiple of 4: offsetS 0x50B gets one byte and becomes
                // 0x50C, so the data that follows starts 4-byte aligned.
                ms.WriteByte(0);
                offsetS++;
            }

            // _cpt is the shift between where the data after the messages now starts and where it
            // started at load: the old first music address if there is music, otherwise the old
            // walkmesh offset.
            if (m_nbrAkaos > 0)
            {
                // With the first music block originally at 0x900 and offsetS now 0x940, _cpt is
                // 0x40; a negative shift is possible when scripts or messages shrank.
                _cpt = offsetS - (int)m_adrAkaos[0];
                ms.Seek(_offsetAkao + m_myParams.SIZE_HEADER, SeekOrigin.Begin);
                // Seeks back to the address slots reserved before the script table.
                for (int i = 0; i < m_nbrAkaos; i++)
                {
                    // uint plus int is computed as a long; only its low 4 bytes are written, so
                    // negative shifts also wrap into the right 32-bit value.
                    ms.Write(BitConverter.GetBytes(m_adrAkaos[i] + _cpt), 0, 4);
                }
            }
            else
            {
                // Without music, the walkmesh section is the first thing after the messages, so
                // its old offset gives the shift.
                _cpt = offsetS - m_adrWalkmesh;
            }

            // Overwrites bytes 4 to 27 of the header copy, which hold m_adressPSX[1] to [6]; entry
            // 0 stays, so every section offset computed as a difference from it moves by _cpt.
            ms.Seek(4, SeekOrigin.Begin);
            for (int _i = 1; _i < 7; _i++)
            {
                // The arrays keep their load-time values, so repeated saves compute the shift from
                // the same originals and stay consistent.
                ms.Write(BitConverter.GetBytes(m_adressPSX[_i] + _cpt), 0, 4);
            }

            ms.Seek(0, SeekOrigin.End);
            //End WalkMesh

            //Begin MusicData
            if (m_nbrAkaos > 0)
            {
                // Music blocks are copied unchanged in their original order; the first one starts
                // at the aligned offsetS, the position _cpt was computed from.
                for (int j = 0; j < m_nbrAkaos; j++)
                {
                    ms.Write(m_Akaos[j].data, 0, (int)m_Akaos[j].size);
                }
            }
            //End MusicData

            //Begin SomethingData
            for (int j = 0; j < 5; j++)
            {
                // The five raw areas copied at load, in order, keeping their old relative spacing;
                // the last one ends where the model-info block begins.
                ms.Write(m_otherDatas[j].data, 0, (int)m_otherDatas[j].size);
            }
            //End SomethingData

            //Begin ModelsInfos
            ms.Write(BitConverter.GetBytes((ushort)(4 + m_models.Count * 8)), 0, 2);
            // The block opens with a 2-byte total size (4 + 8 per model, so 28 for 3 models) and a
            // 2-byte model count, then 8 bytes per model.
            ms.Write(BitConverter.GetBytes((ushort) m_models.Count), 0, 2);
            // It is written last because the loader locates it by counting back from the end of
            // the file.
            if (m_models.Count > 0) {
                foreach (CFieldModel model in m_models) {
                    StrModelInfos infos = model.ModelsInfos;
                    // Byte order matches the load offsets p to p + 7; unk[0] sits between
                    // num_anims and model_visible, unk[1] before char_id.
                    ms.WriteByte(infos.modele_yeux);
                    ms.WriteByte(infos.num_bones);
                    ms.WriteByte(infos.num_parts);
                    ms.WriteByte(infos.num_anims);
                    ms.WriteByte(infos.unk[0]);
                    ms.WriteByte(infos.model_visible);
                    ms.WriteByte(infos.unk[1]);
                    ms.WriteByte(infos.char_id);
                }
            }
            //End ModelsInfos

            ms.Capacity = (int) ms.Length;

            // Closing a MemoryStream still allows ToArray, which the size check and Compress's
            // GetBuffer use.
            ms.Close();

            // The limit applies to the uncompressed size and is checked before compressing; an
            // oversized field throws and nothing is written.
            if (ms.ToArray().Length > m_myParams.MAX_DAT_SIZE)
            {
                throw new FF7Exception("The file is too big (" + ms.ToArray().Length + " bytes > "
                    + m_myParams.MAX_DAT_SIZE + " bytes MAX), it cannot be used by the game!");
            }

            // Capacity was set to Length above, so Compress sees only the written bytes.
            return Compress(ms);
        }

        /// <summary>
        /// Each bone is 4 bytes: a signed 16-bit length, a parent byte and a has_mesh byte. Returns
        /// null rather than an empty list for zero bones; the save code tests for null.
        /// </summary>
        private List<StrModelBone> ReadBones(byte[] _buffer, int pNumBones, int pOffsetBones)
        {
            List<StrModelBone> bones = null;

          // pOffsetBones is a local copy, so the caller advances its own offset by 4 bytes per
          // bone.
          if (pNumBones > 0) 
          {
              bones = new List<StrModelBone>();
              for ( int j = 0; j < pNumBones; j++) 
              {
                  StrModelBone bone;

                  // Multi-byte values are read little-endian by BitConverter on little-endian
                  // machines.
                  bone.length = BitConverter.ToInt16(_buffer, pOffsetBones);
                  pOffsetBones += 2;
                  // The parent byte is stored as a char and cast back to a byte on save.
                  bone.parent = (char)_buffer[pOffsetBones++];
                  bone.has_mesh = _buffer[pOffsetBones++];

                  bones.Add(bone);
              }
          }

          return bones;
        }

        /// <summary>
        /// Reads 32-byte part headers and decodes each part's vertices, texture coordinates and
        /// polygon lists from the data area the header points to. Returns null for zero parts.
        /// </summary>
        private List<StrModelPart> ReadParts(byte[] _buffer, int pNumParts, int pOffsetParts)
        {
            List<StrModelPart> parties = null;

          // Like ReadBones, the caller advances past the headers itself, 32 bytes per part.
          if (pNumParts > 0) 
          {
              parties = new List<StrModelPart>();

            for (ushort i = 0; i < pNumParts; i++)
            {
                StrModelPart partie;

                partie.unk = _buffer[pOffsetParts++];
                partie.bone_index = _buffer[pOffsetParts++];
                partie.num_vertex = _buffer[pOffsetParts++];
                partie.num_texcoord = _buffer[pOffsetParts++];
                partie.num_quad_color_tex = _buffer[pOffsetParts++];
                partie.num_tri_color_tex = _buffer[pOffsetParts++];
                partie.num_quad_mono_tex = _buffer[pOffsetParts++];
                partie.num_tri_mono_tex = _buffer[pOffsetParts++];
                partie.num_tri_mono = _buffer[pOffsetParts++];
                partie.num_quad_mono = _buffer[pOffsetParts++];
                partie.num_tri_color = _buffer[pOffsetParts++];
                partie.num_quad_color = _buffer[pOffsetParts++];
                // Five 16-bit offsets follow the counts; all of them are relative to
                // offset_vertex.
                partie.num_flags = BitConverter.ToUInt16(_buffer, pOffsetParts);
                pOffsetParts += 2;
                partie.offset_poly = BitConverter.ToUInt16(_buffer, pOffsetParts);
                pOffsetParts += 2;
                partie.offset_texcoord = BitConverter.ToUInt16(_buffer, pOffsetParts);
                pOffsetParts += 2;
                partie.offset_flags = BitConverter.ToUInt16(_buffer, pOffsetParts);
                pOffsetParts += 2;
                partie.offset_control = BitConverter.ToUInt16(_buffer, pOffsetParts);
                pOffsetParts += 2;
                partie.buffer_size = BitConverter.ToUInt16(_buffer, pOffsetParts);
                pOffsetParts += 2;
                // The top bit is cleared so the value can be used as an index into _buffer;
                // SaveInformationsBSX sets it again when writing headers.
                partie.offset_vertex = BitConverter.ToUInt32(_buffer, pOffsetParts) & 0x7FFFFFFF;
                pOffsetParts += 4;
                partie.offset_prec = BitConverter.ToUInt32(_buffer, pOffsetParts);
                pOffsetParts += 4;

                partie.vertices = new List<StrVertex>();
                // Vertices start 4 bytes after offset_vertex and take 8 bytes each: x, y, z as
                // signed 16-bit values, then 2 unread bytes. Vertex 2's x is at offset_vertex +
                // 20.
                for (int j = 0; j < partie.num_vertex; j++)
                {
                    StrVertex vert;

                    // partie.offset_vertex is unsigned, so the sum is cast to int before indexing.
                    vert.x = BitConverter.ToInt16(_buffer, (int)(partie.offset_vertex + 4) + j * 8);
                    vert.y = BitConverter.ToInt16(_buffer, (int)(partie.offset_vertex + 6) + j * 8);
                    vert.z = BitConverter.ToInt16(_buffer, (int)(partie.offset_vertex + 8) + j * 8);

                    partie.vertices.Add(vert);
                }

                // Texture coordinates are 2 bytes each, u then v, at offset_vertex +
                // offset_texcoord.
                partie.texcoords = new List<StrTexcoord>();
                for (int j = 0; j < partie.num_texcoord; j++)
                {
                    StrTexcoord text;

                    // Coordinates are single bytes.
                    text.u = _buffer[(int)partie.offset_vertex + partie.offset_texcoord + j * 2];
                    text.v = _buffer[(int)partie.offset_vertex + partie.offset_texcoord + j * 2 + 1];

                    partie.texcoords.Add(text);
                }

                // A single cursor runs through all polygon types in a fixed order and record size:
                // quad color tex 24 bytes, tri color tex 20, quad mono tex 12, tri mono tex 12,
                // tri mono 8, quad mono 8, tri color 16, quad color 20. Reordering these loops
                // would misread every later type.
                int a = (int)partie.offset_vertex + partie.offset_poly;
                partie.quad_color_tex = new List<StrColorTex[]>();
                for (int j = 0; j < partie.num_quad_color_tex; j++)
                {
                    StrColorTex[] tabQCT = new StrColorTex[4];

                    // For quads the third stored value goes to slot 3 and the fourth to slot 2;
                    // vertex indices, colors and texture bytes all follow this 0, 1, 3, 2 order.
                    tabQCT[0].v = _buffer[a++];
                    tabQCT[1].v = _buffer[a++];
                    tabQCT[3].v = _buffer[a++];
                    tabQCT[2].v = _buffer[a++];
                    tabQCT[0].c.r = _buffer[a++];
                    tabQCT[0].c.g = _buffer[a++];
                    tabQCT[0].c.b = _buffer[a++];
                    tabQCT[0].n = _buffer[a++];
                    tabQCT[1].c.r = _buffer[a++];
                    tabQCT[1].c.g = _buffer[a++];
                    tabQCT[1].c.b = _buffer[a++];
                    tabQCT[1].n = _buffer[a++];
                    tabQCT[3].c.r = _buffer[a++];
                    tabQCT[3].c.g = _buffer[a++];
                    tabQCT[3].c.b = _buffer[a++];
                    tabQCT[3].n = _buffer[a++];
                    tabQCT[2].c.r = _buffer[a++];
                    tabQCT[2].c.g = _buffer[a++];
                    tabQCT[2].c.b = _buffer[a++];
                    tabQCT[2].n = _buffer[a++];
                    tabQCT[0].t = _buffer[a++];
                    tabQCT[1].t = _buffer[a++];
                    tabQCT[3].t = _buffer[a++];
                    tabQCT[2].t = _buffer[a++];

                    partie.quad_color_tex.Add(tabQCT);
                }

                partie.tri_color_tex = new List<StrColorTex[]>();
                for (int j = 0; j < partie.num_tri_color_tex; j++)
                {
                    StrColorTex[] tabTCT = new StrColorTex[3];

                    // Triangles store three vertex bytes and one skipped byte, keeping records
                    // 4-byte aligned.
                    tabTCT[0].v = _buffer[a++];
                    tabTCT[1].v = _buffer[a++];
                    tabTCT[2].v = _buffer[a++];
                    // The skipped byte after the three vertex indices.
                    a++;
                    tabTCT[0].c.r = _buffer[a++];
                    tabTCT[0].c.g = _buffer[a++];
                    tabTCT[0].c.b = _buffer[a++];
                    tabTCT[0].n = _buffer[a++];
                    tabTCT[1].c.r = _buffer[a++];
                    tabTCT[1].c.g = _buffer[a++];
                    tabTCT[1].c.b = _buffer[a++];
                    tabTCT[1].n = _buffer[a++];
                    tabTCT[2].c.r = _buffer[a++];
                    tabTCT[2].c.g = _buffer[a++];
                    tabTCT[2].c.b = _buffer[a++];
                    tabTCT[2].n = _buffer[a++];
                    tabTCT[0].t = _buffer[a++];
                    tabTCT[1].t = _buffer[a++];
                    tabTCT[2].t = _buffer[a++];
                    // A second skipped byte after the three texture bytes, making 20 bytes in all.
                    a++;

                    partie.tri_color_tex.Add(tabTCT);
                }

                // Mono-textured polygons share one color and normal byte per polygon, kept in a
                // parallel list at the same index.
                partie.quad_mono_tex = new List<StrMonoTex[]>();
                partie.quad_mono_tex_commun = new List<StrMonoTexCommun>();
                for (int j = 0; j < partie.num_quad_mono_tex; j++)
                {
                    StrMonoTex[] tabQMT = new StrMonoTex[4];
                    StrMonoTexCommun QMTc;

                    // Quad order 0, 1, 3, 2 again, for both vertices and texture bytes.
                    tabQMT[0].v = _buffer[a++];
                    tabQMT[1].v = _buffer[a++];
                    tabQMT[3].v = _buffer[a++];
                    tabQMT[2].v = _buffer[a++];
                    // One color for the whole polygon, then its n byte.
                    QMTc.c.r = _buffer[a++];
                    QMTc.c.g = _buffer[a++];
                    QMTc.c.b = _buffer[a++];
                    QMTc.n = _buffer[a++];
                    // Texture bytes follow the shared color.
                    tabQMT[0].t = _buffer[a++];
                    tabQMT[1].t = _buffer[a++];
                    tabQMT[3].t = _buffer[a++];
                    tabQMT[2].t = _buffer[a++];

                    partie.quad_mono_tex.Add(tabQMT);
                    partie.quad_mono_tex_commun.Add(QMTc);
                }

                partie.tri_mono_tex = new List<StrMonoTex[]>();
                partie.tri_mono_tex_commun = new List<StrMonoTexCommun>();
                for (int j = 0; j < partie.num_tri_mono_tex; j++)
                {
                    StrMonoTex[] tabTMT = new StrMonoTex[3];
                    StrMonoTexCommun TMTc;

                    // 3 vertices, a pad byte, one color, 3 texture bytes, a pad byte: 12 bytes.
                    tabTMT[0].v = _buffer[a++];
                    tabTMT[1].v = _buffer[a++];
                    tabTMT[2].v = _buffer[a++];
                    a++;
                    TMTc.c.r = _buffer[a++];
                    TMTc.c.g = _buffer[a++];
                    TMTc.c.b = _buffer[a++];
                    TMTc.n = _buffer[a++];
                    tabTMT[0].t = _buffer[a++];
                    tabTMT[1].t = _buffer[a++];
                    tabTMT[2].t = _buffer[a++];
                    a++;

                    partie.tri_mono_tex.Add(tabTMT);
                    partie.tri_mono_tex_commun.Add(TMTc);
                }
                
                // Untextured mono polygons hold only vertex indices and one shared color.
                partie.tri_mono = new List<StrMono[]>();
                partie.tri_mono_commun = new List<StrMonoCommun>();
                for (int j = 0; j < partie.num_tri_mono; j++)
                {
                    StrMono[] tabTM = new StrMono[3];
                    StrMonoCommun TMc;

                    tabTM[0].v = _buffer[a++];
                    tabTM[1].v = _buffer[a++];
                    tabTM[2].v = _buffer[a++];
                    a++;
                    // For triangles the pad byte sits between the indices and the color.
                    TMc.c.r = _buffer[a++];
                    TMc.c.g = _buffer[a++];
                    TMc.c.b = _buffer[a++];
                    TMc.n = _buffer[a++];

                    partie.tri_mono.Add(tabTM);
                    partie.tri_mono_commun.Add(TMc);
                }

                // Quads need no pad byte: four indices fill the 4 bytes.
                partie.quad_mono = new List<StrMono[]>();
                partie.quad_mono_commun = new List<StrMonoCommun>();
                for (int j = 0; j < partie.num_quad_mono; j++)
                {
                    StrMono[] tabQM = new StrMono[4];
                    StrMonoCommun QMc;

                    tabQM[0].v = _buffer[a++];
                    tabQM[1].v = _buffer[a++];
                    tabQM[3].v = _buffer[a++];
                    tabQM[2].v = _buffer[a++];
                    QMc.c.r = _buffer[a++];
                    QMc.c.g = _buffer[a++];
                    QMc.c.b = _buffer[a++];
                    QMc.n = _buffer[a++];

                    partie.quad_mono.Add(tabQM);
                    partie.quad_mono_commun.Add(QMc);
                }

                // Per-vertex colors without texture: indices, a pad byte, then 3 colors of 4
                // bytes.
                partie.tri_color = new List<StrColor[]>();
                for (int j = 0; j < partie.num_tri_color; j++)
                {
                    StrColor[] tabTC = new StrColor[3];

                    tabTC[0].v = _buffer[a++];
                    tabTC[1].v = _buffer[a++];
                    tabTC[2].v = _buffer[a++];
                    a++;
                    tabTC[0].c.r = _buffer[a++];
                    tabTC[0].c.g = _buffer[a++];
                    tabTC[0].c.b = _buffer[a++];
                    tabTC[0].n = _buffer[a++];
                    tabTC[1].c.r = _buffer[a++];
                    tabTC[1].c.g = _buffer[a++];
                    tabTC[1].c.b = _buffer[a++];
                    tabTC[1].n = _buffer[a++];
                    tabTC[2].c.r = _buffer[a++];
                    tabTC[2].c.g = _buffer[a++];
                    tabTC[2].c.b = _buffer[a++];
                    tabTC[2].n = _buffer[a++];
                    partie.tri_color.Add(tabTC);
                }

                // Per-vertex colored quads use the same 0, 1, 3, 2 slot order.
                partie.quad_color = new List<StrColor[]>();
                for (int j = 0; j < partie.num_quad_color; j++)
                {
                    StrColor[] tabQC = new StrColor[4];

                    tabQC[0].v = _buffer[a++];
                    tabQC[1].v = _buffer[a++];
                    tabQC[3].v = _buffer[a++];
                    tabQC[2].v = _buffer[a++];
                    tabQC[0].c.r = _buffer[a++];
                    tabQC[0].c.g = _buffer[a++];
                    tabQC[0].c.b = _buffer[a++];
                    tabQC[0].n = _buffer[a++];
                    tabQC[1].c.r = _buffer[a++];
                    tabQC[1].c.g = _buffer[a++];
                    tabQC[1].c.b = _buffer[a++];
                    tabQC[1].n = _buffer[a++];
                    tabQC[3].c.r = _buffer[a++];
                    tabQC[3].c.g = _buffer[a++];
                    tabQC[3].c.b = _buffer[a++];
                    tabQC[3].n = _buffer[a++];
                    tabQC[2].c.r = _buffer[a++];
                    tabQC[2].c.g = _buffer[a++];
                    tabQC[2].c.b = _buffer[a++];
                    tabQC[2].n = _buffer[a++];
                    partie.quad_color.Add(tabQC);
                }

                // The high byte of num_flags gives a byte count, rounded up to a multiple of 4:
                // 0x0A05 gives 10, rounded to 12.
                int l = ((int) (partie.num_flags >> 8));
                while (l % 4 != 0) l++;

                // The raw copy spans offset_control bytes plus that rounded flag length when
                // num_flags is non-zero; with offset_control 0x200 it is 0x20C bytes. This copy is
                // what SaveInformationsBSX writes back, so edits to the decoded lists are not
                // saved.
                partie.data = new byte[partie.offset_control + (partie.num_flags > 0 ? l : 0)];

                // Copied from the absolute vertex address, the same base the decoded offsets use.
                for (int j = 0; j < partie.data.Length; j++)
                {
                    partie.data[j] = _buffer[partie.offset_vertex + j];
                }

                // StrModelPart is a struct, so the finished value is copied into the list.
                parties.Add(partie);
            }
          }

            return parties;
        }

        /// <summary>
        /// Reads 16-byte animation headers and expands every channel into one frame per animation
        /// frame, holding three rotations in degrees and three translations. Always returns a list,
        /// empty for zero animations.
        /// </summary>
        private List<StrModelAnimation> ReadAnims(byte[] _buffer, int pNumAnims, int pOffsetAnims)
        {
            List<StrModelAnimation> anims = new List<StrModelAnimation>();

            // The header is 2 + 1 + 1 + 1 + 1 + 2 + 2 + 2 + 4 = 16 bytes, which is why callers
            // advance 16 bytes per animation.
            for (int i = 0; i < pNumAnims; i++)
            {
                StrModelAnimation anim;

                // pOffsetAnims is local; the caller advances its own offset.
                anim.num_frames = BitConverter.ToUInt16(_buffer, pOffsetAnims);
                pOffsetAnims += 2;
                anim.num_channels = _buffer[pOffsetAnims++];
                anim.num_frames_translation = _buffer[pOffsetAnims++];
                anim.num_static_translation = _buffer[pOffsetAnims++];
                anim.num_frames_rotation = _buffer[pOffsetAnims++];
                anim.offset_frames_translation = BitConverter.ToUInt16(_buffer, pOffsetAnims);
                pOffsetAnims += 2;
                anim.offset_static_translation = BitConverter.ToUInt16(_buffer, pOffsetAnims);
                pOffsetAnims += 2;
                anim.offset_frames_rotation = BitConverter.ToUInt16(_buffer, pOffsetAnims);
                pOffsetAnims += 2;
                // The top bit is cleared for indexing and set again by SaveInformationsBSX.
                anim.offset_data = BitConverter.ToUInt32(_buffer, pOffsetAnims) & 0x7FFFFFFF;
                pOffsetAnims += 4;

                // The data block starts with 4 bytes, then one 8-byte descriptor per channel: a
                // flag byte, three rotation bytes, three translation bytes, one unread byte.
                anim._channels = new List<StrModelChannel>();
                for (int j = 0; j < anim.num_channels; j++)
                {
                    StrModelChannel channel;

                    channel._frames = new List<StrModelFrame>();
                    
                    // Descriptor j starts at offset_data + 4 + j * 8.
                    byte flag = _buffer[anim.offset_data + 4 + j * 8];
                    byte bytesForRotationX = _buffer[anim.offset_data + 4 + j * 8 + 1];
                    byte bytesForRotationY = _buffer[anim.offset_data + 4 + j * 8 + 2];
                    byte bytesForRotationZ = _buffer[anim.offset_data + 4 + j * 8 + 3];
                    byte bytesForTranslationX = _buffer[anim.offset_data + 4 + j * 8 + 4];
                    byte bytesForTranslationY = _buffer[anim.offset_data + 4 + j * 8 + 5];
                    byte bytesForTranslationZ = _buffer[anim.offset_data + 4 + j * 8 + 6];

                    // Every channel gets num_frames frames, whether its values vary or not.
                    for (int l = 0; l < anim.num_frames; l++)
                    {
                        StrModelFrame tempFrame;

                        // Flag bits 0 to 2 mark rotations that change per frame; the byte is then
                        // read at offset_frames_rotation + index * num_frames + frame. Bytes map
                        // to degrees by * 360 / 255, so 64 gives about 90.35 and 255 gives 360.
                        if ((flag & (1 << 0)) == (1 << 0)) {
                            tempFrame.rotation_x = (((float) (_buffer[anim.offset_data + anim.offset_frames_rotation + bytesForRotationX * anim.num_frames + l])) * 360 / 255);
                        } else {
                            // When the bit is clear, the descriptor byte itself is the constant
                            // rotation.
                            tempFrame.rotation_x = ((float) bytesForRotationX) * 360 / 255;
                        }

                        if ((flag & (1 << 1)) == (1 << 1)) {
                            tempFrame.rotation_y = (((float) (_buffer[anim.offset_data + anim.offset_frames_rotation + bytesForRotationY * anim.num_frames + l])) * 360 / 255);
                        } else {
                            tempFrame.rotation_y = ((float) bytesForRotationY) * 360 / 255;
                        }

                        if ((flag & (1 << 2)) == (1 << 2)) {
                            tempFrame.rotation_z = (((float) (_buffer[anim.offset_data + anim.offset_frames_rotation + bytesForRotationZ * anim.num_frames + l])) * 360 / 255);
                        } else {
                            tempFrame.rotation_z = ((float) bytesForRotationZ) * 360 / 255;
                        }

                        // Flag bits 4 to 6 mark translations that change per frame: 16-bit values
                        // at offset_frames_translation + index * num_frames * 2 + frame * 2. With
                        // index 3, 10 frames and frame 4, that is 68 bytes past the block.
                        if ((flag & (1 << 4)) == (1 << 4)) {
                            tempFrame.translation_x = BitConverter.ToInt16(_buffer, (int) (anim.offset_data + anim.offset_frames_translation + bytesForTranslationX * (anim.num_frames * 2) + l * 2));
                        } else if (bytesForTranslationX != 255) {
                            tempFrame.translation_x = BitConverter.ToInt16(_buffer, (int) (anim.offset_data + anim.offset_static_translation + bytesForTranslationX * 2));
                        } else {
                            tempFrame.translation_x = 0;
                        }

                        if ((flag & (1 << 5)) == (1 << 5)) {
                            tempFrame.translation_y = BitConverter.ToInt16(_buffer, (int) (anim.offset_data + anim.offset_frames_translation + bytesForTranslationY * (anim.num_frames * 2) + l * 2));
                        } else if (bytesForTranslationY != 255) {
                            tempFrame.translation_y = BitConverter.ToInt16(_buffer, (int) (anim.offset_data + anim.offset_static_translation + bytesForTranslationY * 2));
                        } else {
                            tempFrame.translation_y = 0;
                        }

                        if ((flag & (1 << 6)) == (1 << 6)) {
                            tempFrame.translation_z = BitConverter.ToInt16(_buffer, (int) (anim.offset_data + anim.offset_frames_translation + bytesForTranslationZ * (anim.num_frames * 2) + l * 2));
                        } else if (bytesForTranslationZ != 255) {
                            tempFrame.translation_z = BitConverter.ToInt16(_buffer, (int) (anim.offset_data + anim.offset_static_translation + bytesForTranslationZ * 2));
                        } else {
                            tempFrame.translation_z = 0;
                        }

                        channel._frames.Add(tempFrame);
                    }

                    anim._channels.Add(channel);
                }

                // The raw copy runs from offset_data to the end of the rotation data, rounded up
                // to 4: 0x40 + 3 * 10 = 94 becomes 96. Saving writes this copy back, not the
                // decoded frames.
                int end = anim.offset_frames_rotation + anim.num_frames_rotation * anim.num_frames;
                while (end % 4 != 0) end++;
                // anim is a struct, so the finished value is copied into the list.
                anim.data = new byte[end];
                for (uint j = 0; j < anim.data.Length; j++)
                {
                    anim.data[j] = _buffer[anim.offset_data + j];
                }

                anims.Add(anim);
            }

            return anims;
        }

        /// <summary>
        /// Fichier .BCX d'un modèle de personnage jouable, "" pour un autre modèle.
        /// </summary>
        private static string PlayerModelFile(ushort pModelId)
        {
            // Only these exact model ids select a .BCX file name; every other id gets an empty
            // string, which the BSX code reads as a model stored entirely in the BSX.
            switch (pModelId)
            {
                case 256:
                    return "CLOUD.BCX";
                case 513:
                    return "EARITH.BCX";
                case 770:
                    return "BALLET.BCX";
                case 1027:
                    return "TIFA.BCX";
                case 1284:
                    return "RED.BCX";
                case 1541:
                    return "CID.BCX";
                case 1798:
                    return "YUFI.BCX";
                case 2055:
                    return "KETCY.BCX";
                case 2312:
                    return "VINCENT.BCX";
            }
            return "";
        }

        private void LoadInformationsBSX(byte[] pBuffer)
        {
            // Decompress has trimmed the buffer to the real length, so fileBuffer and ms hold the
            // same bytes.
            MemoryStream ms = CFieldManager.Decompress(pBuffer);
            // Fixed fields are read directly from the array; the unknown byte blocks are copied
            // through the stream.
            byte[] fileBuffer = ms.GetBuffer();

            // BSX header: total size, then the offset of the second section holding the models
            // header and the per-model headers.
            m_fh.size_file = BitConverter.ToUInt32(fileBuffer, 0);
            m_fh.offset_section2 = BitConverter.ToUInt32(fileBuffer, 4);

            // The 16-byte models header: psx_memory, model count, section size, 4 unknown bytes.
            int offset = (int) m_fh.offset_section2;
            // Values are little-endian and read in place.
            m_mh.psx_memory = BitConverter.ToUInt32(fileBuffer, offset);
            offset += 4;
            m_mh.num_models = BitConverter.ToUInt32(fileBuffer, offset);
            offset += 4;
            m_mh.size_section2 = BitConverter.ToUInt32(fileBuffer, offset);
            offset += 4;
            m_mh.unk = new byte[4];

            // ms.Read copies the 4 unknown bytes into the freshly allocated array.
            ms.Seek(offset, SeekOrigin.Begin);
            ms.Read(m_mh.unk, 0, m_mh.unk.Length);
            offset += 4;

            // The DAT pass created one CFieldModel per model-info entry, so a BSX with another
            // count is rejected before any model is touched.
            if (m_mh.num_models != m_models.Count)
                throw new FF7Exception("Incorrect number of models between DAT and BSX files: "
                    + m_mh.num_models + " - " + m_models.Count);

            // Models are matched to DAT models by position.
            for (int i = 0; i < m_mh.num_models; i++)
            {
                CFieldModel cFM = m_models[i];

                // Each model header is 48 bytes (2 + 1 + 1 + 4 + 15 + 1 + 11 + 1 + 11 + 1),
                // starting 16 bytes after the section start.
                offset = (int) m_fh.offset_section2 + 16 + i * 48;

                cFM.m_model_id = BitConverter.ToUInt16(fileBuffer, offset);
                offset += 2;
                cFM.m_unk = fileBuffer[offset++];
                cFM.m_screen_size = fileBuffer[offset++];
                cFM.m_offset_skeleton = BitConverter.ToUInt32(fileBuffer, offset);
                offset += 4;
                cFM.m_unk2 = new byte[15];

                // Seeks to the current offset because the earlier direct array reads did not move
                // the stream.
                ms.Seek(offset, SeekOrigin.Begin);
                ms.Read(cFM.m_unk2, 0, cFM.m_unk2.Length);
                offset += 15;

                // The bone, part and animation counts sit between the unknown blocks.
                cFM.m_num_bones = fileBuffer[offset++];
                cFM.m_unk3 = new byte[11];

                ms.Seek(offset, SeekOrigin.Begin);
                ms.Read(cFM.m_unk3, 0, cFM.m_unk3.Length);
                offset += 11;

                cFM.m_num_parts = fileBuffer[offset++];
                cFM.m_unk4 = new byte[11];

                ms.Seek(offset, SeekOrigin.Begin);
                ms.Read(cFM.m_unk4, 0, cFM.m_unk4.Length);
                offset += 11;

                cFM.m_num_animations = fileBuffer[offset++];

                // The skeleton offset is counted from the model's own header: with the section at
                // 0x1000, model 1's header is at 0x1040, and an offset of 0x90 points to 0x10D0.
                offset = (int) (m_fh.offset_section2 + 16 + i * 48 + cFM.m_offset_skeleton);

                // Starts empty; for a player model it is replaced by the animations read from the
                // .BCX file.
                cFM.m_anims = new List<StrModelAnimation>();

                // Attention, à cause de la structure des fichiers des personnages jouables, il faut rajouter des choses
                string modelFile = PlayerModelFile(cFM.m_model_id);

                // Si le modèle est un modèle de joueur
                if (modelFile.Length > 0)
                {
                    // Player models take their bones, parts and first animations from a separate
                    // .BCX file named by PlayerModelFile.
                    byte[] playerData;

                    // On doit recharger depuis un fichier
                    if (string.IsNullOrEmpty(m_isoFile))
                    {
                        // With no disc image loaded, the .BCX file is expected in the same folder
                        // as the BSX file.
                        playerData = CFieldManager.Decompress(
                            File.ReadAllBytes(Path.Combine(new FileInfo(m_bsxFile).DirectoryName, modelFile))).GetBuffer();
                    }
                    else // Si on doit recharger le fichier depuis un ISO.
                    {
                        // Otherwise it is extracted from the loaded image by name.
                        CUpdateManager ue = new CUpdateManager(m_isoFile);
                        uint _fileOffset, _fileSize;

                        // ReadFileInformations returns the entry's position and size through its
                        // out parameters.
                        ue.ReadFileInformations(modelFile, out _fileOffset, out _fileSize);
                        byte[] fileData = ue.ExtractFile(_fileOffset, _fileSize);

                        // The stream is disposed once GetBuffer has exposed its array; the array
                        // itself remains usable.
                        using (MemoryStream _ms = CFieldManager.Decompress(fileData))
                        {
                            playerData = _ms.GetBuffer();
                        }
                    }

                    // Lecture:
                    uint secOffset = BitConverter.ToUInt32(playerData, 4);

                    // Bone and part counts from the .BCX header replace the BSX counts.
                    cFM.m_num_bones = playerData[secOffset + 2];
                    cFM.m_num_parts = playerData[secOffset + 3];
                    // The .BCX animation count is added here, then subtracted again below once the
                    // .BCX animations are read, so m_num_animations ends as the BSX-only count
                    // used for the second read.
                    cFM.m_num_animations += playerData[secOffset + 4];

                    // The bone data address sits at byte 0x1C of the .BCX header, with its top bit
                    // cleared; parts follow the bones and animation headers follow the parts.
                    int offsetBones = BitConverter.ToInt32(playerData, (int)(secOffset + 0x1C)) & 0x7FFFFFFF;
                    cFM.m_bones = ReadBones(playerData, cFM.m_num_bones, offsetBones);
                    // Skips 4 bytes per bone to reach the part headers.
                    offsetBones += cFM.m_num_bones * 4;

                    // Skips 32 bytes per part to reach the animation headers.
                    cFM.m_parts = ReadParts(playerData, cFM.m_num_parts, offsetBones);
                    offsetBones += cFM.m_num_parts * 32;
                    
                    // These .BCX animations come first in m_anims.
                    cFM.m_anims = ReadAnims(playerData, playerData[secOffset + 4], offsetBones);
                    // Removes the .BCX share again, leaving the count of animations stored in this
                    // BSX.
                    cFM.m_num_animations -= playerData[secOffset + 4];
                    // Records how many leading m_anims entries came from the .BCX; the save code
                    // skips exactly that many.
                    cFM.m_num_bcx_animations = playerData[secOffset + 4];

                }
                else
                {
                    // Non-player models keep bones, then parts, right after their skeleton offset
                    // inside the BSX.
                    cFM.m_bones = ReadBones(fileBuffer, cFM.m_num_bones, offset);
                    offset += cFM.m_num_bones * 4;

                    cFM.m_parts = ReadParts(fileBuffer, cFM.m_num_parts, offset);
                    offset += cFM.m_num_parts * 32;
                }

                // BSX animations are appended after any .BCX ones; for player models offset still
                // points at the BSX skeleton data, where only the animation headers are stored.
                cFM.m_anims.AddRange(ReadAnims(fileBuffer, cFM.m_num_animations, offset));
                // Each header is 16 bytes; after the last model, offset marks where the data kept
                // in m_endOfFile starts.
                offset += cFM.m_num_animations * 16;
            }

            // Everything from there up to the declared total size is kept unchanged.
            m_endOfFile = new byte[m_fh.size_file - offset];

            // ms.Read is used because the stream position was left elsewhere by earlier seeks.
            ms.Seek(offset, SeekOrigin.Begin);
            ms.Read(m_endOfFile, 0, (int)(m_fh.size_file - offset));
            ms.Close();
        }

        /// <summary>
        /// Rebuilds the decompressed BSX in order: 8-byte header, raw part and animation data,
        /// models header, 48-byte model headers, then bones, part headers and animation headers per
        /// model, then m_endOfFile. Offsets are patched by seeking back, and the result is
        /// compressed.
        /// </summary>
        private byte[] SaveInformationsBSX()
        {
            MemoryStream ms = new MemoryStream();

            // Both header values are placeholders here; offset 4 is patched once the raw data
            // length is known, offset 0 at the very end.
            ms.Write(BitConverter.GetBytes(m_fh.size_file), 0, 4);
            ms.Write(BitConverter.GetBytes(m_fh.offset_section2), 0, 4);

            // offset tracks the stream length while writing forward.
            uint offset = 8;

            // Ecrit les parties, ainsi que les adresses des vertices des parties
            List<uint> oldAdressParties = new List<uint>();
            // Raw part data of non-player models goes first; player models take their parts from
            // their .BCX file.
            for (int i = 0; i < m_models.Count; i++)
            {
                // m_parts is null for models without parts or when no BSX was loaded; those are
                // skipped.
                if (m_models[i].m_parts != null && PlayerModelFile(m_models[i].m_model_id) == "") {

                    // The part count is refreshed from the list so added or removed parts are
                    // reflected in the header.
                    m_models[i].m_num_parts = (byte) (m_models[i].m_parts.Count);
                    for (int j = 0; j < m_models[i].m_parts.Count; j++)
                    {
                        // Writes the raw copy taken at load, not the decoded vertices or polygons.
                        ms.Write(m_models[i].m_parts[j].data, 0, m_models[i].m_parts[j].data.Length);
                        oldAdressParties.Add(m_models[i].m_parts[j].offset_vertex);
                        StrModelPart part = m_models[i].m_parts[j];
                        // StrModelPart is a struct: it is copied, its vertex address changed to
                        // the new position, and stored back into the list.
                        part.offset_vertex = offset;
                        m_models[i].m_parts[j] = part;
                        offset += (uint)(m_models[i].m_parts[j].data.Length);
                    }

                    ms.Capacity = (int) ms.Length;
                }
            }

            // Ecrit les animations, ainsi que les adresses des données des animations
            oldAdressParties = new List<uint>();
            // Raw animation data follows the part data.
            for (int i = 0; i < m_models.Count; i++)
            {
                if (m_models[i].m_anims != null) {
                    // Set to the full list count, .BCX animations included; the header write below
                    // subtracts them for player models.
                    m_models[i].m_num_animations = (byte) (m_models[i].m_anims.Count);
                    // Starts after the leading .BCX animations, which are not stored in the BSX.
                    for (int j = m_models[i].m_num_bcx_animations; j < m_models[i].m_anims.Count; j++)
                    {
                        ms.Write(m_models[i].m_anims[j].data, 0, m_models[i].m_anims[j].data.Length);
                        oldAdressParties.Add(m_models[i].m_anims[j].offset_data);
                        StrModelAnimation nAnim = m_models[i].m_anims[j];
                        nAnim.offset_data = offset;
                        m_models[i].m_anims[j] = nAnim;
                        offset += (uint)(m_models[i].m_anims[j].data.Length);
                    }

                    ms.Capacity = (int) ms.Length;
                }
            }

            // Ecriture des nouvelles adresses
            ms.Seek(4, SeekOrigin.Begin);
            // offset now equals the end of the raw data, which is where section 2 starts; it goes
            // into header offset 4.
            ms.Write(BitConverter.GetBytes(offset), 0, 4);

            // Ecriture des données du reste du fichier
            ms.Seek(0, SeekOrigin.End);
            // Kept in the field so the header offsets below can be computed from it.
            m_fh.offset_section2 = offset;

            // psx_memory is recomputed from the new section start with 0x80000000 added, the same
            // top-bit form used for part and animation addresses.
            m_mh.psx_memory = 0x80000000 + offset;
            ms.Write(BitConverter.GetBytes(m_mh.psx_memory), 0, 4);
            // The model count is written as a 4-byte int.
            ms.Write(BitConverter.GetBytes(m_models.Count), 0, 4);
            ms.Write(BitConverter.GetBytes(m_mh.size_section2), 0, 4);
            ms.Write(m_mh.unk, 0, 4);
            // Skips the 16-byte models header.
            offset += 16;

            // offset - 8 is the section start + 8, the position of size_section2, which is patched
            // once all headers are written.
            uint oldOffsetCalc = offset - 8;

            // The 48 header bytes match the layout LoadInformationsBSX reads; the skeleton offset
            // written here is replaced in the next loop.
            for (int i = 0; i < m_models.Count; i++)
            {
                ms.Write(BitConverter.GetBytes(m_models[i].m_model_id), 0, 2);
                ms.WriteByte(m_models[i].m_unk);
                ms.WriteByte(m_models[i].m_screen_size);
                ms.Write(BitConverter.GetBytes(m_models[i].m_offset_skeleton), 0, 4);
                ms.Write(m_models[i].m_unk2, 0, 15);

                // Player models store 0 bones and 0 parts in the BSX, since their geometry comes
                // from the .BCX file.
                if (m_models[i].m_bones != null && PlayerModelFile(m_models[i].m_model_id) == "")
                {
                    ms.WriteByte(m_models[i].m_num_bones);
                }
                else
                {
                    ms.WriteByte(0);
                }

                ms.Write(m_models[i].m_unk3, 0, 11);

                if (m_models[i].m_parts != null && PlayerModelFile(m_models[i].m_model_id) == "")
                {
                    ms.WriteByte(m_models[i].m_num_parts);
                }
                else
                {
                    ms.WriteByte(0);
                }

                ms.Write(m_models[i].m_unk4, 0, 11);
                
                if (m_models[i].m_anims != null)
                {
                    // Player models store only their BSX animations: the full count minus the .BCX
                    // ones.
                    if (PlayerModelFile(m_models[i].m_model_id) == "") {
                        ms.WriteByte(m_models[i].m_num_animations);
                    } else {
                        ms.WriteByte((byte) (m_models[i].m_num_animations - m_models[i].m_num_bcx_animations));
                    }
                }
                else
                {
                    ms.WriteByte(0);
                }
                
                // offset now covers this model's header; after the loop it points where skeleton
                // data begins.
                offset += 48;
                // ModelsInfos is a struct property, so it is copied, updated and assigned back;
                // these counts reach the DAT only when it is saved after this method runs.
                StrModelInfos modelInfos = m_models[i].ModelsInfos;

                modelInfos.num_anims = m_models[i].m_num_animations;
                modelInfos.num_bones = m_models[i].m_num_bones;
                modelInfos.num_parts = m_models[i].m_num_parts;
                m_models[i].ModelsInfos = modelInfos;
            }

            ms.Capacity = (int)ms.Length;
            // Second pass: skeleton data is written model by model, and each header's skeleton
            // offset is patched to point at it.
            for (int i = 0; i < m_models.Count; i++)
            {
                // Relative to the model's header: if headers start at 0x1010 and offset is 0x10D0,
                // model 1 (header at 0x1040) gets 0x90.
                m_models[i].m_offset_skeleton = (uint)((offset) - (m_fh.offset_section2 + 16 + i * 48));

                // Byte 4 of the header holds the skeleton offset; the stream then returns to the
                // end to keep appending.
                ms.Seek(m_fh.offset_section2 + 16 + (i * 48) + 4, SeekOrigin.Begin);
                ms.Write(BitConverter.GetBytes(m_models[i].m_offset_skeleton), 0, 4);
                ms.Seek(0, SeekOrigin.End);

                // Bones are written only for non-player models, 4 bytes each, mirroring ReadBones.
                if (m_models[i].m_num_bones > 0 && PlayerModelFile(m_models[i].m_model_id) == "")
                {
                    for (int j = 0; j < m_models[i].m_num_bones; j++)
                    {
                        ms.Write(BitConverter.GetBytes(m_models[i].m_bones[j].length), 0, 2);
                        ms.WriteByte((byte)m_models[i].m_bones[j].parent);
                        ms.WriteByte(m_models[i].m_bones[j].has_mesh);
                        offset += 4;
                    }
                }

                // Part headers for non-player models, 32 bytes each, in the field order ReadParts
                // reads.
                for (int j = 0; j < m_models[i].m_num_parts && PlayerModelFile(m_models[i].m_model_id) == ""; j++)
                {
                    ms.WriteByte(m_models[i].m_parts[j].unk);
                    ms.WriteByte(m_models[i].m_parts[j].bone_index);
                    ms.WriteByte(m_models[i].m_parts[j].num_vertex);
                    ms.WriteByte(m_models[i].m_parts[j].num_texcoord);
                    ms.WriteByte(m_models[i].m_parts[j].num_quad_color_tex);
                    ms.WriteByte(m_models[i].m_parts[j].num_tri_color_tex);
                    ms.WriteByte(m_models[i].m_parts[j].num_quad_mono_tex);
                    ms.WriteByte(m_models[i].m_parts[j].num_tri_mono_tex);
                    ms.WriteByte(m_models[i].m_parts[j].num_tri_mono);
                    ms.WriteByte(m_models[i].m_parts[j].num_quad_mono);
                    ms.WriteByte(m_models[i].m_parts[j].num_tri_color);
                    ms.WriteByte(m_models[i].m_parts[j].num_quad_color);
                    ms.Write(BitConverter.GetBytes(m_models[i].m_parts[j].num_flags), 0, 2);
                    ms.Write(BitConverter.GetBytes(m_models[i].m_parts[j].offset_poly), 0, 2);
                    ms.Write(BitConverter.GetBytes(m_models[i].m_parts[j].offset_texcoord), 0, 2);
                    ms.Write(BitConverter.GetBytes(m_models[i].m_parts[j].offset_flags), 0, 2);
                    ms.Write(BitConverter.GetBytes(m_models[i].m_parts[j].offset_control), 0, 2);
                    ms.Write(BitConverter.GetBytes(m_models[i].m_parts[j].buffer_size), 0, 2);
                    // The top bit cleared at load is set again here.
                    ms.Write(BitConverter.GetBytes((uint)(0x80000000 + m_models[i].m_parts[j].offset_vertex)), 0, 4);
                    ms.Write(BitConverter.GetBytes(m_models[i].m_parts[j].offset_prec), 0, 4);
                    
                    offset += 32;
                }
                ms.Capacity = (int)ms.Length;

                if (m_models[i].m_anims != null)
                {
                    // Animation headers skip the .BCX ones, matching the raw data written earlier.
                    for( int j = m_models[i].m_num_bcx_animations; j < m_models[i].m_anims.Count; j++ )
                    {
                        ms.Write(BitConverter.GetBytes(m_models[i].m_anims[j].num_frames), 0, 2);
                        ms.WriteByte(m_models[i].m_anims[j].num_channels);
                        ms.WriteByte(m_models[i].m_anims[j].num_frames_translation);
                        ms.WriteByte(m_models[i].m_anims[j].num_static_translation);
                        ms.WriteByte(m_models[i].m_anims[j].num_frames_rotation);
                        ms.Write(BitConverter.GetBytes(m_models[i].m_anims[j].offset_frames_translation), 0, 2);
                        ms.Write(BitConverter.GetBytes(m_models[i].m_anims[j].offset_static_translation), 0, 2);
                        ms.Write(BitConverter.GetBytes(m_models[i].m_anims[j].offset_frames_rotation), 0, 2);
                        // offset_data was moved to the new raw data position in the first pass;
                        // the top bit is added back here.
                        ms.Write(BitConverter.GetBytes(0x80000000 + (uint)(m_models[i].m_anims[j].offset_data)), 0, 4);

                        offset += 16;
                    }

                    ms.Capacity = (int)ms.Length;
                }
            }

            // offset - oldOffsetCalc + 8 equals offset minus the section start: with the section
            // at 0x2000 and offset 0x2300, the size is 0x300.
            m_mh.size_section2 = offset - oldOffsetCalc + 8;
            // Patches the size_section2 field.
            ms.Seek(oldOffsetCalc, SeekOrigin.Begin);
            ms.Write(BitConverter.GetBytes(m_mh.size_section2), 0, 4);

            ms.Seek(0, SeekOrigin.End);

            // The tail kept from loading is appended unchanged.
            ms.Write(m_endOfFile, 0, m_endOfFile.Length);
            offset += (uint)(m_endOfFile.Length);
            ms.Capacity = (int) ms.Length;
            ms.Seek(0, SeekOrigin.Begin);
            // The total size written at offset 0 is the final length.
            ms.Write(BitConverter.GetBytes(offset), 0, 4);
            ms.Close();

            // Capacity was trimmed to Length, so Compress sees only the written bytes.
            return CFieldManager.Compress(ms);
        }

        /// <summary>
        /// Charge et décompresse les informations de la section Data (DAT) dans le champ.
        /// </summary>
        /// <param name="pBuffer">Le contenu du fichier DAT.</param>
        private void LoadInformationsDAT(byte[] pBuffer)
        {

            // Decompression:
            MemoryStream ms = CFieldManager.Decompress(pBuffer);

            // On initialise notre tableau avec le fichier décompressé.
            m_decFile = ms.GetBuffer();

            // Extraction de l'entête :
            m_decHeader = new byte[m_myParams.SIZE_HEADER];
            // Reading runs in a fixed order: header, counts and names, music addresses, scripts,
            // call links, section addresses, messages, model infos, music blocks, raw sections,
            // walkmesh, tiles, camera. Scripts must be decoded before messages, because
            // IsMessageUsed scans them, and before model infos, because GetAssociatedEntity scans
            // script 0.
            Array.Copy(m_decFile, 0, m_decHeader, 0, m_decHeader.Length);

            // The counts sit at fixed positions inside the info block that follows the header.
            m_nbrUnkNames = m_decFile[m_myParams.SIZE_HEADER + m_myParams.NB_NAMES];
            m_unk         = m_decFile[m_myParams.SIZE_HEADER + 1];
            m_nbrAkaos    = m_decFile[m_myParams.SIZE_HEADER + m_myParams.NB_DATA];

            // The 9 bytes after the count bytes are kept as read and written back by
            // SaveInformationsDAT.
            m_unk3 = new byte[9];
            Array.Copy(m_decFile, m_myParams.SIZE_HEADER + 7, m_unk3, 0, m_unk3.Length);

            // Extraction des noms des scripts 'bizarres'
            m_unkNames = new string[m_nbrUnkNames];
            // a is a running byte offset past START_NAMES, through unknown names, entity names and
            // music addresses.
            int a = 0;
            for (byte i = 0; i < m_nbrUnkNames; i++) {
                // Each name is read as 8 Latin1 bytes; trailing zero bytes stay in the string, so
                // names keep their 8-character length.
                m_unkNames[i] = System.Text.Encoding.Latin1.GetString(m_decFile, m_myParams.SIZE_HEADER + m_myParams.START_NAMES + a, 8);
                a += 8;
            }

            // Extraction des noms des NPC
            for (byte i = 0; i < m_decFile[m_myParams.SIZE_HEADER + m_myParams.NB_EntityS]; i++) {
                CFieldEntity entity = new CFieldEntity();

                entity.Name = System.Text.Encoding.Latin1.GetString(m_decFile, m_myParams.SIZE_HEADER + m_myParams.START_NAMES + a, 8);
                // Every entity always gets 32 script slots; the save code and the message scans
                // index all 32.
                entity.Scripts = new CEventList[32];

                // Deuxième initialisation (impérative)
                for (byte j = 0; j < 32; j++) {
                    entity.Scripts[j] = new CEventList();
                }

                // Entities are added in file order; their list index is the entity number used by
                // calls and by model association.
                m_entities.Add(entity);

                a += 8;
            }

            // Extraction des adresses des entrée du script AKAO
            if (m_nbrAkaos > 0) {
                // Music addresses are 4 bytes each, counted from the end of the header.
                m_adrAkaos = new uint[m_nbrAkaos];
                for (byte i = 0; i < m_nbrAkaos; i++) {
                    m_adrAkaos[i] = BitConverter.ToUInt32(m_decFile, m_myParams.SIZE_HEADER + m_myParams.START_NAMES + a);
                    a += 4;
                }
            }

            // Extraction des scripts des NPC
            a = 0;
            // a is reset here, but the script table position below is computed from the counts
            // instead.
            for (byte i = 0; i < m_decFile[m_myParams.SIZE_HEADER + m_myParams.NB_EntityS]; i++) {
                for (byte j = 0; j < 32; j++) {
                    // The address table follows names and music addresses: START_NAMES + 8 per
                    // unknown name + 8 per entity + 4 per music block + 64 per entity + 2 per
                    // script. With 2 names, 5 entities and 1 block, entity 1 script 3 is at
                    // START_NAMES + 130.
                    ushort adrScript = BitConverter.ToUInt16(m_decFile, m_myParams.SIZE_HEADER + m_myParams.START_NAMES + 8 * m_decFile[m_myParams.SIZE_HEADER + m_myParams.NB_NAMES] + 8 * m_decFile[m_myParams.SIZE_HEADER + m_myParams.NB_EntityS] + 4 * m_nbrAkaos + 64 * i + j * 2);

                    // Address 0 marks an absent script; its slot keeps the empty list created
                    // above.
                    if (adrScript != 0) {
                        int i1 = m_myParams.SIZE_HEADER + adrScript;
                        int i2 = i1;
                        
                        // A script's bytes run from its address up to and including the first 0xFF
                        // byte found.
                        while (m_decFile[i2] != 0xFF)
                        {
                            i2++;
                        }
                        // Steps past the 0xFF so it is included in the script bytes.
                        i2++; //Cas du 0xFF en dernier

                        // ScriptData keeps the raw bytes; Scripts holds the decoded events.
                        m_entities[i].ScriptData[j].Clear();
                        m_entities[i].ScriptData[j].AddRange(m_decFile.Skip(i1).Take(i2 - i1));
                        // GetEvents decodes with the current m_decodeFlow setting.
                        m_entities[i].Scripts[j] = this.GetEvents(m_entities[i].ScriptData[j].ToArray());
                                    
                    }
                }
            }
            a = 0;
            // Call links need every script decoded, because a call may target another entity's
            // script.
            BuildCalling();

            // Seven 32-bit values at the very start of the decompressed data, inside the header
            // copy.
            m_adressPSX = new uint[7];
            for (int i = 0; i < 7; i++)
            {
                m_adressPSX[i] = BitConverter.ToUInt32(m_decFile, i * 4);
            }

            // Extraction de l'adresse de la walkmesh (section 2, depuis la section 1)
            m_adrWalkmesh = (ushort)(m_adressPSX[1] - m_adressPSX[0]);

            // Lecture des messages
            m_adrTable = BitConverter.ToUInt16(m_decFile, m_myParams.SIZE_HEADER + m_myParams.ADR_TABLE);
            // Absolute position of the message table: its 2-byte count, then one 2-byte pointer
            // per message relative to the table start.
            int adrMsgs = m_myParams.SIZE_HEADER + m_adrTable;
            // A count of 0 gives empty arrays and skips the loop.
            m_adrMessages = new ushort[BitConverter.ToUInt16(m_decFile, adrMsgs)];
            m_messages = new string[m_adrMessages.Length];
            for (int i = 0; i < m_adrMessages.Length; i++)
            {
                // Pointer i is read at table + 2 + i * 2; a pointer of 0x10 puts the text at table
                // + 0x10.
                m_adrMessages[i] = BitConverter.ToUInt16(m_decFile, adrMsgs + 2 + i * 2);
                
                int fin = adrMsgs + m_adrMessages[i];
                // Each text runs up to and including the first END_TEXT byte.
                while (m_decFile[fin] != m_myParams.END_TEXT)
                {
                    fin++;
                }
                // Latin1 keeps one character per byte, so SaveInformationsDAT can write the
                // characters back as bytes.
                m_messages[i] = System.Text.Encoding.Latin1.GetString(m_decFile, adrMsgs + m_adrMessages[i], fin - adrMsgs - m_adrMessages[i] + 1);

                // m_keepUnusedMessages defaults to false, so messages no script refers to are
                // replaced; the index is kept, so message ids stay valid.
                if (!m_keepUnusedMessages && !IsMessageUsed(i))
                {
                    WriteLineLog("Replaced unused message [" + i + "] with empty string.");
                    // A short placeholder replaces the text.
                    m_messages[i] = " \xFF";
                }
            }

            // Le bloc d'informations des modèles est à la toute fin du fichier
            int posModels = m_decFile.Length - 4 - 8 * m_decFile[m_myParams.SIZE_HEADER + 3];
            // The model-info block is the last part of the file: a 4-byte head then 8 bytes per
            // model, the model count taken from info byte 3. With a length of 0x3000 and 3 models,
            // it starts at 0x3000 - 28.
            for (int i = 0; i < m_decFile[m_myParams.SIZE_HEADER + 3]; i++)
            {
                int p = posModels + 4 + i * 8;
                StrModelInfos infos = new StrModelInfos();
                infos.modele_yeux = m_decFile[p];
                infos.num_bones = m_decFile[p + 1];
                infos.num_parts = m_decFile[p + 2];
                infos.num_anims = m_decFile[p + 3];
                infos.unk = new byte[] { m_decFile[p + 4], m_decFile[p + 6] };
                infos.model_visible = m_decFile[p + 5];
                infos.char_id = m_decFile[p + 7];
                // One CFieldModel per entry; LoadInformationsBSX later fills these in by position.
                m_models.Add(new CFieldModel(infos));

                // Links the model to its entity when one qualifies; models without an entity stay
                // unlinked.
                int entity = GetAssociatedEntity(i);
                if (entity >= 0)
                {
                    m_entities[entity].m_has_model = true;
                    m_entities[entity].m_model = m_models[i];
                }
            }

            // Extraction des données Akao : chaque bloc va jusqu'au suivant, le dernier jusqu'à la section 2
            if (m_nbrAkaos > 0)
            {
                // Block i ends where block i + 1 starts; the last one ends where section 2 starts.
                m_Akaos = new StrDataArea[m_nbrAkaos];
                for (int i = 0; i < m_nbrAkaos; i++)
                {
                    // Example: addresses 0x900 and 0xC00 with section 2 at 0xE00 give sizes 0x300
                    // and 0x200.
                    uint fin = (i + 1 < m_nbrAkaos) ? m_adrAkaos[i + 1] : m_adrWalkmesh;
                    m_Akaos[i].data = new byte[fin - m_adrAkaos[i]];
                    m_Akaos[i].size = (uint)m_Akaos[i].data.Length;
                    // Addresses are relative to the end of the header, hence the SIZE_HEADER added
                    // to the source index.
                    Array.Copy(m_decFile, m_myParams.SIZE_HEADER + m_adrAkaos[i], m_Akaos[i].data, 0, m_Akaos[i].data.Length);
                }
            }

            // Extraction des sections 2 à 7 (non utilisées, gardées telles quelles), jusqu'aux informations des modèles
            m_otherDatas = new StrDataArea[5];
            // Five areas lying between section boundaries, copied whole so the save can write them
            // back unchanged.
            for (int i = 0; i < 5; i++)
            {
                // Area i starts at section i + 1, counted from m_adressPSX[0] and moved past the
                // header.
                int debut = (int)(m_adressPSX[i + 1] - m_adressPSX[0]) + m_myParams.SIZE_HEADER;
                // Areas 0 to 3 end at the next section; area 4 ends where the model-info block
                // begins.
                int fin = (i < 4) ? (int)(m_adressPSX[i + 2] - m_adressPSX[0]) + m_myParams.SIZE_HEADER : posModels;
                m_otherDatas[i].data = new byte[fin - debut];
                m_otherDatas[i].size = (uint)m_otherDatas[i].data.Length;
                Array.Copy(m_decFile, debut, m_otherDatas[i].data, 0, m_otherDatas[i].data.Length);
            }

            // Section 2 : walkmesh (nombre de secteurs, 3 vertices par secteur, puis les accès)
            int sec = (int)(m_adressPSX[1] - m_adressPSX[0]) + m_myParams.SIZE_HEADER;
            // Section 2 starts with a 32-bit sector count, then 24 bytes per sector: three
            // vertices of four 16-bit values.
            m_walkmesh = new List<StrWalkmeshSector>();
            // The count is re-read on each iteration; a sector's vertices are at sec + 4 + i * 24
            // + v * 8.
            for (int i = 0; i < BitConverter.ToUInt32(m_decFile, sec); i++)
            {
                StrWalkmeshSector sector = new StrWalkmeshSector();
                sector.vertices = new StrWalkmeshVertex[3];
                for (int v = 0; v < 3; v++)
                {
                    // Sector 2, vertex 1 is at sec + 60.
                    int p = sec + 4 + i * 24 + v * 8;
                    sector.vertices[v].x = BitConverter.ToInt16(m_decFile, p);
                    sector.vertices[v].y = BitConverter.ToInt16(m_decFile, p + 2);
                    sector.vertices[v].z = BitConverter.ToInt16(m_decFile, p + 4);
                    sector.vertices[v].res = BitConverter.ToInt16(m_decFile, p + 6);
                }
                m_walkmesh.Add(sector);
            }

            // Section 3 : tuiles du décor (couche 1 par groupes, pages de texture, sprites)
            sec = (int)(m_adressPSX[2] - m_adressPSX[0]) + m_myParams.SIZE_HEADER;
            // Section 3 starts with four 32-bit offsets relative to its own start: tiles, pages,
            // sprites and the end of the sprites.
            int adrTiles = sec + (int)BitConverter.ToUInt32(m_decFile, sec);
            int adrPages = sec + (int)BitConverter.ToUInt32(m_decFile, sec + 4);
            int adrSprites = sec + (int)BitConverter.ToUInt32(m_decFile, sec + 8);
            int finSprites = sec + (int)BitConverter.ToUInt32(m_decFile, sec + 12);
            // Group records are 6 bytes each from sec + 16 until one whose first 16-bit value is
            // 0x7FFF.
            m_nbTiles = new List<uint>();
            for (int p = sec + 16; BitConverter.ToUInt16(m_decFile, p) != 0x7FFF; p += 6)
            {
                // Each group's tile count is the sum of its two 16-bit fields.
                m_nbTiles.Add((uint)(BitConverter.ToUInt16(m_decFile, p + 2) + BitConverter.ToUInt16(m_decFile, p + 4)));
            }
            // Both lists are replaced on each load.
            m_tiles = new List<StrLayer1Tile>[] { new List<StrLayer1Tile>(), new List<StrLayer1Tile>() };
            m_tiles2 = new List<StrLayer2Tile>[] { new List<StrLayer2Tile>(), new List<StrLayer2Tile>() };
            int minX = 0, minY = 0, maxX = 0, maxY = 0;
            // Each entry gives start, end and record size: 8-byte layer tiles from adrTiles to
            // adrPages, 14-byte sprites from adrSprites to finSprites.
            int[][] layers = { new int[] { adrTiles, adrPages, 8 }, new int[] { adrSprites, finSprites, 14 } };
            for (int k = 0; k < 2; k++)
            {
                // p + size <= end stops before a partial record at the end of a range.
                for (int p = layers[k][0]; p + layers[k][2] <= layers[k][1]; p += layers[k][2])
                {
                    m_tile = new StrLayer1Tile();
                    m_tile.cibleX = BitConverter.ToInt16(m_decFile, p);
                    m_tile.cibleY = BitConverter.ToInt16(m_decFile, p + 2);
                    m_tile.srcX = m_decFile[p + 4];
                    m_tile.srcY = m_decFile[p + 5];
                    // Palette word bits: low 6 go to ZZ1, the next 4 to palID, the top 6 to ZZ2.
                    // 0x0185 gives ZZ1 5, palID 6, ZZ2 0.
                    ushort pal = BitConverter.ToUInt16(m_decFile, p + 6);
                    m_tile.ZZ1 = (byte)(pal & 0x3F);
                    m_tile.palID = (byte)((pal >> 6) & 0x0F);
                    m_tile.ZZ2 = (byte)(pal >> 10);
                    m_tiles[k].Add(m_tile);
                    // Extents cover both passes and start at 0, so the drawing area always
                    // includes the origin.
                    minX = Math.Min(minX, m_tile.cibleX); minY = Math.Min(minY, m_tile.cibleY);
                    maxX = Math.Max(maxX, m_tile.cibleX); maxY = Math.Max(maxY, m_tile.cibleY);
                    // Sprites have a 6-byte tail: a texture page word, a 12-bit group, a 7-bit
                    // parameter with a blending bit, and a state byte.
                    if (k == 1)
                    {
                        // Sprite : sa page de texture, son groupe, son paramètre et son état
                        m_tiles2[1].Add(ReadTexturePage(BitConverter.ToUInt16(m_decFile, p + 8)));
                        // m_tileParam is overwritten for each sprite.
                        m_tileParam.group = (ushort)(BitConverter.ToUInt16(m_decFile, p + 10) & 0xFFF);
                        m_tileParam.param = (byte)(m_decFile[p + 12] & 0x7F);
                        m_tileParam.blending = (byte)(m_decFile[p + 12] >> 7);
                        m_tileParam.state = m_decFile[p + 13];
                    }
                }
            }
            // Une page de texture par groupe de la couche 1
            for (int g = 0; g < m_nbTiles.Count; g++)
            {
                // Layer pages are read from adrPages, 2 bytes per group.
                m_tiles2[0].Add(ReadTexturePage(BitConverter.ToUInt16(m_decFile, adrPages + g * 2)));
            }
            // A minimum of -160 becomes 160; added to a tile's target coordinate it gives the
            // bitmap position.
            m_largeurMin = (ushort)-minX; m_hauteurMin = (ushort)-minY;
            m_largeurMax = (ushort)maxX; m_hauteurMax = (ushort)maxY;

            // Section 4 : caméra (3 axes en virgule fixe, 4096 = 1.0, puis les translations)
            sec = (int)(m_adressPSX[3] - m_adressPSX[0]) + m_myParams.SIZE_HEADER;
            // Three axis vectors of 6 bytes each (x, y, z as signed 16-bit values) start the
            // section.
            for (int i = 0; i < 3; i++)
            {
                // 2048 becomes 0.5 and -4096 becomes -1.0.
                m_cameraVertices[i].x = BitConverter.ToInt16(m_decFile, sec + i * 6) / 4096f;
                m_cameraVertices[i].y = BitConverter.ToInt16(m_decFile, sec + i * 6 + 2) / 4096f;
                m_cameraVertices[i].z = BitConverter.ToInt16(m_decFile, sec + i * 6 + 4) / 4096f;
            }
            // Translations are 32-bit integers at bytes 20, 24 and 28 of the section.
            m_cameraPosition.tx = BitConverter.ToInt32(m_decFile, sec + 20);
            m_cameraPosition.ty = BitConverter.ToInt32(m_decFile, sec + 24);
            m_cameraPosition.tz = BitConverter.ToInt32(m_decFile, sec + 28);

            // Prints a separator line at the end of each DAT load.
            WriteLineLog(Environment.NewLine + m_myParams.SEPARATION);
        }

        #endregion

        #region Fonctions d'importation.

        /// <summary>
        /// Décode un mot de page de texture : page x (bits 0-3), page y (bit 4), blending (5-6), profondeur (7-8).
        /// </summary>
        private static StrLayer2Tile ReadTexturePage(ushort pWord)
        {
            // Example: 0x00A7 gives page_x 7, page_y 0, blending 1, deph 1 and ZZZ 0.
            StrLayer2Tile page = new StrLayer2Tile();
            page.page_x = (byte)(pWord & 0x0F);
            page.page_y = (byte)((pWord >> 4) & 1);
            page.blending = (byte)((pWord >> 5) & 3);
            page.deph = (byte)((pWord >> 7) & 3);
            page.ZZZ = (byte)(pWord >> 9);
            return page;
        }

        /// <summary>
        /// Must run after a DAT load and before MakeImage, which combines tile data from the DAT
        /// with the palettes and pixels read here.
        /// </summary>
        public void LoadInformationsMIM(string pFile)
        {
            // The MIM file is always read from disk, compressed in the same format as the DAT.
            MemoryStream ms = CFieldManager.Decompress(File.ReadAllBytes(pFile));
            // ToArray copies the decompressed bytes for direct indexing.
            m_mimFileDec = ms.ToArray();

            int offset = 0;

            // Headers of CLUT and Image data, series of 16 bits values.
            m_headerPal.size = BitConverter.ToUInt32(m_mimFileDec, offset);
            // Each block starts with a 12-byte header: 32-bit size, then x, y, width and height as
            // 16-bit values.
            offset += 4;
            m_headerPal.x = BitConverter.ToUInt16(m_mimFileDec, offset);
            offset += 2;
            m_headerPal.y = BitConverter.ToUInt16(m_mimFileDec, offset);
            offset += 2;
            m_headerPal.w = BitConverter.ToUInt16(m_mimFileDec, offset);
            offset += 2; // w =  256
            // For the palette block the height is the number of palettes.
            m_headerPal.h = BitConverter.ToUInt16(m_mimFileDec, offset); // Nbr of Palette

            // The list is rebuilt each call.
            m_palettes = new List<StrPalette>();
            offset = 0;
            // offset is reused as the palette counter.
            for (; offset < m_headerPal.h; offset++)
            {
                byte[] buffer = new byte[512];
                // Palette i is the 512-byte run starting at 12 + i * 512.
                ms.Seek(12 + (offset * 512), SeekOrigin.Begin);
                ms.Read(buffer, 0, 512);
                m_palettes.Add(new StrPalette(buffer));
            }

            // The image block starts where the palette block ends, at the palette block's size.
            offset = (int)m_headerPal.size;

            // Same 12-byte header layout as the palette block.
            m_headerImg.size = BitConverter.ToUInt32(m_mimFileDec, offset);
            offset += 4;
            m_headerImg.x = BitConverter.ToUInt16(m_mimFileDec, offset);
            offset += 2;
            m_headerImg.y = BitConverter.ToUInt16(m_mimFileDec, offset);
            offset += 2;
            m_headerImg.w = BitConverter.ToUInt16(m_mimFileDec, offset);
            offset += 2;
            m_headerImg.h = BitConverter.ToUInt16(m_mimFileDec, offset); // Nbr Row of Image (Real Image)
            // Doubled because MakeImage uses the width as the byte length of one pixel row.
            m_headerImg.w *= 2;
            // An x of 640 gives 10; pages are converted to columns relative to this value.
            m_firstTexID1 = (ushort)(m_headerImg.x / 64);

            // An effect block exists only if bytes remain beyond the first two blocks and a
            // 12-byte header.
            if ((m_headerPal.size + m_headerImg.size + 12) < m_mimFileDec.Length)
            {
                // It starts after both earlier blocks.
                offset = (int)(m_headerPal.size + m_headerImg.size);

                m_headerEffect.size = BitConverter.ToUInt32(m_mimFileDec, offset);
                offset += 4;
                m_headerEffect.x = BitConverter.ToUInt16(m_mimFileDec, offset);
                offset += 2;
                m_headerEffect.y = BitConverter.ToUInt16(m_mimFileDec, offset);
                offset += 2;
                m_headerEffect.w = BitConverter.ToUInt16(m_mimFileDec, offset);
                offset += 2;
                m_headerEffect.h = BitConverter.ToUInt16(m_mimFileDec, offset);
                m_headerEffect.w *= 2;
                m_firstTexID2 = (ushort)(m_headerEffect.x / 64);
            }
            else
            {
                // Without an effect block the size is 4 and the width 0.
                m_headerEffect.size = 4;
                m_headerEffect.w = 0; // So effect are not drawn
            }
        }

        /// <summary>
        /// Draws every layer tile and sprite as a 16 x 16 block, reading 8-bit palette indexes or
        /// 16-bit direct colors from the MIM data according to the tile's page depth.
        /// </summary>
        public Bitmap MakeImage()
        {
            // Adds 16 so the tile at the maximum extent fits: minX -160 and maxX 144 give a width
            // of 320.
            Bitmap img = new Bitmap(m_largeurMin + m_largeurMax + 16, m_hauteurMin + m_hauteurMax + 16, PixelFormat.Format32bppArgb);

            // curTile is the current layer group; it only moves forward.
            ushort curTile = 0;
            // Starting page values come from the first group's page; without pages, page 0 with
            // depth 1 is used.
            byte tilePage = (byte)(m_tiles2[0].Count > 0 ? m_tiles2[0][0].page_y : 0);
            // page_x minus the first texture id of the image (page_y 0) or of the effect block
            // (page_y 1) gives the page column.
            ushort tileCoordX = (ushort)(m_tiles2[0].Count > 0 ? m_tiles2[0][0].page_x - (tilePage == 0 ? m_firstTexID1 : m_firstTexID2) : 0);
            // Depth 2 selects 16-bit pixels; any other value selects 8-bit palette indexes.
            byte tileDeph = (byte)(m_tiles2[0].Count > 0 ? m_tiles2[0][0].deph : 1);

            // Layer tiles are drawn first, then sprites, so sprite pixels overwrite layer pixels
            // at the same place.
            for (int k = 0; k < 2; k++)
            {
                int nbTiles = m_tiles[k].Count;

                // Tiles are drawn in list order; later tiles overwrite earlier ones.
                for (int j = 0; j < nbTiles; j++)
                {
                    // m_tile is reused for each tile.
                    m_tile = m_tiles[k][j];

                    if (k == 0)
                    {
                        // Switches to the next group's page once j reaches the value stored for
                        // the current group, as long as both lists have a next entry.
                        if (curTile + 1 < m_tiles2[0].Count && curTile + 1 < m_nbTiles.Count && j >= m_nbTiles[curTile])
                        {
                            curTile++;
                            tilePage = m_tiles2[0][curTile].page_y;
                            tileCoordX = (ushort)(m_tiles2[0][curTile].page_x - (tilePage == 0 ? m_firstTexID1 : m_firstTexID2));
                            tileDeph = m_tiles2[0][curTile].deph;
                        }
                    }
                    else
                    {
                        // Each sprite has its own page, at the same index.
                        if (j < m_tiles2[1].Count)
                        {
                            tilePage = m_tiles2[1][j].page_y;
                            tileCoordX = (ushort)(m_tiles2[1][j].page_x - (tilePage == 0 ? m_firstTexID1 : m_firstTexID2));
                            tileDeph = m_tiles2[1][j].deph;
                        }
                    }

                    // Row stride in bytes: the effect width for page_y 1, otherwise the image
                    // width.
                    ushort arr = (tilePage == 1 ? m_headerEffect.w : m_headerImg.w);
                    byte _p = 0;
                    // Bitmap coordinates are the target coordinates shifted by the negated
                    // minimums.
                    ushort coordY = (ushort)(m_hauteurMin + m_tile.cibleY);
                    ushort coordX = (ushort)(m_largeurMin + m_tile.cibleX);
                    // Pixel data starts after the palette block and the 12-byte image header, plus
                    // the whole image block for page_y 1. Then srcY rows of arr bytes, srcX pixels
                    // of tileDeph bytes and 128 bytes per page column are added. With palettes
                    // 0x1000, stride 2048, srcY 16, srcX 32, depth 1 and column 2: 0x100C + 32768
                    // + 32 + 256.
                    uint initCoord = (uint)((m_headerPal.size + 12) + (tilePage == 1 ? m_headerImg.size : 0) + m_tile.srcY * arr + m_tile.srcX * tileDeph + tileCoordX * 128);
                    // 16-bit pixels have 5-bit channels, low bits red, scaled to 0..255: 0x001F
                    // gives pure red and 0x7FFF white.
                    if (tileDeph == 2)
                    {
                        // c runs over 16 rows; each row reads 32 bytes, then jumps to the next
                        // row.
                        for (int c = 0; c < arr * 16; c += 2)
                        {
                            // The pixel is read little-endian at initCoord + c.
                            ushort px = BitConverter.ToUInt16(m_mimFileDec, (int)(initCoord + c));

                            // A value of 0 leaves the bitmap pixel untouched, acting as
                            // transparency.
                            if (px != 0)
                            {
                                // Color.FromArgb with three arguments yields an opaque color.
                                img.SetPixel(_p + coordX, coordY,
                                             Color.FromArgb(((px & 0x1F) * 255 / 31), ((px >> 5 & 0x1F) * 255 / 31), ((px >> 10 & 0x1F) * 255 / 31)));
                            }

                            _p++;

                            // After 16 pixels, move to the next bitmap row.
                            if (_p == 16)
                            {
                                _p = 0;
                                // Together with the loop's own +2 this adds arr - 30 bytes,
                                // landing at the start of the next source row.
                                c += (arr - (16) * 2);
                                coordY += 1;
                            }
                        }
                    }
                    else
                    {
                        // The whole 16-row block must lie inside the MIM data; otherwise the tile
                        // is skipped.
                        if ((int)(initCoord + arr * 16) < m_mimFileDec.Length) {
                            // One byte per pixel.
                            for (int c = 0; c < arr * 16; c++)
                            {
                                // The byte indexes the tile's palette.
                                byte px = m_mimFileDec[initCoord + c];

                                // Palette entries are used as ARGB values through an int cast.
                                img.SetPixel(_p + coordX, coordY, Color.FromArgb((int)m_palettes[m_tile.palID].colors[px]));

                                _p++;

                                if (_p == 16)
                                {
                                    _p = 0;
                                    // With the loop's +1 this moves arr - 15 bytes, to the start
                                    // of the next row.
                                    c += (arr - (16));
                                    coordY += 1;
                                }
                            }
                        }
                    }
                }
            }

            return img;
        }

        #endregion

        #region Accesseurs Exporters.

        #region ISO Methods

        /// <summary>
        /// Charge un fichier depuis un ISO.
        /// </summary>
        /// <param name="pIsoFile">Le chemin vers l'ISO.</param>
        /// <param name="pNameDataFile">Le nom du fichier visé.</param>
        /// <param name="pDecodeFlow">Indique si le flux d'event doit être chargé.</param>
        public void LoadFromISO(string pIsoFile, string pNameDataFile, bool pDecodeFlow)
        {
            // Always loads DAT and BSX; the BSX's player .BCX files are then read from the same
            // image.
            Load(pIsoFile, pNameDataFile, eLoadValues.EVERYTHING, eLoadFromValues.ISO, pDecodeFlow);
        }

        /// <summary>
        /// Sauvegardes the information in an ISO.
        /// </summary>
        /// <param name="pIsoFile">The ISO filepath.</param>
        public void SaveInISO(string pIsoFile)
        {
            // A null field name is passed; for disc saves the names come from m_datFile and
            // m_bsxFile.
            Save(pIsoFile, null, eLoadValues.EVERYTHING, eLoadFromValues.ISO);
        }

        /// <summary>
        /// Sauvegardes the information in an ISO.
        /// </summary>
        /// <param name="pIsoFile">The ISO filepath.</param>
        public void SaveInISO_ScriptOnly(string pIsoFile)
        {
            Save(pIsoFile, null, eLoadValues.SCRIPT_AND_EVENTS, eLoadFromValues.ISO);
        }

        /// <summary>
        /// Sauvegardes the information in an ISO.
        /// </summary>
        /// <param name="pIsoFile">The ISO filepath.</param>
        public void SaveInISO_ModelsOnly(string pIsoFile)
        {
            Save(pIsoFile, null, eLoadValues.MODELS, eLoadFromValues.ISO);
        }

        /// <summary>
        /// Sauvegardes le fichier dans l'ISO chargé.
        /// </summary>
        public void SaveInISO()
        {
            // Needs a prior LoadFromISO: after a file load m_isoFile is null, and Save reads its
            // Length.
            Save(m_isoFile, null, eLoadValues.EVERYTHING, eLoadFromValues.ISO);
        }

        /// <summary>
        /// Sauvegardes le fichier dans l'ISO chargé.
        /// </summary>
        public void SaveInISO_ScriptOnly()
        {
            Save(m_isoFile, null, eLoadValues.SCRIPT_AND_EVENTS, eLoadFromValues.ISO);
        }

        /// <summary>
        /// Sauvegardes le fichier dans l'ISO chargé.
        /// </summary>
        public void SaveInISO_ModelsOnly()
        {
            Save(m_isoFile, null, eLoadValues.MODELS, eLoadFromValues.ISO);
        }

        /// <summary>
        /// Extrait depuis l'ISO le fichier visé.
        /// </summary>
        /// <param name="pIsoFile">Le chemin vers l'ISO.</param>
        /// <param name="pNameDataFile">Le nom du fichier visé.</param>
        /// <param name="pPath">Le dossier où le fichier visé doit être extrait.</param>
        public void ExtractFromISO(string pIsoFile, string pNameDataFile, string pPath)
        {
            // Copies the raw, still compressed entry from the image to pPath without parsing it.
            CUpdateManager ue = new CUpdateManager(pIsoFile);
            uint _eap, _subArea;

            ue.ReadFileInformations(pNameDataFile, out _eap, out _subArea);

            // pPath is the output file, not a folder.
            File.WriteAllBytes(pPath, ue.ExtractFile(_eap, _subArea));
        }

        #endregion

        #region File Methods

        /// <summary>
        /// Charge un fichier depuis un fichier .DAT extrait d'un ISO.
        /// </summary>
        /// <param name="pFile">Le chemin vers le fichier .DAT à charger.</param>
        /// <param name="pDecodeFlow">Indique si le flux d'event doit être chargé.</param>
        public void LoadFromFile(string pFile, bool pDecodeFlow)
        {
            // Passing null for the image leaves m_isoFile null, so LoadInformationsBSX looks for
            // .BCX files next to the BSX file.
            Load(null, pFile, eLoadValues.EVERYTHING, eLoadFromValues.FILE, pDecodeFlow);
        }

        /// <summary>
        /// Sauvegarde le champ dans un fichier .DAT.
        /// </summary>
        /// <param name="pDatFile">Le chemin vers le fichier .DAT.</param>
        public void SaveScriptInFile(string pDatFile)
        {
            // Writes only the DAT.
            Save(null, pDatFile, eLoadValues.SCRIPT_AND_EVENTS, eLoadFromValues.FILE);
            // Updated after a successful save, so the parameterless overload then targets this
            // path.
            m_datFile = pDatFile;
        }

        /// <summary>
        /// Sauvegarde le champ dans le fichier .DAT ouvert.
        /// </summary>
        public void SaveScriptInFile()
        {
            // Writes back to the DAT name derived at load time or set by the last
            // SaveScriptInFile(path).
            Save(null, m_datFile, eLoadValues.SCRIPT_AND_EVENTS, eLoadFromValues.FILE);
        }

        /// <summary>
        /// Sauvegarde le champ dans un fichier .BSX.
        /// </summary>
        /// <param name="pBsxFile">Le chemin vers le fichier .BSX.</param>
        public void SaveModelsInFile(string pBsxFile)
        {
            Save(null, pBsxFile, eLoadValues.MODELS, eLoadFromValues.FILE);
            // Updated only after the save succeeds.
            m_bsxFile = pBsxFile;
        }

        /// <summary>
        /// Sauvegarde le champ dans le fichier .BSX ouvert.
        /// </summary>
        public void SaveModelsInFile()
        {
            // Writes to the BSX name derived at load or set by the last SaveModelsInFile(path).
            Save(null, m_bsxFile, eLoadValues.MODELS, eLoadFromValues.FILE);
        }

        #endregion

        #region Messages Interpretations

        /// <summary>
        /// Returns the most lines in any page and the widest line, in SizeTable units, plus the
        /// first and last line indexes holding a CHOICE code. Lines end at END_TEXT, EOL or PAUSE;
        /// pages end at END_TEXT or PAUSE. pMessage must not be empty, since its first character is
        /// read before the loop.
        /// </summary>
        private void AnalyzeMessage(string pMessage, out int pNbLgn, out int pNbCol, out int pDebutChoix, out int pFinChoix)
        {
            int maxNbLgn = 0, maxNbCol = 0;

            // Choice bounds stay -1 when the message holds no CHOICE code.
            pNbLgn = 0; pNbCol = 0; pDebutChoix = -1; pFinChoix = -1;

            // caseEvent is set after a code in 0xFA..0xFE, so the next character is measured as a
            // two-byte code.
            bool caseEvent = false;
            bool dbCol = false;
            // b holds the previous character, the high byte of a two-byte lookup.
            byte b = (byte)pMessage[0];
            foreach (char _chr in pMessage)
            {
                // Color change, icon, character: Begin or Next
                if (_chr >= 0xFA && _chr <= 0xFE) {
                    // The prefix itself adds no width.
                    caseEvent = true;
                    b = (byte)_chr;
                }
                else {
                    if (caseEvent) {
                        // A two-byte code whose second byte is 0xE9 makes the final width 2.5
                        // times larger.
                        if (_chr == 0xe9) {
                            dbCol = true;
                        }

                        // Width lookup by prefix * 256 + character: prefix 0xFA with 0x10 reads
                        // entry 0xFA10.
                        pNbCol += m_res.SizeTable[((ushort)((b * 256) + (byte)_chr))];

                        caseEvent = false;
                    }
                    else {
                        // Ordinary characters use their own code; terminators are measured here
                        // before the line checks below.
                        pNbCol += m_res.SizeTable[((ushort)_chr)];
                    }

                    // End of line
                    if (_chr == m_myParams.END_TEXT || _chr == m_myParams.EOL || _chr == m_myParams.PAUSE) {
                        // Every line break counts a line; EOL continues the same page.
                        pNbLgn++;

                        // END_TEXT and PAUSE end a page: its line count is compared with the
                        // maximum and reset. "AB", EOL, "C", END_TEXT gives 2 lines.
                        if (_chr != m_myParams.EOL) {
                            if (pNbLgn > maxNbLgn) {
                                maxNbLgn = pNbLgn;
                            }

                            pNbLgn = 0;
                        }

                        // The widest line is tracked at every line end, including page ends.
                        if (pNbCol > maxNbCol) {
                            maxNbCol = pNbCol;
                        }

                        pNbCol = 0;
                    }

                    // Choix
                    if (_chr == m_myParams.CHOICE) {
                        // The choice bounds are line indexes within the current page when the
                        // CHOICE code is met.
                        if (pDebutChoix == -1) {
                            pDebutChoix = pNbLgn;
                        }

                        // Each later CHOICE moves the end bound.
                        pFinChoix = pNbLgn;
                    }

                    // Remembers this character as the prefix for a possible next lookup.
                    b = (byte)_chr;
                }
            }

            if (dbCol) {
                // A width of 100 becomes 250.
                maxNbCol = (int)(maxNbCol * 2.5);
            }

            // Lines after the last page end are not counted, so a message must end with END_TEXT
            // or PAUSE to be measured.
            pNbLgn = maxNbLgn;
            pNbCol = maxNbCol;
        }

        /// <summary>
        /// Met à jour la fenêtre retournée par l'ID message entrée en paramètre.
        /// </summary>
        /// <param name="pList">Instructions à traiter (EVT_WINDOW et EVT_MESSAGE adjacents).</param>
        /// <param name="pIndexWin">L'index de l'instruction de fenêtre.</param>
        /// <param name="pIndexMsg">L'index de l'instruction de message.</param>
        /// <param name="pRedimLgn">Indique si vous souhaitez la redimension des lignes des messages.</param>
        /// <param name="pRedimCol">Indique si vous souhaitez la redimension des colonnes des messages.</param>
        private void UpdateWindow(CEventList pList, int pIndexWin, int pIndexMsg, bool pRedimLgn, bool pRedimCol)
        {
            // The window event gets a height of 16 per line + 9 and a width of 11 + columns + 5;
            // sizes above the maximums are logged but still set.
            FF7EventObject evtWin = pList[pIndexWin];
            FF7EventObject evtMsg = pList[pIndexMsg];

            int _maxLgn, _maxCol, _cD, _cF;
            // The message id is cast to a byte before indexing m_messages.
            AnalyzeMessage(m_messages[(byte)evtMsg.Params["IdMessage"]], out _maxLgn, out _maxCol, out _cD, out _cF);

            // For 3 lines the height becomes 57.
            if (pRedimLgn) {
                if (_maxLgn * 16 > m_myParams.WINDOW_MAX_Y) {
                    WriteLineLog(string.Format("{0} : Message 0x{1:X} is too tall ({2} > {3})",
                        m_datFile, evtMsg.Params["IdMessage"], _maxLgn * 16, m_myParams.WINDOW_MAX_Y));
                }

                // Params is a dictionary keyed by name; the value is written directly into the
                // window event.
                evtWin.Params["Height"] = _maxLgn * 16 + 9;
            }

            if (pRedimCol)
            {
                // With 150 columns the width becomes 166.
                int _col = 11 + _maxCol + 5;
                if (_col > m_myParams.WINDOW_MAX_X) {
                    WriteLineLog(string.Format("{0} : Message 0x{1:X} is too large ({2} > {3})",
                        m_datFile, evtMsg.Params["IdMessage"], _col, m_myParams.WINDOW_MAX_X));
                }

                // Width and height are set independently, each only when asked for.
                evtWin.Params["Width"] = _col;
            }
        }

        /// <summary>
        /// Searches every non-empty script of every entity for an event whose IdMessage parameter
        /// equals the id; each call scans all scripts.
        /// </summary>
        private bool IsMessageUsed(int p_idMessage) {
            for (int e = 0; e < m_entities.Count; e++)
            {
                for (int s = 0; s < 32; s++)
                {
                    if (m_entities[e].Scripts[s].Length != 0)
                    {
                        CEventList listEvents = m_entities[e].Scripts[s];
                        int _evtMsgsIndex = 0;

                        // Events without an IdMessage parameter are ignored.
                        if (listEvents.FindIndex(_evtMsgsIndex,
                            pObj => pObj.Params.ContainsKey("IdMessage") &&
                                pObj.Params["IdMessage"] == p_idMessage) >= 0)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Replaces the id in every matching event of every script.
        /// </summary>
        private void SetIdMessageUsed(int p_idMessage, int p_idMessageUsed) {
            for (int e = 0; e < m_entities.Count; e++)
            {
                for (int s = 0; s < 32; s++)
                {
                    if (m_entities[e].Scripts[s].Length != 0)
                    {
                        CEventList listEvents = m_entities[e].Scripts[s];
                        int _evtMsgsIndex = 0;

                        // Finds the first match, then searches again from the next index until no
                        // match is left.
                        _evtMsgsIndex = listEvents.FindIndex(_evtMsgsIndex,
                            pObj => pObj.Params.ContainsKey("IdMessage") &&
                                pObj.Params["IdMessage"] == p_idMessage);

                        // FindIndex returns -1 when no more matches exist, ending the loop.
                        while (_evtMsgsIndex >= 0)
                        {
                            m_entities[e].Scripts[s][_evtMsgsIndex].Params["IdMessage"] = p_idMessageUsed;

                            // Searching from the next index avoids finding the same event again.
                            _evtMsgsIndex = m_entities[e].Scripts[s].FindIndex(_evtMsgsIndex + 1,
                                pObj => pObj.Params.ContainsKey("IdMessage") &&
                                    pObj.Params["IdMessage"] == p_idMessage);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps only referenced messages and renumbers the events to match. With messages 0, 2 and
        /// 5 in use, 2 becomes 1 and 5 becomes 2. Going in ascending order is safe: every new id is
        /// below every id still to be checked, so renumbered events never match later.
        /// </summary>
        private string[] SetOnlyUsedMessages(List<string> p_lstMsg) {
            List<string> onlyUsed = new List<string>();
            int newId = 0;
            
            for (int j = 0; j < p_lstMsg.Count; j++)
            {
                // IsMessageUsed reads the event ids as they stand, including ids already
                // renumbered.
                if (IsMessageUsed(j))
                {
                    // Ids that already match their new position are left alone.
                    if (j != newId)
                    {
                        this.SetIdMessageUsed(j, newId);
                        WriteLineLog("Change message ID: " + j + " --> " + newId);
                    }

                    // Kept texts are collected in order, so the position in the result equals the
                    // new id.
                    onlyUsed.Add(p_lstMsg[j]);
                    newId++;
                }
            }

            return onlyUsed.ToArray();
        }

        /// <summary>
        /// re-build event Calling system.
        /// </summary>
        private void BuildCalling() {
            // Reset
            for (int i = 0; i < this.Entities.Count; i++) {
                // All links are cleared first, so rebuilding after event inserts leaves no stale
                // indexes.
                for (int j = 0; j < this.Entities[i].Scripts.Length; j++) {
                    this.Entities[i].Scripts[j].IsCalling.Clear();
                    this.Entities[i].Scripts[j].CalledBy.Clear();
                }
            }

            // Every GOSUB-type event without a PartyMember parameter creates a pair of links: one
            // in the caller's IsCalling and one in the target's CalledBy.
            for (int e = 0; e < this.Entities.Count; e++) {
                CEventList[] allScripts = this.Entities[e].Scripts;

                for (int scrp = 0; scrp < allScripts.Length; scrp++) {
                    CEventList list = allScripts[scrp];

                    for (int evt = 0; evt < list.Count; evt++) {
                        FF7EventObject evtObj = list[evt];

                        // Events with a PartyMember parameter are left out of the links.
                        if (evtObj.EventType == eventFlowTypes.GOSUB &&
                            !evtObj.Params.ContainsKey("PartyMember")) {
                            StrCall call;

                            // In IsCalling the event index stays 0; only CalledBy records the
                            // calling event's position.
                            call.evt = 0;
                            call.script = (ushort)evtObj.Params["Script"];

                            // A call names its entity explicitly or targets the calling entity.
                            if (evtObj.Params.ContainsKey("Entity")) {
                                call.entity = (ushort)evtObj.Params["Entity"];
                            }
                            else {
                                // The entity index is cast to ushort.
                                call.entity = (ushort)e;
                            }

                            // The caller's list records which script it calls.
                            list.IsCalling.Add(call);

                            StrCall calledBy;
                            calledBy.entity = (ushort)e;
                            calledBy.script = (ushort)scrp;
                            calledBy.evt = (ushort)evt;

                            // Target entity and script must be in range, otherwise the indexing
                            // throws; CalledBy records entity, script and event index of the call
                            // site.
                            this.Entities[call.entity].Scripts[call.script].CalledBy.Add(calledBy);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Décode tout les strings contenu dans la zone messages du fichier.
        /// </summary>
        /// <returns>La liste des strings décodés.</returns>
        public List<string> GetMessages(bool pOnlyUsedMessage)
        {
            // Requires a successful load.
            if (!m_isExtractedFromFile && !m_isExtractedFromIso)
                throw new FF7Exception("You must open a file before !");

            List<string> messages = new List<string>();

            // Every message is decoded through the resource manager's character table, including
            // placeholders for unused messages.
            for (int i = 0; i < m_messages.Length; i++)
            {
                messages.Add(m_res.DecodeString(m_messages[i]));
            }

            WriteLineLog("Loaded " + messages.Count + " message(s).");

            return messages;
        }

        /// <summary>
        /// Décode tout les strings contenu dans la zone messages du fichier.
        /// </summary>
        /// <returns>La liste des strings décodés.</returns>
        public List<string> GetMessages()
        {
            return GetMessages(true);
        }

        /// <summary>
        /// Décode les strings d'un fichier Data extrait.
        /// </summary>
        /// <param name="pDatFile">Le fichier DAT.</param>
        /// <returns></returns>
        public List<string> GetMessagesFromDat(string pDatFile)
        {
            // Loads only the DAT, without flow decoding, and replaces the current field state.
            m_decodeFlow = false;
            // Unload also clears the load flags, so the file flag is set again right after.
            this.Unload();
            // Must be set before GetMessages, which refuses when neither flag is set.
            m_isExtractedFromFile = true;

            // The path is read as given; m_datFile keeps the value from any earlier Load.
            this.LoadInformationsDAT(File.ReadAllBytes(pDatFile));
            return this.GetMessages();
        }

        /// <summary>
        /// Encode et renseigne les strings pour la mise à jour lors de la sauvegarde.
        /// </summary>
        /// <param name="pMessages">Liste des messages à encoder.</param>
        /// <param name="pRedimLgn">Indique s'il faut redimensionner les fenêtres pour les lignes.</param>
        /// <param name="pRedimCol">Indique s'il faut redimensionner les fenêtres pour les colonnes.</param>
        public void SetMessages(List<string> pMessages, bool pRedimLgn, bool pRedimCol)
        {
            // Requires a successful load.
            if (!m_isExtractedFromFile && !m_isExtractedFromIso)
                throw new FF7Exception("You must open a file before !");

            // The list replaces all messages; its count becomes the new message count.
            m_messages = new string[pMessages.Count];
            for (int i = 0; i < pMessages.Count; i++)
            {
                // Messages are stored encoded, one byte per character, as SaveInformationsDAT
                // expects.
                m_messages[i] = m_res.EncodeString(pMessages[i]);
            }

            WriteLineLog("Saved " + pMessages.Count + " message(s)."); 

            // Mise en place de la taille dynamique des messages
            UpdateWindows(pRedimLgn, pRedimCol);
        }

        /// <summary>
        /// Encode et renseigne les strings pour la mise à jour lors de la sauvegarde.
        /// </summary>
        /// <param name="pMessages">Liste des messages à encoder.</param>
        public void SetMessages(List<string> pMessages)
        {
            // No window resizing.
            SetMessages(pMessages, false, false);
        }

        #endregion

        #region Modification Texte

        /// <summary>
        /// Met à jour toutes les fenêtres pour redimensionnées par rapport à la taille courante des messages.
        /// </summary>
        /// <param name="pRedimLgn">Indique si vous souhaitez la redimension des lignes des messages.</param>
        /// <param name="pRedimCol">Indique si vous souhaitez la redimension des colonnes des messages.</param>
        public void UpdateWindows(bool pRedimLgn, bool pRedimCol)
        {
            // Requires a successful load.
            if (!m_isExtractedFromFile && !m_isExtractedFromIso)
                throw new FF7Exception("You must open a file before !");

            // With both options off, nothing is scanned.
            if (!pRedimLgn && !pRedimCol)
                return;

            // For each EVT_MESSAGE or EVT_ASK, finds the window event that sizes it and adjusts
            // that window, inserting window events where none fits.
            for (int e = 0; e < m_entities.Count; e++)
            {
                for (int s = 0; s < 32; s++)
                {
                    if (m_entities[e].Scripts[s].Length != 0)
                    {
                        CEventList listEvents = m_entities[e].Scripts[s];
                        int _evtMsgsIndex = 0;

                        // The first message or ask event in the script.
                        _evtMsgsIndex = listEvents.FindIndex(_evtMsgsIndex, pObj => (pObj.OpCode == eventOpCodes.EVT_MESSAGE) || (pObj.OpCode == eventOpCodes.EVT_ASK));

                        while (_evtMsgsIndex >= 0)
                        {
                            // Captured for the lambdas below, which compare its IdWindow.
                            FF7EventObject _objMsg = listEvents[_evtMsgsIndex];

                            // Is there a closed EVT_WSPCL before?
                            // -> No need to redim.
                            int _wSpclCloseIndex = listEvents.FindIndex(_evtWSpcl =>
                                {
                                    // Looks, anywhere in the script, for an EVT_WSPCL on the same
                                    // window with a non-zero Display; if one is found at or before
                                    // the message, the message is skipped.
                                    if (_evtWSpcl.OpCode == eventOpCodes.EVT_WSPCL && _evtWSpcl.Params["IdWindow"] == _objMsg.Params["IdWindow"])
                                    {
                                        if ((uint)_evtWSpcl.Params["Display"] != 0)
                                        {
                                            return true;
                                        }
                                    }
                                    return false;
                                });

                            // Si pas de fermeture de la fenêtre visée, on modifie...
                            if ((_wSpclCloseIndex < 0) || (_wSpclCloseIndex > _evtMsgsIndex))
                            {
                                // isMessage marks that another message was passed before reaching
                                // a window event.
                                bool isMessage = false;
                                bool isWindow = false;
                                int adWin = -1;

                                // Get the first window before the corresponding message.
                                for (int i = _evtMsgsIndex - 1; (i >= 0) && (!isWindow); i--)
                                {
                                    // Walks back from the message to the nearest window or
                                    // window-size event for the same window.
                                    FF7EventObject evtCur = listEvents[i];

                                    // Passing another message means the window is shared with
                                    // earlier text.
                                    if (evtCur.OpCode == eventOpCodes.EVT_ASK || evtCur.OpCode == eventOpCodes.EVT_MESSAGE)
                                    {
                                        isMessage = true;
                                    }

                                    // First window ? window size alter?
                                    if (evtCur.OpCode == eventOpCodes.EVT_WINDOW || evtCur.OpCode == eventOpCodes.EVT_WSIZW)
                                    {
                                        // Only window events for the same IdWindow count.
                                        if (evtCur.Params["IdWindow"] == _objMsg.Params["IdWindow"])
                                        {
                                            // In this case we need to put an EVT_WSIZW
                                            if (isMessage)
                                            {
                                                // A shared window gets a new EVT_WSIZW with the same
                                                // X and Y placed right before this message, so
                                                // resizing leaves the earlier message's window
                                                // unchanged.
                                                WriteLineLog("Resizing a window for message " + _objMsg.Params["IdMessage"] +
                                                    " at Entity " + e + ", script " + s + ".");

                                                // Width and height start at 0 and are filled in by
                                                // UpdateWindow.
                                                FF7EventObject objWSiz = new soldier.Events.EVT_WSIZW();

                                                objWSiz.Params["IdWindow"] = evtCur.Params["IdWindow"];
                                                objWSiz.Params["X"] = evtCur.Params["X"];
                                                objWSiz.Params["Y"] = evtCur.Params["Y"];
                                                objWSiz.Params["Width"] = 0;
                                                objWSiz.Params["Height"] = 0;

                                                // Inserted at the message index, so the message
                                                // moves down by one.
                                                listEvents.Insert(_evtMsgsIndex, objWSiz, true);
                                                adWin = _evtMsgsIndex;
                                                // Incremented so the index still points at the
                                                // message after the insert.
                                                _evtMsgsIndex++;
                                            }
                                            else
                                            {
                                                // When no other message came between them, the
                                                // window found is resized in place.
                                                adWin = i;
                                            }

                                            isWindow = true;
                                        }
                                    }
                                }

                                // No window?
                                if (adWin == -1)
                                {
                                    // Rebuilt here because inserts made earlier in this pass have
                                    // shifted event indexes stored in CalledBy.
                                    BuildCalling();

                                    // Use CalledBy
                                    foreach (StrCall _call in listEvents.CalledBy)
                                    {
                                        // Each calling script is searched backwards from its call
                                        // site for a window for the same id.
                                        CEventList eList = this.Entities[_call.entity].Scripts[_call.script];

                                        isMessage = false;
                                        isWindow = false;

                                        // Starts at the event just before the call.
                                        for (int i = _call.evt - 1; (i >= 0) && (!isWindow); i--)
                                        {
                                            FF7EventObject evtCur = eList[i];

                                            if (evtCur.OpCode == eventOpCodes.EVT_ASK || evtCur.OpCode == eventOpCodes.EVT_MESSAGE)
                                            {
                                                isMessage = true;
                                            }

                                            // First window ? window size alter?
                                            if (evtCur.OpCode == eventOpCodes.EVT_WINDOW || evtCur.OpCode == eventOpCodes.EVT_WSIZW)
                                            {
                                                if (evtCur.Params["IdWindow"] == _objMsg.Params["IdWindow"])
                                                {
                                                    // In this case we need to put an EVT_WSIZW
                                                    FF7EventObject objWSiz;
                                                    // Whatever is found in the caller, the new event is
                                                    // inserted into the current script, right before the
                                                    // message, and takes the caller window's X and Y.
                                                    if (isMessage)
                                                    {
                                                        WriteLineLog("Resizing a window for message " + _objMsg.Params["IdMessage"] +
                                                            " at Entity " + e + ", script " + s + ".");

                                                        objWSiz = new soldier.Events.EVT_WSIZW();

                                                        objWSiz.Params["IdWindow"] = evtCur.Params["IdWindow"];
                                                        objWSiz.Params["X"] = evtCur.Params["X"];
                                                        objWSiz.Params["Y"] = evtCur.Params["Y"];
                                                        objWSiz.Params["Width"] = 0;
                                                        objWSiz.Params["Height"] = 0;

                                                        listEvents.Insert(_evtMsgsIndex, objWSiz, true);

                                                        adWin = _evtMsgsIndex;
                                                        _evtMsgsIndex++;
                                                    }
                                                    else
                                                    {
                                                        WriteLineLog("Adding a window for message " + _objMsg.Params["IdMessage"] +
                                                            " at Entity " + e + ", script " + s + ".");

                                                        // Without a message in between, a full EVT_WINDOW
                                                        // copy is placed locally instead of a size change.
                                                        objWSiz = new soldier.Events.EVT_WINDOW();

                                                        objWSiz.Params["IdWindow"] = evtCur.Params["IdWindow"];
                                                        objWSiz.Params["X"] = evtCur.Params["X"];
                                                        objWSiz.Params["Y"] = evtCur.Params["Y"];
                                                        objWSiz.Params["Width"] = 0;
                                                        objWSiz.Params["Height"] = 0;

                                                        listEvents.Insert(_evtMsgsIndex, objWSiz, true);

                                                        adWin = _evtMsgsIndex;
                                                        _evtMsgsIndex++;
                                                    }

                                                    isWindow = true;
                                                }
                                            }
                                        }

                                        // The first caller that yields a window ends the search.
                                        if (isWindow)
                                            break;
                                    }
                                }

                                // 2ème passe, si ça ne fonctionne toujours pas, on ajoute une fenêtre.
                                if (!isWindow)
                                {
                                    // As a last resort a new window at position 0, 0 is inserted
                                    // before the message.
                                    WriteLineLog("Adding a new window for message " + _objMsg.Params["IdMessage"] +
                                        " at Entity " + e + ", script " + s + ".");
                                    // This object-initializer form sets the window through
                                    // properties instead of the Params dictionary.
                                    FF7EventObject objAddWin = new soldier.Events.EVT_WINDOW()
                                    {
                                        IdWindow = (byte)_objMsg.Params["IdWindow"],
                                        X = 0,
                                        Y = 0,
                                        Width = 0,
                                        Height = 0
                                    };

                                    // Inserted at the message index, which is then moved down by
                                    // one.
                                    listEvents.Insert(_evtMsgsIndex, objAddWin, true);

                                    adWin = _evtMsgsIndex;
                                    _evtMsgsIndex++;
                                    isWindow = true;
                                }

                                // A window is always resized at this point; adWin indexes the
                                // window and _evtMsgsIndex the message, both in the current
                                // script.
                                if (isWindow) {
                                    // Windows Redimensionning
                                    UpdateWindow(listEvents, adWin, _evtMsgsIndex, pRedimLgn, pRedimCol);
                                }
                            }

                            // The += 1 moves the index past the current message before the next
                            // search.
                            _evtMsgsIndex = listEvents.FindIndex(_evtMsgsIndex += 1,
                                pObj => (pObj.OpCode == eventOpCodes.EVT_MESSAGE) || (pObj.OpCode == eventOpCodes.EVT_ASK));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Permet de modifier la taille des noms pour ne pas les prendre en compte dans la longueur des messages.
        /// </summary>
        /// <param name="pNameCode">Le nom sous forme de code.</param>
        /// <param name="pName">Le nom qui sera pris en compte (sa length est calculée).</param>
        public void SetFieldSizeName(dialsCharactersID pNameCode, string pName)
        {
            // Sums the width of each character of the name after encoding it through the character
            // table.
            int _size = 0;

            foreach (char c in pName)
            {
                // Each character is encoded with EncodeChar and its width looked up in SizeTable.
                _size += m_res.SizeTable[(ushort)(m_res.EncodeChar(c))];
            }

            // Stored as the width of the name code, so AnalyzeMessage measures that code as this
            // name: 5 characters of width 8 give 40.
            m_res.SizeTable[(ushort)pNameCode] = _size;
        }

        /// <summary>
        /// List all windows exceeding maximum size;
        /// </summary>
        /// <returns>List of string of all Windows that will not fit.</returns>
        private List<string> IdentifyTooBigWindowsOld() {
            // Reports too-tall or too-wide windows, but only for messages whose event right before
            // them is a window event for the same id.
            if (!m_isExtractedFromFile && !m_isExtractedFromIso)
                throw new FF7Exception("You must open a file before !");

            List<string> rep = new List<string>();
            for (int e = 0; e < m_entities.Count; e++)
            {
                for (int s = 0; s < 32; s++)
                {
                    if (m_entities[e].Scripts[s].Length != 0)
                    {
                        CEventList listEvents = m_entities[e].Scripts[s];
                        int _evtMsgsIndex = 0;

                        _evtMsgsIndex = listEvents.FindIndex(_evtMsgsIndex,
                            pObj => (pObj.OpCode == eventOpCodes.EVT_MESSAGE) || (pObj.OpCode == eventOpCodes.EVT_ASK));

                        while (_evtMsgsIndex >= 0)
                        {
                            FF7EventObject _evt = listEvents[_evtMsgsIndex];

                            // Is there a closed EVT_WSPCL before? No need to redim.
                            int _wSpclCloseIndex = listEvents.FindIndex(pEvt => {
                                    // A non-zero EVT_WSPCL for the same window anywhere in the
                                    // script skips the message, before or after it.
                                    if (pEvt.OpCode == eventOpCodes.EVT_WSPCL && 
                                        pEvt.Params["IdWindow"] == _evt.Params["IdWindow"]) {
                                        if ((uint)pEvt.Params["Display"] != 0)
                                        {
                                            return true;
                                        }
                                    }
                                    return false;
                                });

                            // Si pas de fermeture de la fenêtre visée, on modifie...
                            if (_wSpclCloseIndex < 0)
                            {
                                // The message's position is found through CEventList.IndexOf with
                                // the event's Id; the event before it is the window candidate.
                                int id = listEvents.IndexOf(_evt.Id) - 1;
                                FF7EventObject lastWin = null;
                                if (id >= 0) {
                                    lastWin = listEvents[id];
                                }

                                // Rencontré une fenêtre?
                                if (id >= 0)
                                {
                                    // The ids are cast to byte before comparing.
                                    if ((lastWin.OpCode == eventOpCodes.EVT_WINDOW || lastWin.OpCode == eventOpCodes.EVT_WSIZW)
                                        && ((byte)lastWin.Params["IdWindow"] == (byte)_evt.Params["IdWindow"]))
                                    {
                                        FF7EventObject win = listEvents[id];
                                        FF7EventObject msg = listEvents[id + 1];

                                        // Windows Redimensionning
                                        int _maxLgn;     // Mise à jour
                                        int _maxCol;     // Mise à jour
                                        int _cD, _cF;    // Non utilisé dans ce cas
                                        // Measures the message after the window, which is the
                                        // message itself.
                                        AnalyzeMessage(m_messages[(byte)msg.Params["IdMessage"]], out _maxLgn, out _maxCol, out _cD, out _cF);

                                        if (_maxLgn * 16 > m_myParams.WINDOW_MAX_Y) {
                                            rep.Add(string.Format("{0} : Message 0x{1:X} is too tall ({2} > {3})",
                                                m_datFile, msg.Params["IdMessage"], _maxLgn * 16, m_myParams.WINDOW_MAX_Y));
                                        }

                                        // Same width formula as UpdateWindow: 11 + columns + 5.
                                        int _col = 11 + _maxCol + 5;
                                        if (_col > m_myParams.WINDOW_MAX_X) {
                                            rep.Add(string.Format("{0} : Message 0x{1:X} is too large ({2} > {3})",
                                                m_datFile, msg.Params["IdMessage"], _col, m_myParams.WINDOW_MAX_X));
                                        }
                                    }
                                }
                            }

                            _evtMsgsIndex = listEvents.FindIndex(_evtMsgsIndex += 1,
                                pObj => (pObj.OpCode == eventOpCodes.EVT_MESSAGE) || (pObj.OpCode == eventOpCodes.EVT_ASK));
                        }
                    }
                }
            }
            
            return rep;
        }

        /// <summary>
        /// List all messages exceeding maximum size;
        /// </summary>
        /// <returns>List of string of all messages that will not fit.</returns>
        public List<string> IdentifyTooBigWindows(List<string> pMsgs) {
            // Works on plain texts rather than scripts: each text is encoded and measured against
            // the window limits.
            List<string> rep = new List<string>();
            int msgId = 0;

            foreach (string msg in pMsgs) {
                // Empty texts are skipped but still counted, so reported ids match list positions.
                if (msg.Length == 0) {
                    msgId++;
                    continue;
                }

                int _maxLgn, _maxCol, _cD, _cF;    // Non utilisé dans ce cas
                // Encoding first gives the same codes that AnalyzeMessage's width table uses.
                AnalyzeMessage(m_res.EncodeString(msg), out _maxLgn, out _maxCol, out _cD, out _cF);

                if (_maxLgn * 16 > m_myParams.WINDOW_MAX_Y) {
                    rep.Add(string.Format("{0} : Message {1:D3} is too tall ({2} pixels > {3} MAX)",
                        m_datFile, msgId, _maxLgn * 16, m_myParams.WINDOW_MAX_Y));
                }

                // Reported ids are padded to three digits: 7 prints as 007.
                int _col = 11 + _maxCol + 5;
                if (_col > m_myParams.WINDOW_MAX_X) {
                    rep.Add(string.Format("{0} : Message {1:D3} is too large ({2} pixels > {3} MAX)",
                        m_datFile, msgId, _col, m_myParams.WINDOW_MAX_X));
                }

                msgId++;
            }

            return rep;
        }

        #endregion

        #region Events Interpretations

        /// <summary>
        /// Récupère l'index du premier script vide pour une entitée.
        /// </summary>
        /// <param name="pNoEntity"></param>
        /// <returns></returns>
        private int FirstEmptyScript(int pNoEntity)
        {
            // Rejects indexes outside the entity list before touching its scripts.
            if (pNoEntity < 0 || pNoEntity >= m_entities.Count)
                throw new FF7Exception("Illegal value for Entity!");

            // Returns the index of the first slot whose list is empty.
            int cpt = 0;
            foreach (CEventList script in m_entities[pNoEntity].Scripts)
            {
                if (script.Length == 0)
                    return cpt;

                cpt++;
            }

            // -1 when all 32 slots are used.
            return -1;
        }

        /// <summary>
        /// Disassemble bytes usefull into a list of Events.
        /// </summary>
        /// <param name="pData">Data to disassemble.</param>
        /// <returns>A List of Events.</returns>
        private CEventList GetEvents(byte[] pData)
        {
            // Splits raw script bytes into event objects, each sized by its own Size, then decodes
            // their parameters.
            CEventList list = new CEventList();
            // An empty script yields an empty list without decoding.
            if (pData.Length == 0) {
                return list;
            }

            // cpt is the byte position of the next event.
            ushort cpt = 0;

            do
            {
                // The first byte selects the event, except for two prefixes that need more bytes.
                eventOpCodes _code = (eventOpCodes)pData[cpt];
                FF7EventObject _tempObj = null;

                switch (_code)
                {
                    case eventOpCodes.EVT_SPECIAL:
                        // EVT_SPECIAL events are identified by two bytes: first * 256 + second.
                        _tempObj = CreateEvent((eventOpCodes)((pData[cpt] * 256) + pData[cpt + 1]));
                        break;
                    case eventOpCodes.EVT_KAWAI:
                        // EVT_KAWAI events combine the first and third bytes into the opcode; the
                        // second byte is passed as the size, for events whose class takes it.
                        _tempObj = CreateEvent((eventOpCodes)((pData[cpt] * 256) + pData[cpt + 2]), pData[cpt + 1]);
                        break;
                    default:
                        // Any other byte maps directly to an opcode.
                        _tempObj = CreateEvent((eventOpCodes)(pData[cpt]));
                        break;
                }

                // An event longer than the bytes left raises an error instead of reading past the
                // end.
                if (pData.Length - cpt < _tempObj.Size) {
                    throw new FF7Exception("The event reached the end of the script before it could retrieve all of his parameters !");
                }

                // Each event keeps a copy of its own bytes.
                _tempObj.Data = new byte[_tempObj.Size];
                for (int i = 0; i < _tempObj.Size; i++)
                {
                    _tempObj.Data[i] = pData[cpt + i];
                }

                // Moves to the next event.
                cpt += _tempObj.Size;
                list.Add(_tempObj);
            } while (cpt < pData.Length);

            // The loop exits when cpt reaches the end; this check guards that the total matches
            // exactly.
            if (cpt != pData.Length)
                throw new FF7Exception("[getEvents] bug in disassembling !");

            // Parameters are decoded after all events exist, so flow events can refer to other
            // events by position.
            list.DecodeData();
            // Flow decoding is optional and controlled by m_decodeFlow.
            if (m_decodeFlow) {
                list.DecodeFlow();
            }
            return list;
        }

        /// <summary>
        /// Assemble the Events of a CEventList into one binary array.
        /// </summary>
        /// <param name="pEvents">Events for a script.</param>
        /// <returns>The binary that assemble all Events of the CEventList.</returns>
        private byte[] SetEvents(CEventList pEvents)
        {
            // Requires a successful load.
            if (!m_isExtractedFromFile && !m_isExtractedFromIso)
                throw new FF7Exception("You must open a file before!");

            // An empty list encodes to an empty array, which the DAT writer saves as address 0.
            if (pEvents.Length == 0) {
                return (new List<byte>()).ToArray();
            }

            // Encodes flow before data, mirroring GetEvents, which decodes data before flow.
            if (m_decodeFlow) {
                pEvents.EncodeFlow();
            }

            // The length before and after encoding shows whether any event changed size.
            uint _size1 = pEvents.Length;
            // Encodes every event's parameters into its Data bytes.
            pEvents.EncodeData();
            uint _size2 = pEvents.Length;

            // FLOW PROTECT ON BIG ACTIONS CUT (Calc Jump)
            if (_size2 != _size1)
            {
                // When the size changed, events with a Jump parameter and JumpToEnd set are
                // encoded once more, after every other event has its final encoding. Any event
                // with a Jump parameter must be a FF7EventObjectFlow or the cast throws.
                for (int i = pEvents.FindIndex(0, 
                    pObj => pObj.Params.ContainsKey("Jump") && ((FF7EventObjectFlow)pObj).JumpToEnd);
                    i >= 0 && i < pEvents.Count; 
                    i = pEvents.FindIndex(i + 1,
                    pObj => pObj.Params.ContainsKey("Jump") && ((FF7EventObjectFlow)pObj).JumpToEnd))
                {
                    // Only these events are re-encoded.
                    pEvents[i].EncodeData();
                }
            }

            // The result is the events' Data concatenated in list order.
            List<byte> list = new List<byte>();

            // Order matters: jump offsets assume this exact layout.
            for (int i = 0; i < pEvents.Count; i++)
            {
                FF7EventObject _tempObj = pEvents[i];
                list.AddRange(_tempObj.Data);
            }

            return list.ToArray();
        }

        /// <summary>
        /// Pre-save events for each entity and each script by saving event and calc offsets.
        /// </summary>
        public void SaveEvents()
        {
            // Must run before the DAT is written; SaveInformationsDAT calls it itself.
            for (int i = 0; i < this.Entities.Count; i++) {
                for (int j = 0; j < this.Entities[i].Scripts.Length; j++) {
                    // Each ScriptData list is replaced, so the old bytes are discarded.
                    this.Entities[i].ScriptData[j] = new List<byte>();
                    this.Entities[i].ScriptData[j].AddRange(this.SetEvents(this.Entities[i].Scripts[j]));
                }
            }
        }

        /// <summary>
        /// Pre-load events for each entity and each script by saving event and calc offsets.
        /// </summary>
        public void LoadEvents()
        {
            // Rebuilds event lists from ScriptData, with the current m_decodeFlow setting.
            for (int i = 0; i < this.Entities.Count; i++) {
                for (int j = 0; j < this.Entities[i].Scripts.Length; j++) {
                    // Replaces each list entirely, discarding unsaved event edits.
                    this.Entities[i].Scripts[j] = this.GetEvents(this.Entities[i].ScriptData[j].ToArray());
                }
            }
            // Call links are rebuilt once all scripts are decoded.
            BuildCalling();
        }


        /// <summary>
        /// Crée une instance d'un Event en fonction du code et de la taille passés en paramètre..
        /// </summary>
        /// <param name="pOpCode">Le code de l'opération à interpréter.</param>
        /// <param name="pSize">La taille de l'opération, spécifique aux opérations spéciales.</param>
        /// <returns>L'interprétation de l'opération sous forme d'Event.</returns>
        public static FF7EventObject CreateEvent(eventOpCodes pOpCode, ushort pSize)
        {
            // Maps each known opcode to its event class; every other code falls back to
            // EVT_GENERIC, the only branch that uses pSize.
            FF7EventObject _resultEvent;

            // One branch per known opcode.
            switch (pOpCode)
            {
                case eventOpCodes.EVT_RET:
                    _resultEvent = new soldier.Events.EVT_RET();
                    break;
                case eventOpCodes.EVT_REQ:
                    _resultEvent = new soldier.Events.EVT_REQ();
                    break;
                case eventOpCodes.EVT_REQSW:
                    _resultEvent = new soldier.Events.EVT_REQSW();
                    break;
                case eventOpCodes.EVT_REQEW:
                    _resultEvent = new soldier.Events.EVT_REQEW();
                    break;
                case eventOpCodes.EVT_PREQ:
                    _resultEvent = new soldier.Events.EVT_PREQ();
                    break;
                case eventOpCodes.EVT_PRQSW:
                    _resultEvent = new soldier.Events.EVT_PRQSW();
                    break;
                case eventOpCodes.EVT_PRQEW:
                    _resultEvent = new soldier.Events.EVT_PRQEW();
                    break;
                case eventOpCodes.EVT_RETTO:
                    _resultEvent = new soldier.Events.EVT_RETTO();
                    break;
                case eventOpCodes.EVT_JOIN:
                    _resultEvent = new soldier.Events.EVT_JOIN();
                    break;
                case eventOpCodes.EVT_SPLIT:
                    _resultEvent = new soldier.Events.EVT_SPLIT();
                    break;
                case eventOpCodes.EVT_SPTYE:
                    _resultEvent = new soldier.Events.EVT_SPTYE();
                    break;
                case eventOpCodes.EVT_GPTYE:
                    _resultEvent = new soldier.Events.EVT_GPTYE();
                    break;
                case eventOpCodes.EVT_DSKCG:
                    _resultEvent = new soldier.Events.EVT_DSKCG();
                    break;
                case eventOpCodes.EVT_SPECIAL_ARROW:
                    _resultEvent = new soldier.Events.EVT_SPECIAL_ARROW();
                    break;
                case eventOpCodes.EVT_SPECIAL_SMSPD:
                    _resultEvent = new soldier.Events.EVT_SPECIAL_SMSPD();
                    break;
                case eventOpCodes.EVT_SPECIAL_FLMAT:
                    _resultEvent = new soldier.Events.EVT_SPECIAL_FLMAT();
                    break;
                case eventOpCodes.EVT_SPECIAL_FLITM:
                    _resultEvent = new soldier.Events.EVT_SPECIAL_FLITM();
                    break;
                case eventOpCodes.EVT_SPECIAL_BTLCK:
                    _resultEvent = new soldier.Events.EVT_SPECIAL_BTLCK();
                    break;
                case eventOpCodes.EVT_SPECIAL_MVLCK:
                    _resultEvent = new soldier.Events.EVT_SPECIAL_MVLCK();
                    break;
                case eventOpCodes.EVT_SPECIAL_CLITM:
                    _resultEvent = new soldier.Events.EVT_SPECIAL_CLITM();
                    break;
                case eventOpCodes.EVT_JMPF:
                    _resultEvent = new soldier.Events.EVT_JMPF();
                    break;
                case eventOpCodes.EVT_JMPFL:
                    _resultEvent = new soldier.Events.EVT_JMPFL();
                    break;
                case eventOpCodes.EVT_JMPB:
                    _resultEvent = new soldier.Events.EVT_JMPB();
                    break;
                case eventOpCodes.EVT_JMPBL:
                    _resultEvent = new soldier.Events.EVT_JMPBL();
                    break;
                case eventOpCodes.EVT_IFUB:
                    _resultEvent = new soldier.Events.EVT_IFUB();
                    break;
                case eventOpCodes.EVT_IFUBL:
                    _resultEvent = new soldier.Events.EVT_IFUBL();
                    break;
                case eventOpCodes.EVT_IFSW:
                    _resultEvent = new soldier.Events.EVT_IFSW();
                    break;
                case eventOpCodes.EVT_IFSWL:
                    _resultEvent = new soldier.Events.EVT_IFSWL();
                    break;
                case eventOpCodes.EVT_IFUW:
                    _resultEvent = new soldier.Events.EVT_IFUW();
                    break;
                case eventOpCodes.EVT_IFUWL:
                    _resultEvent = new soldier.Events.EVT_IFUWL();
                    break;
                case eventOpCodes.EVT_MINIGAME:
                    _resultEvent = new soldier.Events.EVT_MINIGAME();
                    break;
                case eventOpCodes.EVT_TUTOR:
                    _resultEvent = new soldier.Events.EVT_TUTOR();
                    break;
                case eventOpCodes.EVT_BTMD2:
                    _resultEvent = new soldier.Events.EVT_BTMD2();
                    break;
                case eventOpCodes.EVT_BTRLD:
                    _resultEvent = new soldier.Events.EVT_BTRLD();
                    break;
                case eventOpCodes.EVT_WAIT:
                    _resultEvent = new soldier.Events.EVT_WAIT();
                    break;
                case eventOpCodes.EVT_BLINK:
                    _resultEvent = new soldier.Events.EVT_BLINK();
                    break;
                case eventOpCodes.EVT_KAWAI_TRNSP:
                    _resultEvent = new soldier.Events.EVT_KAWAI_TRNSP();
                    break;
                case eventOpCodes.EVT_KAWIW:
                    _resultEvent = new soldier.Events.EVT_KAWIW();
                    break;
                case eventOpCodes.EVT_PMOVA:
                    _resultEvent = new soldier.Events.EVT_PMOVA();
                    break;
                case eventOpCodes.EVT_SLIP:
                    _resultEvent = new soldier.Events.EVT_SLIP();
                    break;
                case eventOpCodes.EVT_BGPDH:
                    _resultEvent = new soldier.Events.EVT_BGPDH();
                    break;
                case eventOpCodes.EVT_BGSCR:
                    _resultEvent = new soldier.Events.EVT_BGSCR();
                    break;
                case eventOpCodes.EVT_WSIZW:
                    _resultEvent = new soldier.Events.EVT_WSIZW();
                    break;
                case eventOpCodes.EVT_IFKEY:
                    _resultEvent = new soldier.Events.EVT_IFKEY();
                    break;
                case eventOpCodes.EVT_IFKEYON:
                    _resultEvent = new soldier.Events.EVT_IFKEYON();
                    break;
                case eventOpCodes.EVT_IFKEYOFF:
                    _resultEvent = new soldier.Events.EVT_IFKEYOFF();
                    break;
                case eventOpCodes.EVT_UC:
                    _resultEvent = new soldier.Events.EVT_UC();
                    break;
                case eventOpCodes.EVT_PDIRA:
                    _resultEvent = new soldier.Events.EVT_PDIRA();
                    break;
                case eventOpCodes.EVT_PTURA:
                    _resultEvent = new soldier.Events.EVT_PTURA();
                    break;
                case eventOpCodes.EVT_WSPCL:
                    _resultEvent = new soldier.Events.EVT_WSPCL();
                    break;
                case eventOpCodes.EVT_WNUMB:
                    _resultEvent = new soldier.Events.EVT_WNUMB();
                    break;
                case eventOpCodes.EVT_STTIM:
                    _resultEvent = new soldier.Events.EVT_STTIM();
                    break;
                case eventOpCodes.EVT_GOLDu:
                    _resultEvent = new soldier.Events.EVT_GOLDu();
                    break;
                case eventOpCodes.EVT_GOLDd:
                    _resultEvent = new soldier.Events.EVT_GOLDd();
                    break;
                case eventOpCodes.EVT_CHGLD:
                    _resultEvent = new soldier.Events.EVT_CHGLD();
                    break;
                // EVT_HMPMAX1, EVT_HMPMAX2 and EVT_HMPMAX3 all create an EVT_HMPMAX3 instance.
                case eventOpCodes.EVT_HMPMAX1:
                    _resultEvent = new soldier.Events.EVT_HMPMAX3();
                    break;
                case eventOpCodes.EVT_HMPMAX2:
                    _resultEvent = new soldier.Events.EVT_HMPMAX3();
                    break;
                case eventOpCodes.EVT_MHMMX:
                    _resultEvent = new soldier.Events.EVT_MHMMX();
                    break;
                case eventOpCodes.EVT_HMPMAX3:
                    _resultEvent = new soldier.Events.EVT_HMPMAX3();
                    break;
                case eventOpCodes.EVT_MESSAGE:
                    _resultEvent = new soldier.Events.EVT_MESSAGE();
                    break;
                case eventOpCodes.EVT_MPARA:
                    _resultEvent = new soldier.Events.EVT_MPARA();
                    break;
                case eventOpCodes.EVT_MPRA2:
                    _resultEvent = new soldier.Events.EVT_MPRA2();
                    break;
                case eventOpCodes.EVT_MPNAM:
                    _resultEvent = new soldier.Events.EVT_MPNAM();
                    break;
                case eventOpCodes.EVT_MPu:
                    _resultEvent = new soldier.Events.EVT_MPu();
                    break;
                case eventOpCodes.EVT_MPd:
                    _resultEvent = new soldier.Events.EVT_MPd();
                    break;
                case eventOpCodes.EVT_ASK:
                    _resultEvent = new soldier.Events.EVT_ASK();
                    break;
                case eventOpCodes.EVT_MENU:
                    _resultEvent = new soldier.Events.EVT_MENU();
                    break;
                case eventOpCodes.EVT_MENU2:
                    _resultEvent = new soldier.Events.EVT_MENU2();
                    break;
                case eventOpCodes.EVT_BTLTB:
                    _resultEvent = new soldier.Events.EVT_BTLTB();
                    break;
                case eventOpCodes.EVT_HPu:
                    _resultEvent = new soldier.Events.EVT_HPu();
                    break;
                case eventOpCodes.EVT_HPd:
                    _resultEvent = new soldier.Events.EVT_HPd();
                    break;
                case eventOpCodes.EVT_WINDOW:
                    _resultEvent = new soldier.Events.EVT_WINDOW();
                    break;
                case eventOpCodes.EVT_WMOVE:
                    _resultEvent = new soldier.Events.EVT_WMOVE();
                    break;
                case eventOpCodes.EVT_WMODE:
                    _resultEvent = new soldier.Events.EVT_WMODE();
                    break;
                case eventOpCodes.EVT_WREST:
                    _resultEvent = new soldier.Events.EVT_WREST();
                    break;
                case eventOpCodes.EVT_WCLSE:
                    _resultEvent = new soldier.Events.EVT_WCLSE();
                    break;
                case eventOpCodes.EVT_WROW:
                    _resultEvent = new soldier.Events.EVT_WROW();
                    break;
                case eventOpCodes.EVT_GWCOL:
                    _resultEvent = new soldier.Events.EVT_GWCOL();
                    break;
                case eventOpCodes.EVT_SWCOL:
                    _resultEvent = new soldier.Events.EVT_SWCOL();
                    break;
                case eventOpCodes.EVT_STITM:
                    _resultEvent = new soldier.Events.EVT_STITM();
                    break;
                case eventOpCodes.EVT_DLITM:
                    _resultEvent = new soldier.Events.EVT_DLITM();
                    break;
                case eventOpCodes.EVT_CKITM:
                    _resultEvent = new soldier.Events.EVT_CKITM();
                    break;
                case eventOpCodes.EVT_SMTRA:
                    _resultEvent = new soldier.Events.EVT_SMTRA();
                    break;
                case eventOpCodes.EVT_DMTRA:
                    _resultEvent = new soldier.Events.EVT_DMTRA();
                    break;
                case eventOpCodes.EVT_NOP:
                    _resultEvent = new soldier.Events.EVT_NOP();
                    break;
                case eventOpCodes.EVT_MAPJUMP:
                    _resultEvent = new soldier.Events.EVT_MAPJUMP();
                    break;
                case eventOpCodes.EVT_SCRLA:
                    _resultEvent = new soldier.Events.EVT_SCRLA();
                    break;
                case eventOpCodes.EVT_SCR2D:
                    _resultEvent = new soldier.Events.EVT_SCR2D();
                    break;
                case eventOpCodes.EVT_SCRCC:
                    _resultEvent = new soldier.Events.EVT_SCRCC();
                    break;
                case eventOpCodes.EVT_SCR2DC:
                    _resultEvent = new soldier.Events.EVT_SCR2DC();
                    break;
                case eventOpCodes.EVT_SCRLW:
                    _resultEvent = new soldier.Events.EVT_SCRLW();
                    break;
                case eventOpCodes.EVT_SCR2DL:
                    _resultEvent = new soldier.Events.EVT_SCR2DL();
                    break;
                case eventOpCodes.EVT_FADE:
                    _resultEvent = new soldier.Events.EVT_FADE();
                    break;
                case eventOpCodes.EVT_FADEW:
                    _resultEvent = new soldier.Events.EVT_FADEW();
                    break;
                case eventOpCodes.EVT_IDLCK:
                    _resultEvent = new soldier.Events.EVT_IDLCK();
                    break;
                case eventOpCodes.EVT_LSTMP:
                    _resultEvent = new soldier.Events.EVT_LSTMP();
                    break;
                case eventOpCodes.EVT_SCRLP:
                    _resultEvent = new soldier.Events.EVT_SCRLP();
                    break;
                case eventOpCodes.EVT_BATTLE:
                    _resultEvent = new soldier.Events.EVT_BATTLE();
                    break;
                case eventOpCodes.EVT_BTLON:
                    _resultEvent = new soldier.Events.EVT_BTLON();
                    break;
                case eventOpCodes.EVT_PGTDR:
                    _resultEvent = new soldier.Events.EVT_PGTDR();
                    break;
                case eventOpCodes.EVT_GETPC:
                    _resultEvent = new soldier.Events.EVT_GETPC();
                    break;
                case eventOpCodes.EVT_PXYZI:
                    _resultEvent = new soldier.Events.EVT_PXYZI();
                    break;
                case eventOpCodes.EVT_PLUSi:
                    _resultEvent = new soldier.Events.EVT_PLUSi();
                    break;
                case eventOpCodes.EVT_PLUS2i:
                    _resultEvent = new soldier.Events.EVT_PLUS2i();
                    break;
                case eventOpCodes.EVT_MINUSi:
                    _resultEvent = new soldier.Events.EVT_MINUSi();
                    break;
                case eventOpCodes.EVT_MINUS2i:
                    _resultEvent = new soldier.Events.EVT_MINUS2i();
                    break;
                case eventOpCodes.EVT_INCi:
                    _resultEvent = new soldier.Events.EVT_INCi();
                    break;
                case eventOpCodes.EVT_INC2i:
                    _resultEvent = new soldier.Events.EVT_INC2i();
                    break;
                case eventOpCodes.EVT_DECi:
                    _resultEvent = new soldier.Events.EVT_DECi();
                    break;
                case eventOpCodes.EVT_DEC2i:
                    _resultEvent = new soldier.Events.EVT_DEC2i();
                    break;
                case eventOpCodes.EVT_TLKON:
                    _resultEvent = new soldier.Events.EVT_TLKON();
                    break;
                case eventOpCodes.EVT_RDMSD:
                    _resultEvent = new soldier.Events.EVT_RDMSD();
                    break;
                case eventOpCodes.EVT_SETBYTE:
                    _resultEvent = new soldier.Events.EVT_SETBYTE();
                    break;
                case eventOpCodes.EVT_SETWORD:
                    _resultEvent = new soldier.Events.EVT_SETWORD();
                    break;
                case eventOpCodes.EVT_BITON:
                    _resultEvent = new soldier.Events.EVT_BITON();
                    break;
                case eventOpCodes.EVT_BITOFF:
                    _resultEvent = new soldier.Events.EVT_BITOFF();
                    break;
                case eventOpCodes.EVT_BITXOR:
                    _resultEvent = new soldier.Events.EVT_BITXOR();
                    break;
                case eventOpCodes.EVT_PLUS:
                    _resultEvent = new soldier.Events.EVT_PLUS();
                    break;
                case eventOpCodes.EVT_PLUS2:
                    _resultEvent = new soldier.Events.EVT_PLUS2();
                    break;
                case eventOpCodes.EVT_MINUS:
                    _resultEvent = new soldier.Events.EVT_MINUS();
                    break;
                case eventOpCodes.EVT_MINUS2:
                    _resultEvent = new soldier.Events.EVT_MINUS2();
                    break;
                case eventOpCodes.EVT_MUL:
                    _resultEvent = new soldier.Events.EVT_MUL();
                    break;
                case eventOpCodes.EVT_MUL2:
                    _resultEvent = new soldier.Events.EVT_MUL2();
                    break;
                case eventOpCodes.EVT_DIV:
                    _resultEvent = new soldier.Events.EVT_DIV();
                    break;
                case eventOpCodes.EVT_DIV2:
                    _resultEvent = new soldier.Events.EVT_DIV2();
                    break;
                case eventOpCodes.EVT_MOD:
                    _resultEvent = new soldier.Events.EVT_MOD();
                    break;
                case eventOpCodes.EVT_MOD2:
                    _resultEvent = new soldier.Events.EVT_MOD2();
                    break;
                case eventOpCodes.EVT_AND:
                    _resultEvent = new soldier.Events.EVT_AND();
                    break;
                case eventOpCodes.EVT_AND2:
                    _resultEvent = new soldier.Events.EVT_AND2();
                    break;
                case eventOpCodes.EVT_OR:
                    _resultEvent = new soldier.Events.EVT_OR();
                    break;
                case eventOpCodes.EVT_OR2:
                    _resultEvent = new soldier.Events.EVT_OR2();
                    break;
                case eventOpCodes.EVT_XOR:
                    _resultEvent = new soldier.Events.EVT_XOR();
                    break;
                case eventOpCodes.EVT_XOR2:
                    _resultEvent = new soldier.Events.EVT_XOR2();
                    break;
                case eventOpCodes.EVT_INC:
                    _resultEvent = new soldier.Events.EVT_INC();
                    break;
                case eventOpCodes.EVT_INC2:
                    _resultEvent = new soldier.Events.EVT_INC2();
                    break;
                case eventOpCodes.EVT_DEC:
                    _resultEvent = new soldier.Events.EVT_DEC();
                    break;
                case eventOpCodes.EVT_DEC2:
                    _resultEvent = new soldier.Events.EVT_DEC2();
                    break;
                case eventOpCodes.EVT_RANDOM:
                    _resultEvent = new soldier.Events.EVT_RANDOM();
                    break;
                case eventOpCodes.EVT_LBYTE:
                    _resultEvent = new soldier.Events.EVT_LBYTE();
                    break;
                case eventOpCodes.EVT_HBYTE:
                    _resultEvent = new soldier.Events.EVT_HBYTE();
                    break;
                case eventOpCodes.EVT_2BYTE:
                    _resultEvent = new soldier.Events.EVT_2BYTE();
                    break;
                case eventOpCodes.EVT_PC:
                    _resultEvent = new soldier.Events.EVT_PC();
                    break;
                case eventOpCodes.EVT_CHAR:
                    _resultEvent = new soldier.Events.EVT_CHAR();
                    break;
                case eventOpCodes.EVT_DFANM:
                    _resultEvent = new soldier.Events.EVT_DFANM();
                    break;
                case eventOpCodes.EVT_ANIME1:
                    _resultEvent = new soldier.Events.EVT_ANIME1();
                    break;
                case eventOpCodes.EVT_VISI:
                    _resultEvent = new soldier.Events.EVT_VISI();
                    break;
                case eventOpCodes.EVT_XYZI:
                    _resultEvent = new soldier.Events.EVT_XYZI();
                    break;
                case eventOpCodes.EVT_XYI:
                    _resultEvent = new soldier.Events.EVT_XYI();
                    break;
                case eventOpCodes.EVT_XYZ:
                    _resultEvent = new soldier.Events.EVT_XYZ();
                    break;
                case eventOpCodes.EVT_MOVE:
                    _resultEvent = new soldier.Events.EVT_MOVE();
                    break;
                case eventOpCodes.EVT_CMOVE:
                    _resultEvent = new soldier.Events.EVT_CMOVE();
                    break;
                case eventOpCodes.EVT_MOVA:
                    _resultEvent = new soldier.Events.EVT_MOVA();
                    break;
                case eventOpCodes.EVT_ANIMW:
                    _resultEvent = new soldier.Events.EVT_ANIMW();
                    break;
                case eventOpCodes.EVT_ANIME2:
                    _resultEvent = new soldier.Events.EVT_ANIME2();
                    break;
                case eventOpCodes.EVT_ANIMi1:
                    _resultEvent = new soldier.Events.EVT_ANIMi1();
                    break;
                case eventOpCodes.EVT_CANIM1:
                    _resultEvent = new soldier.Events.EVT_CANIM1();
                    break;
                case eventOpCodes.EVT_CANMi1:
                    _resultEvent = new soldier.Events.EVT_CANMi1();
                    break;
                case eventOpCodes.EVT_MSPED:
                    _resultEvent = new soldier.Events.EVT_MSPED();
                    break;
                case eventOpCodes.EVT_DIR:
                    _resultEvent = new soldier.Events.EVT_DIR();
                    break;
                case eventOpCodes.EVT_TURNGEN:
                    _resultEvent = new soldier.Events.EVT_TURNGEN();
                    break;
                case eventOpCodes.EVT_DIRA:
                    _resultEvent = new soldier.Events.EVT_DIRA();
                    break;
                case eventOpCodes.EVT_GETDIR:
                    _resultEvent = new soldier.Events.EVT_GETDIR();
                    break;
                case eventOpCodes.EVT_GETAXY:
                    _resultEvent = new soldier.Events.EVT_GETAXY();
                    break;
                case eventOpCodes.EVT_GETAI:
                    _resultEvent = new soldier.Events.EVT_GETAI();
                    break;
                case eventOpCodes.EVT_ANIMi2:
                    _resultEvent = new soldier.Events.EVT_ANIMi2();
                    break;
                case eventOpCodes.EVT_CANIM2:
                    _resultEvent = new soldier.Events.EVT_CANIM2();
                    break;
                case eventOpCodes.EVT_CANMi2:
                    _resultEvent = new soldier.Events.EVT_CANMi2();
                    break;
                case eventOpCodes.EVT_ASPED:
                    _resultEvent = new soldier.Events.EVT_ASPED();
                    break;
                case eventOpCodes.EVT_CC:
                    _resultEvent = new soldier.Events.EVT_CC();
                    break;
                case eventOpCodes.EVT_AXYZI:
                    _resultEvent = new soldier.Events.EVT_AXYZI();
                    break;
                case eventOpCodes.EVT_LADER:
                    _resultEvent = new soldier.Events.EVT_LADER();
                    break;
                case eventOpCodes.EVT_OFST:
                    _resultEvent = new soldier.Events.EVT_OFST();
                    break;
                case eventOpCodes.EVT_OFSTW:
                    _resultEvent = new soldier.Events.EVT_OFSTW();
                    break;
                case eventOpCodes.EVT_TALKR:
                    _resultEvent = new soldier.Events.EVT_TALKR();
                    break;
                case eventOpCodes.EVT_SLIDR:
                    _resultEvent = new soldier.Events.EVT_SLIDR();
                    break;
                case eventOpCodes.EVT_SOLID:
                    _resultEvent = new soldier.Events.EVT_SOLID();
                    break;
                case eventOpCodes.EVT_PRTYP:
                    _resultEvent = new soldier.Events.EVT_PRTYP();
                    break;
                case eventOpCodes.EVT_PRTYM:
                    _resultEvent = new soldier.Events.EVT_PRTYM();
                    break;
                case eventOpCodes.EVT_PRTYE:
                    _resultEvent = new soldier.Events.EVT_PRTYE();
                    break;
                case eventOpCodes.EVT_IFPRTYQ:
                    _resultEvent = new soldier.Events.EVT_IFPRTYQ();
                    break;
                case eventOpCodes.EVT_IFMEMBQ:
                    _resultEvent = new soldier.Events.EVT_IFMEMBQ();
                    break;
                case eventOpCodes.EVT_MMBud:
                    _resultEvent = new soldier.Events.EVT_MMBud();
                    break;
                case eventOpCodes.EVT_MMBLK:
                    _resultEvent = new soldier.Events.EVT_MMBLK();
                    break;
                case eventOpCodes.EVT_MMBUK:
                    _resultEvent = new soldier.Events.EVT_MMBUK();
                    break;
                case eventOpCodes.EVT_LINE:
                    _resultEvent = new soldier.Events.EVT_LINE();
                    break;
                case eventOpCodes.EVT_LINON:
                    _resultEvent = new soldier.Events.EVT_LINON();
                    break;
                case eventOpCodes.EVT_MPJPO:
                    _resultEvent = new soldier.Events.EVT_MPJPO();
                    break;
                case eventOpCodes.EVT_SLINE:
                    _resultEvent = new soldier.Events.EVT_SLINE();
                    break;
                case eventOpCodes.EVT_TLKR2:
                    _resultEvent = new soldier.Events.EVT_TLKR2();
                    break;
                case eventOpCodes.EVT_SLDR2:
                    _resultEvent = new soldier.Events.EVT_SLDR2();
                    break;
                case eventOpCodes.EVT_CCANM:
                    _resultEvent = new soldier.Events.EVT_CCANM();
                    break;
                case eventOpCodes.EVT_ANIMB:
                    _resultEvent = new soldier.Events.EVT_ANIMB();
                    break;
                case eventOpCodes.EVT_TURNW:
                    _resultEvent = new soldier.Events.EVT_TURNW();
                    break;
                case eventOpCodes.EVT_BGON:
                    _resultEvent = new soldier.Events.EVT_BGON();
                    break;
                case eventOpCodes.EVT_BGOFF:
                    _resultEvent = new soldier.Events.EVT_BGOFF();
                    break;
                case eventOpCodes.EVT_BGROL:
                    _resultEvent = new soldier.Events.EVT_BGROL();
                    break;
                case eventOpCodes.EVT_BGROL2:
                    _resultEvent = new soldier.Events.EVT_BGROL2();
                    break;
                case eventOpCodes.EVT_BGCLR:
                    _resultEvent = new soldier.Events.EVT_BGCLR();
                    break;
                case eventOpCodes.EVT_MUSIC:
                    _resultEvent = new soldier.Events.EVT_MUSIC();
                    break;
                case eventOpCodes.EVT_SOUND:
                    _resultEvent = new soldier.Events.EVT_SOUND();
                    break;
                case eventOpCodes.EVT_MULCK:
                    _resultEvent = new soldier.Events.EVT_MULCK();
                    break;
                case eventOpCodes.EVT_BMUSC:
                    _resultEvent = new soldier.Events.EVT_BMUSC();
                    break;
                case eventOpCodes.EVT_PMVIE:
                    _resultEvent = new soldier.Events.EVT_PMVIE();
                    break;
                case eventOpCodes.EVT_MOVIE:
                    _resultEvent = new soldier.Events.EVT_MOVIE();
                    break;
                case eventOpCodes.EVT_MVIEF:
                    _resultEvent = new soldier.Events.EVT_MVIEF();
                    break;
                case eventOpCodes.EVT_MVCAM:
                    _resultEvent = new soldier.Events.EVT_MVCAM();
                    break;
                case eventOpCodes.EVT_CHMST:
                    _resultEvent = new soldier.Events.EVT_CHMST();
                    break;
                case eventOpCodes.EVT_GAMEOVER:
                    _resultEvent = new soldier.Events.EVT_GAMEOVER();
                    break;
                // Unknown opcodes become generic events.
                default:
                    // pSize comes from the second byte of an EVT_KAWAI event, or is 0 when passed
                    // by the single-argument overload.
                    _resultEvent = new soldier.Events.EVT_GENERIC(pOpCode, pSize);
                    break;
            }

            return _resultEvent;
        }

        /// <summary>
        /// Crée une instance d'un Event en fonction du code passé en paramètre.
        /// </summary>
        /// <param name="pOpCode">Le code de l'opération à interpréter.</param>
        /// <returns>L'interprétation de l'opération sous forme d'Event.</returns>
        public static FF7EventObject CreateEvent(eventOpCodes pOpCode)
        {
            // Uses size 0 for the generic fallback.
            return CreateEvent(pOpCode, 0);
        }

        #endregion

        #endregion
    }
}
