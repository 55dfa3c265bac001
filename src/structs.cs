using System;
using System.Collections.Generic;

namespace soldier
{
    /// <summary>
    /// Structure used to store an HRC (models) file's header
    /// </summary>
    public struct StrModelsHeader
    {
        /// <summary>
        /// PSX memory for this file
        /// </summary>
        internal uint psx_memory;
        
        /// <summary>
        /// Number of models fot his HRC file
        /// </summary>
        internal uint num_models;
        
        /// <summary>
        /// Size of the second section in the HRC file
        /// </summary>
        internal uint size_section2;

        /// <summary>
        /// Unknown bytes / Padding, not sure
        /// </summary>
        internal byte[] unk;
    }

    /// <summary>
    /// Structure used to store an AN1 (animation) file's header
    /// </summary>
    public struct StrModelAnimation
    {
        /// <summary>
        /// Number of frames for the animation
        /// </summary>
        internal ushort num_frames;

        /// <summary>
        /// Number of channels (should be the number of bones + 1)
        /// </summary>
        internal byte num_channels;

        /// <summary>
        /// When 0, I saw that meant the whole animation had same translation throughout (so set)
        /// </summary>
        internal byte num_frames_translation;

        /// <summary>
        /// When 0, I saw that meant the whole animation had no translation at all
        /// </summary>
        internal byte num_static_translation;

        /// <summary>
        /// When 0, I saw that meant the whole animation had same rotations throughout (so set)
        /// </summary>
        internal byte num_frames_rotation;

        /// <summary>
        /// Byte index of the translation frames
        /// </summary>
        internal ushort offset_frames_translation;

        /// <summary>
        /// Byte index of the static translation
        /// </summary>
        internal ushort offset_static_translation;

        /// <summary>
        /// Byte index of the rotation frames
        /// </summary>
        internal ushort offset_frames_rotation;

        /// <summary>
        /// Byte index of the data
        /// </summary>
        internal uint offset_data;

        /// <summary>
        /// All the animation's data
        /// </summary>
        internal byte[] data;

        /// <summary>
        /// Channels of this animation (one for each bone + 1)
        /// </summary>
        public List<StrModelChannel> _channels;
    }

    /// <summary>
    /// Structure describing a part of a model
    /// </summary>
    public struct StrModelPart
    {
        /// <summary>
        /// Byte index of this part's data in his model's buffer
        /// </summary>
        internal byte unk;

        /// <summary>
        /// Index of the bone to which this part is attached to
        /// </summary>
        public byte bone_index;

        /// <summary>
        /// Number of vertices in this part
        /// </summary>
        internal byte num_vertex;

        internal byte num_texcoord;
        internal byte num_quad_color_tex;
        internal byte num_tri_color_tex;
        internal byte num_quad_mono_tex;
        internal byte num_tri_mono_tex;
        internal byte num_tri_mono;
        internal byte num_quad_mono;
        internal byte num_tri_color;
        internal byte num_quad_color;
        internal ushort num_flags;
        internal ushort offset_poly;
        internal ushort offset_texcoord;
        internal ushort offset_flags;
        internal ushort offset_control;
        internal ushort buffer_size;
        internal uint offset_vertex;
        internal uint offset_prec;

        /// <summary>
        /// Data of this part. Is not used in the actual program, except for debugging purposes
        /// </summary>
        public byte[] data;
        
        /// <summary>
        /// List of the vertices of this part
        /// </summary>
        public List<StrVertex> vertices;

        /// <summary>
        /// List of the texcoords of this part
        /// </summary>
        public List<StrTexcoord> texcoords;

        /// <summary>
        /// Lists of the different types of polygons of this part
        /// </summary>
        public List<StrColorTex[]> quad_color_tex, tri_color_tex;
        public List<StrMonoTex[]> quad_mono_tex, tri_mono_tex;
        public List<StrMonoTexCommun> quad_mono_tex_commun, tri_mono_tex_commun;
        public List<StrMono[]> tri_mono, quad_mono;
        public List<StrMonoCommun> tri_mono_commun, quad_mono_commun;
        public List<StrColor[]> tri_color, quad_color;
    }

    /// <summary>
    /// Structure representing a bone 
    /// </summary>
    public struct StrModelBone
    {
        /// <summary>
        /// Length of the bone
        /// </summary>
        public short length;

        /// <summary>
        /// Index of the parent bone of this bone
        /// </summary>
        public char parent;

        /// <summary>
        /// Does this bone have a mesh or just a joint
        /// </summary>
        public byte has_mesh;
    }

    /// <summary>
    /// Structure used to store a channel (bone movements during an animation)
    /// </summary>
    public struct StrModelChannel
    {
        /// <summary>
        /// Movements of a bone throughout the animation
        /// </summary>
        public List<StrModelFrame> _frames;
    }

    /// <summary>
    /// Structure used to store a single "movement" of a bone
    /// </summary>
    public struct StrModelFrame
    {
        /// <summary>
        /// Rotations on the various axes ( (x/y/z)-axis is forward/left/up when unrotated (at least in blender) )
        /// </summary>
        public float rotation_x, rotation_y, rotation_z;

        /// <summary>
        /// Translations on the various axes
        /// </summary>
        public short translation_x, translation_y, translation_z;
    }

    /// <summary>
    /// Structure representing a vertex/point
    /// </summary>
    public struct StrVertex
    {
        public short x, y, z;
    }

    /// <summary>
    /// Structure representing a texture position (u/v)
    /// </summary>
    public struct StrTexcoord
    {
        public byte u, v;
    }
    
    /// <summary>
    /// Structure representing a quadratic or triangular colored and textured polygon
    /// </summary>
    public struct StrColorTex
    {
        public byte v, t, n;
        public StrBaseColor c;
    }

    /// <summary>
    /// Structure representing a quadratic or triangular textured polygon with a shared color and texture palette
    /// </summary>
    public struct StrMonoTexCommun
    {
        public StrBaseColor c;
        public byte n;
    }

    /// <summary>
    /// Structure representing a quadratic or triangular textured polygon
    /// </summary>
    public struct StrMonoTex
    {
        public byte v, t;
    }

    /// <summary>
    /// Structure representing a quadratic or triangular polygon with a shared color
    /// </summary>
    public struct StrMonoCommun
    {
        public StrBaseColor c;
        public byte n;
    }

    /// <summary>
    /// Structure representing a quadratic or triangular polygon
    /// </summary>
    public struct StrMono
    {
        public byte v;
    }

    /// <summary>
    /// Structure for colors
    /// </summary>
    public struct StrBaseColor
    {
        public byte r, g, b;
    }

    /// <summary>
    /// Structure representing a quadratic or triangular colored polygon
    /// </summary>
    public struct StrColor
    {
        public byte v, n;
        public StrBaseColor c;
    }

    /// <summary>
    /// Structure for MIM (font) files header describing where to copy pixels
    /// </summary>
    internal struct StrMIM
    {
        /// <summary>
        /// Size of the data, including the header
        /// </summary>
        public uint size;
        public ushort x, y, w, h;
    }

    /// <summary>
    /// Structure for representing a Kernel section
    /// </summary>
    internal struct StrDataArea
    {
        internal uint size;
        internal byte[] data;
    }

    /// <summary>
    /// Structure for a BSX header (precomputed shadow normals needed for walkmesh shading)
    /// </summary>
    public struct StrFileHeader
    {
        internal uint size_file;
        internal uint offset_section2;
    }

    /// <summary>
    /// Structure representing a sector among the 256 in a walkmesh
    /// </summary>
    public struct StrWalkmeshSector
    {
        /// <summary>
        /// The vertices of the sector
        /// </summary>
        public StrWalkmeshVertex[] vertices;
    }

    /// <summary>
    /// Structure representing a single vertex of the walkmesh
    /// </summary>
    public struct StrWalkmeshVertex
    {
        public short x, y, z;
        public short res;
    }

    /// <summary>
    /// Structure representing a single camera position
    /// </summary>
    public struct StrCameraPosition
    {
        /// <summary>
        /// Translations on the various axes
        /// </summary>
        public float tx, ty, tz;
    }

    /// <summary>
    /// Structure representing an individual camera vertex
    /// </summary>
    public struct StrCameraVertex
    {
        public float x;
        public float y;
        public float z;
    }

    /// <summary>
    /// Structure describing the header of an FF7 font file
    /// </summary>
    public struct StrFont
    {
        /// <summary>
        /// Header of the font
        /// </summary>
        public byte[] header;

        /// <summary>
        /// Not sure about that one, but it seems to be the Color LookUp Table
        /// </summary>
        public byte[] clut;

        public byte[] picHeader;
        public byte[] picData;
    }

    public struct StrCall
    {
        public ushort entity;
        public ushort script;
        public ushort evt;
    }

    /// <summary>
    /// Structure representing a 16bit texture object
    /// </summary>
    internal struct StrLayer1Tile
    {
        public short cibleX;
        public short cibleY;
        public byte srcX;
        public byte srcY;
        public byte ZZ1;
        public byte palID;
        public byte ZZ2;
    }

    /// <summary>
    /// Structure representing a 16bit texture parameter object
    /// </summary>
    internal struct StrParamTile
    {
        public UInt16 group;
        public byte param;
        /// <summary>
        /// blending modes (additive, mix half background & half object, ...)
        /// </summary>
        public byte blending;
        /// <summary>
        /// It seems to be the shading mode : Gouraud, Bleed...
        /// </summary>
        public byte state;
    }

    /// <summary>
    /// Structure representing a 4bit or 8bit texture object
    /// </summary>
    internal struct StrLayer2Tile
    {
        public byte page_x;
        public byte page_y;
        public byte blending;
        public byte deph;
        public byte ZZZ; //overturn
    }

    /// <summary>
    /// Structure representing a folder of the CD image and its files
    /// </summary>
    public class StrArbo
    {
        public string FolderName;
        public uint FolderSector;
        public List<StrArboFile> Files;
    }

    /// <summary>
    /// Structure representing a file record of the CD image
    /// </summary>
    public struct StrArboFile
    {
        public string FileName;
        public uint FileSector;
        public uint FileSize;
        /// <summary>
        /// position of the directory record in the image
        /// </summary>
        public uint FileRecordLocation;
    }

}
