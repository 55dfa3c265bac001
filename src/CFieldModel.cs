/*
 * Holds one field model's header values and its bone, part and animation lists, together with a
 * StrModelInfos reference. Three constructors build it: an empty one, one from StrModelInfos
 * alone, and copies of another instance. The copies get fresh lists but keep the same byte arrays
 * and element values. The two-argument form takes every model field from one instance and only
 * ModelsInfos from the other.
 */
using System;
using System.Collections.Generic;

namespace soldier
{
    public class CFieldModel
    {
        internal UInt16 m_model_id;
        internal Byte m_screen_size;
        internal Byte m_unk;
        internal UInt32 m_offset_skeleton;
        internal Byte[] m_unk2;
        /// <summary>
        /// Stored apart from m_bones; nothing in this class derives one from the other.
        /// </summary>
        internal Byte m_num_bones;
        internal Byte[] m_unk3;
        internal Byte m_num_parts;
        internal Byte[] m_unk4;
        internal Byte m_num_animations;
        /// <summary>Nombre d'animations lues dans le fichier .BCX d'un modèle de personnage jouable</summary>
        internal Byte m_num_bcx_animations;
        internal List<StrModelBone> m_bones;
        internal List<StrModelPart> m_parts;
        internal List<StrModelAnimation> m_anims;

        public StrModelInfos ModelsInfos { get; set; }

        public CFieldModel()
        {
        }

        /// <summary>
        /// Makes a new set of lists, so adding or removing bones, parts or animations on the copy
        /// leaves p_model's lists unchanged. The m_unk2, m_unk3 and m_unk4 arrays are shared
        /// references, so writing into their bytes affects both instances.
        /// </summary>
        public CFieldModel(CFieldModel p_model)
        {
            m_model_id = p_model.m_model_id;
            m_screen_size = p_model.m_screen_size;
            m_unk = p_model.m_unk;
            m_offset_skeleton = p_model.m_offset_skeleton;
            m_unk2 = p_model.m_unk2;
            m_num_bones = p_model.m_num_bones;
            m_unk3 = p_model.m_unk3;
            m_num_parts = p_model.m_num_parts;
            m_unk4 = p_model.m_unk4;
            m_num_animations = p_model.m_num_animations;
            m_num_bcx_animations = p_model.m_num_bcx_animations;
            // A null list stays null rather than becoming empty.
            m_bones = p_model.m_bones == null ? null : new List<StrModelBone>(p_model.m_bones);
            m_parts = p_model.m_parts == null ? null : new List<StrModelPart>(p_model.m_parts);
            m_anims = p_model.m_anims == null ? null : new List<StrModelAnimation>(p_model.m_anims);
            ModelsInfos = p_model.ModelsInfos;
        }

        /// <summary>
        /// Takes every model field from p_model but ModelsInfos from p_ini; unlike the copy
        /// constructor, m_unk4 gets its own array here.
        /// </summary>
        public CFieldModel(CFieldModel p_ini, CFieldModel p_model)
        {
            m_model_id = p_model.m_model_id;
            m_screen_size = p_model.m_screen_size;
            m_unk = p_model.m_unk;
            m_offset_skeleton = p_model.m_offset_skeleton;
            m_unk2 = p_model.m_unk2;
            m_num_bones = p_model.m_num_bones;
            m_unk3 = p_model.m_unk3;
            m_num_parts = p_model.m_num_parts;
            // Exactly the first 11 bytes are copied, so p_model.m_unk4 must be non-null and hold
            // at least 11 bytes or this throws; any bytes after index 10 are dropped.
            m_unk4 = new Byte[11];
            m_unk4[0] = p_model.m_unk4[0];
            m_unk4[1] = p_model.m_unk4[1];
            m_unk4[2] = p_model.m_unk4[2];
            m_unk4[3] = p_model.m_unk4[3];
            m_unk4[4] = p_model.m_unk4[4];
            m_unk4[5] = p_model.m_unk4[5];
            m_unk4[6] = p_model.m_unk4[6];
            m_unk4[7] = p_model.m_unk4[7];
            m_unk4[8] = p_model.m_unk4[8];
            m_unk4[9] = p_model.m_unk4[9];
            m_unk4[10] = p_model.m_unk4[10];
            m_num_animations = p_model.m_num_animations;
            m_num_bcx_animations = p_model.m_num_bcx_animations;
            m_bones = p_model.m_bones == null ? null : new List<StrModelBone>(p_model.m_bones);
            m_parts = p_model.m_parts == null ? null : new List<StrModelPart>(p_model.m_parts);
            m_anims = p_model.m_anims == null ? null : new List<StrModelAnimation>(p_model.m_anims);
            ModelsInfos = p_ini.ModelsInfos;
        }

        /// <summary>
        /// Only ModelsInfos is set; the lists stay null and the numeric fields zero.
        /// </summary>
        public CFieldModel(StrModelInfos p_infos)
        {
            ModelsInfos = p_infos;
        }

        public UInt16 Id { get { return m_model_id; } }
        public List<StrModelBone> Bones { get { return m_bones; } internal set { m_bones = value; } }
        public List<StrModelPart> Parts { get { return m_parts; } internal set { m_parts = value; } }
        public List<StrModelAnimation> Animations { get { return m_anims; } set { m_anims = value; } }
        public Byte ScreenSize { get { return m_screen_size; } set { m_screen_size = value; } }
    }
}
