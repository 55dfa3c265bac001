/*
 * Holds value types shared across the program: a variable reference that pairs a bank with an
 * address, per-model header bytes, and a 256-entry palette decoder. StrVariables compares by bank
 * and address only, so two references that differ only in ValueType count as equal. Its ToString
 * prints the number when the bank is NONE and otherwise passes the value to
 * FF7EventObject.DecodeVariable. StrPalette reads 16-bit colours from a byte buffer, expands each
 * 5-bit channel through StrRGB.getRGB into an opaque 32-bit value, and keeps a parallel mask list
 * taken from the top bit.
 */
using System;
using System.Collections.Generic;

using System.Xml.XPath;

namespace soldier
{
    public struct StrVariables
    {
        public eventBanks Bank;
        public Int64 Address;
        /// <summary>
        /// The first two constructors set this to PRIMITIVE; only the three-argument constructor
        /// chooses it.
        /// </summary>
        public eValueType ValueType;

        /// <summary>
        /// With bank NONE the value is a literal, so Address holds the number itself rather than a
        /// location.
        /// </summary>
        public StrVariables(Int64 pValue)
        {
            ValueType = eValueType.PRIMITIVE;
            Bank = eventBanks.NONE;
            Address = pValue;
        }
        public StrVariables(eventBanks pBank, Int64 pAddress)
        {
            ValueType = eValueType.PRIMITIVE;
            Bank = pBank;
            Address = pAddress;
        }
        public StrVariables(eventBanks pBank, Int64 pAddress, eValueType pType)
        {
            ValueType = pType;
            Bank = pBank;
            Address = pAddress;
        }
        public static bool operator ==(StrVariables c1, StrVariables c2)
        {
            if (c1.Address == c2.Address && c1.Bank == c2.Bank)
                return true;
            return false;
        }
        public static bool operator !=(StrVariables c1, StrVariables c2)
        {
            if (c1.Address == c2.Address && c1.Bank == c2.Bank)
                return false;
            return true;
        }
        public override bool Equals(object obj)
        {
            if ((null == obj) || !(this.GetType().Equals(obj.GetType())))
                return false;
            return this == (StrVariables)obj;
        }
        public override int GetHashCode()
        {

            return base.GetHashCode();
        }
        /// <summary>
        /// True for the six listed banks, or for a literal too large for a byte: bank NONE with 300
        /// gives true, NONE with 255 gives false.
        /// </summary>
        public bool IsWord()
        {
            return (((Bank == eventBanks.GWORD2) || (Bank == eventBanks.GWORD4) || (Bank == eventBanks.GWORDC) || (Bank == eventBanks.GWORDE) || (Bank == eventBanks.GWORD7) || (Bank == eventBanks.LWORD6)) || ((Bank == eventBanks.NONE) && (Address > 255)));
        }
        public override string ToString()
        {
            if (Bank == eventBanks.NONE)
                return Address.ToString();
            return FF7EventObject.DecodeVariable(this);
        }
    }
    public struct StrModelInfos
    {
        /// <summary>0x00 : pour les types 0x00 à 0x2F</summary>
        public byte modele_yeux;
        /// <summary>0x01 : nombre de 0FCB .os</summary>
        public byte num_bones;
        /// <summary>0x02 : Num polys</summary>
        public byte num_parts;
        /// <summary>0x03 : Num animations</summary>
        public byte num_anims;
        /// <summary>0x04 à 0x06</summary>
        public byte[] unk;
        /// <summary>
        /// Only the exact value 1 reads as visible through IsModelVisible; the setter writes back 0
        /// or 1.
        /// </summary>
        public byte model_visible;
        /// <summary>0x08 : ID du modèle pour l'animation</summary>
        public byte char_id;
        /// <summary>Si le modèle est visible ou non.</summary>
        public bool IsModelVisible { get { return (model_visible == 1); } set { model_visible = (byte)(value ? 1 : 0); } }
        /// <summary>ID du modèle global actuel, ce n'est pas le de la partie par exemple, mais bien le modèle des personnages (antec).</summary>
        public globalModelID GlobalModelId { get { return (globalModelID)char_id; } set { char_id = (byte)value; } }
    }
    struct StrRGB
    {
        public byte r;
        public byte g;
        public byte b;
        /// <summary>
        /// Packs the colour as 0xAARRGGBB with alpha forced to 0xFF, keeping only the low 8 bits of
        /// each channel: (255, 128, 0) gives 0xFFFF8000, and r = 256 adds nothing.
        /// </summary>
        public static UInt32 getRGB(int r, int g, int b)
        {
            return (uint)(0xFF000000 | ((r & 0xFF) << 16) | ((g & 0xFF) << 8) | (b & 0xFF));
        }
    }
    struct StrPalette
    {
        public bool transparency;
        public List<UInt32> colors;
        public List<bool> masks;
        /// <summary>
        /// Needs at least 512 bytes, because BitConverter throws on a shorter buffer. Bits 0-4
        /// become red, 5-9 green and 10-14 blue, each scaled by 255/31 with integer division, so a
        /// channel value of 16 gives 4080/31 = 131.
        /// </summary>
        public StrPalette(byte[] pPalette)
        {
            transparency = false;
            colors = new List<UInt32>();
            masks = new List<bool>();
            UInt16 col;
            col = BitConverter.ToUInt16(pPalette, 0);
            colors.Add(StrRGB.getRGB((int)((col & 0x1F)) * 255 / 31, (((int)col >> 5) & 0x1F) * 255 / 31, (((int)col >> 10) & 0x1F) * 255 / 31));
            // Bit 15 of the raw word becomes the mask entry at the same index as its colour.
            masks.Add((col >> 15 != 0));
            // For entries 1 to 255, a zero word is replaced by entry 0, so both its colour and its
            // mask copy the first entry.
            for (UInt16 i = 1; i < 256; i++)
            {
                col = BitConverter.ToUInt16(pPalette, i * 2);
                if (col == 0) // utiliser la première transparence que lorsque qu'il y a un bug
                    col = BitConverter.ToUInt16(pPalette, 0);

                colors.Add(StrRGB.getRGB((int)((col & 0x1F)) * 255 / 31, (((int)col >> 5) & 0x1F) * 255 / 31, (((int)col >> 10) & 0x1F) * 255 / 31));
                masks.Add((col >> 15 != 0));
            }
        }
        /// <summary>
        /// Decodes exactly as the one-argument constructor; the only difference is that any nonzero
        /// pTransparency sets the flag.
        /// </summary>
        public StrPalette(byte[] pPalette, byte pTransparency)
        {
            transparency = (pTransparency != 0 ? true : false);
            colors = new List<UInt32>();
            masks = new List<bool>();
            UInt16 col;
            col = BitConverter.ToUInt16(pPalette, 0);
            colors.Add(StrRGB.getRGB((int)((col & 0x1F)) * 255 / 31, (((int)col >> 5) & 0x1F) * 255 / 31, (((int)col >> 10) & 0x1F) * 255 / 31));
            masks.Add((col >> 15 != 0));
            for (UInt16 i = 1; i < 256; i++)
            {
                col = BitConverter.ToUInt16(pPalette, i * 2);
                if (col == 0) // utiliser la première transparence que lorsque qu'il y a un bug
                    col = BitConverter.ToUInt16(pPalette, 0);

                colors.Add(StrRGB.getRGB((int)((col & 0x1F)) * 255 / 31, (((int)col >> 5) & 0x1F) * 255 / 31, (((int)col >> 10) & 0x1F) * 255 / 31));
                masks.Add((col >> 15 != 0));
            }
        }
    }
}
