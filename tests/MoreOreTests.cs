/*
 * Drives the plug-ins through Host. The static Bound field loads them once and records every
 * setting as Mod bound it. The constructor restores those values before each test, clears the
 * player list and sweeps up leftover drops, so every test starts from the bound settings. Each
 * test then changes settings, places a player at the origin and compares the drops that Host
 * counts after a rock break, a MineRock5 hit or a dig. Other tests check the registered
 * PickaxeSilver, the Harmony patches and the jump speed.
 */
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

        /// <summary>
        /// Runs as Bound's initializer, so Host.Load happens once per process. It keeps the static
        /// non-public ConfigEntry&lt;T&gt; fields of any T, such as bool or uint, and reads each
        /// Value through reflection.
        /// </summary>
        private static Dictionary<FieldInfo, object> Load()
        {
            Host.Load();
            return typeof(Mod).GetFields(BindingFlags.Static | BindingFlags.NonPublic)
                .Where(f => f.FieldType.Name == "ConfigEntry`1")
                .ToDictionary(f => f, f => Value(f).GetValue(f.GetValue(null)));
        }

        private static PropertyInfo Value(FieldInfo setting) => setting.FieldType.GetProperty("Value");

        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every Fact and undoes the
        /// previous test's setting changes.
        /// </summary>
        public MoreOreTests()
        {
            foreach (var (setting, value) in Bound)
                Value(setting).SetValue(setting.GetValue(null), value);
            Mod.PASkillLevel = 0;
            // Player's Awake adds each placed player to s_players, which GetClosestPlayer
            // searches, so a leftover player could be the one picked.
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

        private static readonly Vector3 NextToPlayer = new Vector3(1, 0, 0);

        /// <summary>A player in the Mountain with the pickaxe, SilverOre at Chance 100 without skill.</summary>
        private static Player SilverAtFullChance(string pickaxe = "PickaxeSilver")
        {
            // dropFromSkillLevel is on after binding. With it off, the tests expect chance 100 to
            // drop every time, while the skill factor 0 below would give no drop in skill mode.
            Mod.dropFromSkillLevel.Value = false;
            Mod.silverChance.Value = 100;
            return Host.PlacePlayer(pickaxe, Heightmap.Biome.Mountain, 0f);
        }

        private static Dictionary<string, int> Drop(string item, int count) => new Dictionary<string, int> { [item] = count };

        [Fact]
        public void SilverPickaxeIsRegisteredWithItsRecipeAndStatsWhilePickaxeStoneKeepsItsOwn()
        {
            var silver = ObjectDB.instance.GetItemPrefab("PickaxeSilver").GetComponent<ItemDrop>();
            var shared = silver.m_itemData.m_shared;
            Assert.Equal("Silver Pickaxe", shared.m_name);
            Assert.Equal((40f, 40f, 5f, 12f, 175f, 4), (shared.m_damages.m_pickaxe, shared.m_damages.m_pierce,
                shared.m_damagesPerLevel.m_pickaxe, shared.m_attack.m_attackStamina, shared.m_maxDurability, shared.m_maxQuality));
            var recipe = ObjectDB.instance.m_recipes.Single(r => r.m_item == silver);
            Assert.Equal("forge", recipe.m_craftingStation);
            Assert.Equal(new[] { "20 Silver +10", "5 FineWood +2" }, recipe.m_resources.Select(r => $"{r.m_amount} {r.m_resItem} +{r.m_amountPerLevel}"));

            var stone = ObjectDB.instance.GetItemPrefab("PickaxeStone").GetComponent<ItemDrop>().m_itemData.m_shared;
            // PickaxeStone must still have its own name, the 18 set by Host.Load, and the defaults
            // of stamina 0 and quality 1, none of them taken over from PickaxeSilver.
            Assert.Equal(("PickaxeStone", 18f, 0f, 1), (stone.m_name, stone.m_damages.m_pickaxe, stone.m_attack.m_attackStamina, stone.m_maxQuality));
        }

        [Fact]
        public void BrokenRock4DropsSilverOreForTheSilverPickaxe()
        {
            SilverAtFullChance();
            Assert.Equal(Drop("SilverOre", 1), Host.BreakRock("Rock_4", NextToPlayer));
        }

        [Fact]
        public void MineRock5HitDropsOnlyWhenDamageAreaHits()
        {
            SilverAtFullChance();
            // The stub's MineRock5 has 4 areas, so index 9 makes DamageArea return false and
            // nothing may drop, while index 0 returns true.
            Assert.Empty(Host.HitMineRock(9, NextToPlayer));
            Assert.Equal(Drop("SilverOre", 1), Host.HitMineRock(0, NextToPlayer));
        }

        [Fact]
        public void DigRollsOnlyWithDropFromTerrainOnAndADiggPrefab()
        {
            SilverAtFullChance();
            // dropFromTerrain is off after binding, so even chance 100 gives nothing here.
            Assert.Empty(Host.Dig("digg", NextToPlayer));
            Mod.dropFromTerrain.Value = true;
            Assert.Empty(Host.Dig("digg_v2", NextToPlayer));
            Assert.Equal(Drop("SilverOre", 1), Host.Dig("digg", NextToPlayer));
            // This is 20 units from the player, beyond the ten-unit range that
            // NoPlayerWithinTenUnitsMeansNoDrop checks.
            Assert.Empty(Host.Dig("digg", new Vector3(20, 0, 0)));
        }

        [Fact]
        public void JumpUsesForce10()
        {
            // The stub's Character starts with m_jumpForce 8 and Jump sets the vertical speed to
            // it, so the expected 10 has to come from the plug-ins.
            Assert.Equal(10f, Host.Jump(Host.PlacePlayer("PickaxeStone", Heightmap.Biome.Meadows, 0f)));
        }

        [Fact]
        public void EachPickaxeDropsItsOwnOre()
        {
            Mod.tinChance.Value = Mod.copperChance.Value = Mod.ironChance.Value = Mod.blackmetalChance.Value = 100;
            var ores = new Dictionary<string, string>
            {
                ["PickaxeSilver"] = "SilverOre", ["PickaxeIron"] = "IronScrap", ["PickaxeBronze"] = "CopperOre",
                ["PickaxeAntler"] = "TinOre", ["PickaxeBlackMetal"] = "BlackMetalScrap",
            };
            foreach (var (pickaxe, ore) in ores)
            {
                // All players stand at the origin at equal distance, and OrderBy keeps insertion
                // order on ties. Without clearing, GetClosestPlayer would keep finding the first
                // pickaxe's player.
                Player.s_players.Clear();
                SilverAtFullChance(pickaxe);
                Assert.Equal(Drop(ore, 1), Host.BreakRock("Rock_4", NextToPlayer));
            }
            Player.s_players.Clear();
            SilverAtFullChance("PickaxeStone");
            Assert.Empty(Host.BreakRock("Rock_4", NextToPlayer));
        }

        [Fact]
        public void CoalAndObsidianDropOnTopOfAnOreUnlessDropOneType()
        {
            SilverAtFullChance();
            Mod.coalDropEnabled.Value = Mod.obsidianDropEnabled.Value = true;
            Mod.coalChance.Value = Mod.obsidianChance.Value = 100;
            Mod.coalMaxAmount.Value = Mod.obsidianMaxAmount.Value = 1;
            var all = Host.BreakRock("Rock_4", NextToPlayer);
            // Sorting the keys frees the check from dictionary order; only which items dropped is
            // compared.
            Assert.Equal(new[] { "Coal", "Obsidian", "SilverOre" }, all.Keys.OrderBy(k => k));
            Mod.dropOneType.Value = true;
            Assert.Equal(Drop("SilverOre", 1), Host.BreakRock("Rock_4", NextToPlayer));
        }

        [Fact]
        public void MaxAmountDropsFromOneToMaxAmountPieces()
        {
            SilverAtFullChance();
            Mod.silverMaxAmount.Value = 3;
            // Indexing by SilverOre throws if a break drops no silver, so all 60 breaks must drop
            // it. The range then allows 1 to 3 pieces, and at least one break must reach 3.
            var counts = Enumerable.Range(0, 60).Select(_ => Host.BreakRock("Rock_4", NextToPlayer)["SilverOre"]).ToList();
            Assert.All(counts, count => Assert.InRange(count, 1, 3));
            Assert.Contains(3, counts);
        }

        [Fact]
        public void DisabledOreNeverDrops()
        {
            SilverAtFullChance();
            Mod.silverDropEnabled.Value = false;
            Assert.Empty(Host.BreakRock("Rock_4", NextToPlayer));
        }

        [Fact]
        public void SkillModeUsesThePlayersSkillPercentAsChance()
        {
            Mod.silverChance.Value = 0;
            Host.PlacePlayer("PickaxeSilver", Heightmap.Biome.Mountain, 1f);
            // Chance 0 still drops at skill factor 1, and chance 100 drops nothing at factor 0
            // below, so in skill mode the player's skill factor decides.
            Assert.Equal(Drop("SilverOre", 1), Host.BreakRock("Rock_4", NextToPlayer));
            Player.s_players.Clear();
            Mod.silverChance.Value = 100;
            Host.PlacePlayer("PickaxeSilver", Heightmap.Biome.Mountain, 0f);
            Assert.Empty(Host.BreakRock("Rock_4", NextToPlayer));
        }

        [Fact]
        public void NoPlayerWithinTenUnitsMeansNoDrop()
        {
            SilverAtFullChance();
            // At 10.5 units, this is just past the ten units named in the test.
            var farAway = new Vector3(10.5f, 0, 0);
            Assert.Empty(Host.BreakRock("Rock_4", farAway));
            Assert.Empty(Host.HitMineRock(0, farAway));
        }

        [Fact]
        public void OnlyRock4Rock7AndRock4PlainsRoll()
        {
            SilverAtFullChance();
            foreach (var rock in new[] { "Rock_7", "Rock_4_plains" })
                Assert.Equal(Drop("SilverOre", 1), Host.BreakRock(rock, NextToPlayer));
            Assert.Empty(Host.BreakRock("Rock_3", NextToPlayer));
        }

        [Fact]
        public void WithDropEverywhereOffOreDropsOnlyInItsOriginBiome()
        {
            Mod.dropEverywhere.Value = false;
            SilverAtFullChance();
            Assert.Equal(Drop("SilverOre", 1), Host.BreakRock("Rock_4", NextToPlayer));
            Player.s_players.Clear();
            Host.PlacePlayer("PickaxeSilver", Heightmap.Biome.Meadows, 0f);
            Assert.Empty(Host.BreakRock("Rock_4", NextToPlayer));
        }

        [Fact]
        public void DigInSkillModeUsesTheDiggingPlayersSkill()
        {
            // Skill mode is on and silverChance is back at 35, yet factor 1 must drop, so the
            // digging player's skill decides here too.
            Mod.dropFromTerrain.Value = true;
            Host.PlacePlayer("PickaxeSilver", Heightmap.Biome.Mountain, 1f);
            Assert.Equal(Drop("SilverOre", 1), Host.Dig("digg", NextToPlayer));
        }
    }
}
