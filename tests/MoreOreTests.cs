using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Example;
using HarmonyLib;
using ModVarsNS;
using UnityEngine;
using Xunit;

// Patches and settings are process-wide: the plug-ins load once and the tests run one by one.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MoreOre.Tests
{
    public class MoreOreTests
    {
        /// <summary>Each setting as Mod's Awake bound it, loaded once as the example loads it.</summary>
        private static readonly Dictionary<FieldInfo, object> Bound = Load();

        private static Dictionary<FieldInfo, object> Load()
        {
            Host.Load();
            return typeof(Mod).GetFields(BindingFlags.Static | BindingFlags.NonPublic)
                .Where(f => f.FieldType.Name == "ConfigEntry`1")
                .ToDictionary(f => f, f => Value(f).GetValue(f.GetValue(null)));
        }

        private static PropertyInfo Value(FieldInfo setting) => setting.FieldType.GetProperty("Value");

        public MoreOreTests()
        {
            foreach (var (setting, value) in Bound)
                Value(setting).SetValue(setting.GetValue(null), value);
            Mod.PASkillLevel = 0;
            Player.s_players.Clear();
            Host.Drops();
        }

        [Fact]
        public void PluginsBindDefaultSettingsAndPatchTheGameOnce()
        {
            Assert.False(Mod.dropOneType.Value);
            Assert.False(Mod.dropFromTerrain.Value);
            Assert.True(Mod.dropEverywhere.Value);
            Assert.True(Mod.dropFromSkillLevel.Value);
            Assert.Equal(35u, Mod.silverChance.Value);
            Assert.False(Mod.coalDropEnabled.Value);
            Assert.Equal(2u, Mod.obsidianMaxAmount.Value);
            foreach (var method in new[] { "Destructible:Destroy", "MineRock5:DamageArea", "Attack:SpawnOnHitTerrain" })
                Assert.Single(Harmony.GetPatchInfo(AccessTools.Method(method)).Postfixes);
            Assert.Single(Harmony.GetPatchInfo(AccessTools.Method("Character:Jump")).Prefixes);
        }
    }
}
