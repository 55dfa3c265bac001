/*
 * Tests field models. Each test writes a field whose entity scripts place models, together with
 * FIELD.BSX and CLOUD.BCX built by ModelFiles. It then checks what CFieldManager loads, that
 * unchanged models save byte for byte, and that edits survive a save and reload. It also checks
 * how entities map to models and types, and how models are copied and merged.
 */
using soldier;
using Xunit;

namespace soldier.Tests
{
    public class FieldModelTests
    {
        /// <summary>
        /// An event 0xA1, a 0x00 event and the closing 0xFF. Entities whose script holds this event
        /// are the ones expected to own a model.
        /// </summary>
        private static readonly byte[] CHAR = { 0xA1, 0, 0x00, 0xFF };

        /// <summary>
        /// A field whose two first entities set a model (ordinary, then Cloud); the third has none. Returns the .DAT path.
        /// </summary>
        private static string Write(bool p_player, bool p_noModel = false)
        {
            var l_models = new List<byte[]>();
            if (!p_noModel) l_models.Add(new byte[] { 0, 1, 1, 1, 0, 1, 0, 0 });
            if (p_player) l_models.Add(new byte[] { 0, 1, 1, 2, 0, 1, 0, 1 });
            // Entity 1 gets the model event only when a player model is requested, so scripted
            // models match the model records built above. Entity 2 never gets one.
            byte[][][] l_scripts = { new[] { CHAR }, new[] { p_player ? CHAR : new byte[] { 0x00, 0xFF } }, new[] { new byte[] { 0x00, 0xFF } } };
            string l_dat = FieldFiles.Write(FieldFiles.Build(FieldFiles.Texts("a"), new byte[0][], l_scripts, null, l_models.ToArray()));
            string l_dir = Path.GetDirectoryName(l_dat);
            // The model files go next to the .DAT: FIELD.BSX shares the default FIELD base name,
            // and CLOUD.BCX sits in the same directory.
            File.WriteAllBytes(Path.Combine(l_dir, "FIELD.BSX"), FieldFiles.Pack(ModelFiles.Bsx(p_player, p_noModel)));
            File.WriteAllBytes(Path.Combine(l_dir, "CLOUD.BCX"), FieldFiles.Pack(ModelFiles.Bcx()));
            return l_dat;
        }

        private static CFieldManager Load(string p_dat)
        {
            var l_field = new CFieldManager();
            l_field.LoadFromFile(p_dat, false);
            return l_field;
        }

        [Fact]
        public void ModelsLoadWithTheirBonesPartsAndAnimations()
        {
            CFieldManager l_field = Load(Write(true));

            Assert.Equal(2, l_field.Models.Count);
            CFieldModel l_model = l_field.Models[0];
            Assert.Equal(5, l_model.Id);
            Assert.Equal(40, l_model.ScreenSize);
            Assert.Equal(100, Assert.Single(l_model.Bones).length);
            Assert.Equal(20, Assert.Single(Assert.Single(l_model.Parts).vertices).y);
            Assert.Single(l_model.Animations);
            CFieldModel l_player = l_field.Models[1];
            Assert.Equal(200, Assert.Single(l_player.Bones).length);
            Assert.Single(l_player.Parts);
            Assert.Equal(2, l_player.Animations.Count);
        }

        [Theory]
        [InlineData(true, false)]
        [InlineData(false, true)]
        public void SavingUnchangedModelsGivesTheSameBytes(bool p_player, bool p_noModel)
        {
            string l_dat = Write(p_player, p_noModel);
            string l_bsx = Path.ChangeExtension(l_dat, ".BSX");
            CFieldManager l_field = Load(l_dat);

            // Writing to a separate .new file keeps the original .BSX in place, so the new bytes
            // are compared with exactly what ModelFiles produced.
            l_field.SaveModelsInFile(l_bsx + ".new");

            Assert.Equal(ModelFiles.Bsx(p_player, p_noModel), FieldFiles.Unpack(l_bsx + ".new"));
        }

        [Fact]
        public void ChangesSurviveSaveAndReload()
        {
            string l_dat = Write(true);
            CFieldManager l_field = Load(l_dat);
            l_field.Models[0].ScreenSize = 77;
            // Appending the first animation again raises the count from 1 to 2, and after the
            // reload both Animations and num_anims are checked for 2.
            l_field.Models[0].Animations.Add(l_field.Models[0].Animations[0]);

            // Both files are saved to the paths they were loaded from, so the reload below reads
            // the edited versions.
            l_field.SaveModelsInFile();
            l_field.SaveScriptInFile();

            CFieldManager l_reload = Load(l_dat);
            Assert.Equal(77, l_reload.Models[0].ScreenSize);
            Assert.Equal(2, l_reload.Models[0].Animations.Count);
            Assert.Equal(2, l_reload.Models[0].ModelsInfos.num_anims);
            // The player model was not edited and must still come back with its two animations.
            Assert.Equal(2, l_reload.Models[1].Animations.Count);
        }

        [Fact]
        public void EntitiesKnowTheirModels()
        {
            CFieldManager l_field = Load(Write(true));

            Assert.Equal(0, l_field.GetAssociatedEntity(0));
            Assert.Equal(1, l_field.GetAssociatedEntity(1));
            Assert.Equal(eEntityType.FieldModel, l_field.Entities[0].GetEntityType());
            Assert.Equal(eEntityType.Cloud, l_field.Entities[1].GetEntityType());
            Assert.False(l_field.Entities[2].HasModel);
            Assert.Equal(eEntityType.Unknown, l_field.Entities[2].GetEntityType());
        }

        [Fact]
        public void AModelWithoutBonesOrPartsCanBeCopied()
        {
            // A model built from empty infos has null Bones and Parts, and the copy constructor is
            // expected to keep them null.
            CFieldModel l_model = new CFieldModel(new StrModelInfos());

            var l_copy = new CFieldModel(l_model);

            Assert.Null(l_copy.Bones);
            Assert.Null(l_copy.Parts);
        }

        [Fact]
        public void AMergedModelKeepsTheInitialInfos()
        {
            CFieldModel l_loaded = Load(Write(false)).Models[0];
            var l_ini = new CFieldModel(new StrModelInfos { num_anims = 9, unk = new byte[2] });

            // The merged model is expected to take its infos from the first argument and its bones
            // from the second.
            var l_merged = new CFieldModel(l_ini, l_loaded);

            Assert.Equal(9, l_merged.ModelsInfos.num_anims);
            Assert.Equal(l_loaded.Bones, l_merged.Bones);
        }
    }
}
