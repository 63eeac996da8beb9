/*
 * Tests the plug-in against the stub game, through static state that all tests share. The static
 * constructor writes the config file before it adds PAPlayerEditor and a DataManager, so the
 * plug-in reads those values. The instance constructor resets the editor, the settings and the
 * entries BZM, HEN and IEN. Each test then spawns a Player through Start and one Update and checks
 * it.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace PA_PlayerEditor.Tests
{
    // The patches and managers are static: one class, so xunit runs its tests one at a time.
    public class PlayerEditorTests
    {
        const string ConfigPath = "BepInEx/config/PrideNex.playereditor.cfg";

        static PlayerEditorTests()
        {
            Directory.CreateDirectory("BepInEx/config");
            // Nanos Boost Cooldown 20 lies outside its range: the first test expects it clamped
            // and saved as 10.
            File.WriteAllText(ConfigPath, "[Speed]\nNanos Speed = 33\n[Time]\nNanos Boost Cooldown = 20\n");
            new GameObject().AddComponent<PAPlayerEditor>();
            new GameObject().AddComponent<DataManager>();
        }

        public PlayerEditorTests()
        {
            // A test that adds an EditorManager leaves inst set, so clearing it makes later spawns
            // count as outside the editor.
            EditorManager.inst = null;
            DataManager.inst.Settings.Clear();
            PAPlayerEditor.BZM.Value = PAPlayerEditor.HEN.Value = PAPlayerEditor.IEN.Value = false;
        }

        static Player SpawnAndRunFrame()
        {
            Player player = new GameObject().AddComponent<Player>();
            player.gameObject.SendMessage("Start");
            player.gameObject.SendMessage("Update");
            return player;
        }

        static void AssertScale(float size, Player player)
        {
            Assert.Equal(new Vector3(size, size, size), player.render.transform.localScale);
            Assert.Equal(new Vector3(size, size, size), player.rb.transform.localScale);
        }

        [Fact]
        public void ConfigFileKeepsItsValuesClampsOutOfRangeAndWritesDefaults()
        {
            string text = File.ReadAllText(ConfigPath);
            Assert.Contains("Nanos Speed = 33", text);
            Assert.Contains("Nanos Boost Cooldown = 10", text);
            Assert.Contains("## Change this to your desired boost speed of nano\nNanos Boost Speed = 85", text);
        }

        [Fact]
        public void SizeReplacesTheScaleEveryFrame()
        {
            // Spawning at size 0 and then setting 2 before one more Update shows that the size is
            // applied on each frame, not only at spawn.
            PAPlayerEditor.SZF.Value = 0f;
            Player player = SpawnAndRunFrame();
            PAPlayerEditor.SZF.Value = 2f;
            player.gameObject.SendMessage("Update");
            AssertScale(2f, player);
        }

        [Fact]
        public void ZenModeHidesTheNanoOnlyInZenMode()
        {
            PAPlayerEditor.SZF.Value = 1f;
            PAPlayerEditor.BZM.Value = true;
            DataManager.inst.Settings["IsArcade"] = true;
            // IsArcade alone leaves scale 1; the nano is hidden at scale 0 only once
            // ArcadeDifficulty 0 is stored as well.
            AssertScale(1f, SpawnAndRunFrame());
            DataManager.inst.Settings["ArcadeDifficulty"] = 0;
            AssertScale(0f, SpawnAndRunFrame());
        }

        [Fact]
        public void EditorHidesTheNanoAndSavesInvincibleOn()
        {
            PAPlayerEditor.HEN.Value = true;
            new GameObject().AddComponent<EditorManager>();
            AssertScale(0f, SpawnAndRunFrame());
            Assert.Contains("Enable Invincible Editor Nano = True", File.ReadAllText(ConfigPath));
        }

        [Fact]
        public void NanoIsInvincibleOnlyInTheEditor()
        {
            PAPlayerEditor.IEN.Value = true;
            Assert.True(SpawnAndRunFrame().canTakeDamage);
            new GameObject().AddComponent<EditorManager>();
            Assert.False(SpawnAndRunFrame().canTakeDamage);
        }

        [Fact]
        public void MovementValuesComeFromTheConfig()
        {
            PAPlayerEditor.MAXBST.Value = 0.5f;
            Player player = SpawnAndRunFrame();
            // 33 comes from the file, 10 is the clamped 20, 0.5 was just set, and 85 and 0.07
            // equal the game's starting values.
            Assert.Equal(new[] { 33f, 85f, 10f, 0.07f, 0.5f }, new[] { player.idleSpeed, player.boostSpeed, player.boostCooldown, player.minBoostTime, player.maxBoostTime });
        }
    }
}
