/*
 * Turns one pickaxe hit into random item drops. ProcessRock takes the configured chances, or
 * replaces the five metal chances with Mod.PASkillLevel when skill-based drops are on. It then
 * tries silver, iron, copper, tin, black metal, obsidian and coal in that order; each metal needs
 * a matching pickaxe name, and every item needs IsValidBiome and an IsLucky roll. A success spawns
 * 1 to the configured maximum items around the hit through Drop, and with DropOneType set the
 * first success ends the method. AttackPatch, DestructiblePatch and MineRock5Patch call
 * ProcessRock after setting Mod.PASkillLevel.
 */
using ModItemsNS;
using ModVarsNS;
using UnityEngine;

namespace ModGeneratorNS
{
    /// <summary>
    /// Generate ores
    /// </summary>
    public static class OreGenerator
    {
        public static void ProcessRock(Vector3 hitPoint, string weapon, Heightmap.Biome biome)
        {
            // True when DropOneType is off; the early returns below fire only when DropOneType is
            // on, so with the default every matching item can drop from one hit.
            var dropsOneWithinHit = !Mod.dropOneType.Value;
            Mod.logger.LogInfo($"Pickaxe {weapon}");

            // probability % of Ore
            var tinChance = Mod.tinChance.Value;
            var copperChance = Mod.copperChance.Value;
            var ironChance = Mod.ironChance.Value;
            var silverChance = Mod.silverChance.Value;
            var blackmetalChance = Mod.blackmetalChance.Value;

            // set up PA skill level
            if (Mod.dropFromSkillLevel.Value) 
            {
                // The skill percent replaces only these five metal chances; obsidian and coal
                // below still use their own configured Chance values.
                tinChance = Mod.PASkillLevel;
                copperChance = Mod.PASkillLevel;
                ironChance = Mod.PASkillLevel;
                silverChance = Mod.PASkillLevel;
                blackmetalChance = Mod.PASkillLevel;
            }

            // silver ore stuff
            if (Mod.silverDropEnabled.Value && weapon == "PickaxeSilver" && IsValidBiome(biome, ItemNames.SilverOre) && IsLucky(silverChance))
            {
                // Integer Random.Range excludes its upper bound, so the +1 gives a count from 1 to
                // MaxAmount inclusive: a MaxAmount of 3 yields 1, 2 or 3, and a MaxAmount of 0
                // gives Range(1, 1), which returns 1.
                var silverOre = (uint) Random.Range(1, (int)Mod.silverMaxAmount.Value + 1);

                Mod.logger.LogInfo($"What a luck! got {silverOre} SilverOre Chance = {silverChance}");

                Drop(ItemNames.SilverOre, silverOre, hitPoint);

                // With DropOneType on, a silver success stops here, so silver takes precedence
                // over every item tried after it.
                if (!dropsOneWithinHit) return;
            }

            // iron ore stuff
            if (Mod.ironDropEnabled.Value && weapon == "PickaxeIron" && IsValidBiome(biome, ItemNames.IronScrap) && IsLucky(ironChance))
            {
                var ironScrap = (uint) Random.Range(1, (int)Mod.ironMaxAmount.Value + 1);

                Mod.logger.LogInfo($"What a luck! got {ironScrap} IronScrap Chance = {ironChance}");

                Drop(ItemNames.IronScrap, ironScrap, hitPoint);

                if (!dropsOneWithinHit) return;
            }

            // copper ore stuff
            if (Mod.copperDropEnabled.Value && weapon == "PickaxeBronze" && IsValidBiome(biome, ItemNames.CopperOre) && IsLucky(copperChance))
            {
                var copperOre = (uint) Random.Range(1, (int)Mod.copperMaxAmount.Value + 1);

                Mod.logger.LogInfo($"What a luck! got {copperOre} CopperOre Chance = {copperChance}");

                Drop(ItemNames.CopperOre, copperOre, hitPoint);

                if (!dropsOneWithinHit) return;
            }

            // tin ore stuff
            if (Mod.tinDropEnabled.Value && weapon == "PickaxeAntler" && IsValidBiome(biome, ItemNames.TinOre) && IsLucky(tinChance))
            {
                var tinOre = (uint) Random.Range(1, (int)Mod.tinMaxAmount.Value + 1);

                Mod.logger.LogInfo($"What a luck! got {tinOre} TinOre Chance = {tinChance}");

                Drop(ItemNames.TinOre, tinOre, hitPoint);

                if (!dropsOneWithinHit) return;
            }

            // blackmetal ore stuff
            if (Mod.blackmetalDropEnabled.Value && weapon == "PickaxeBlackMetal" && IsValidBiome(biome, ItemNames.BlackMetal) && IsLucky(blackmetalChance)) 
            {
                var blackmetal = (uint) Random.Range(1, (int)Mod.blackmetalMaxAmount.Value + 1);

                Mod.logger.LogInfo($"What a luck! got {blackmetal} BlackMetalScrap Chance = {blackmetalChance}");

                Drop(ItemNames.BlackMetal, blackmetal, hitPoint);
                
                if (!dropsOneWithinHit) return;
            }

            // Obsidian and coal need no particular pickaxe; any weapon drop-prefab name passes,
            // only biome and roll decide.
            if (Mod.obsidianDropEnabled.Value && IsValidBiome(biome, ItemNames.Obsidian) && IsLucky(Mod.obsidianChance.Value))
            {
                var obsidian = (uint) Random.Range(1, (int)Mod.obsidianMaxAmount.Value + 1);

                Mod.logger.LogInfo($"What a luck! got {obsidian} Obsidian - Chance = {Mod.obsidianChance.Value}");

                Drop(ItemNames.Obsidian,  obsidian, hitPoint);

                if (!dropsOneWithinHit) return;
            }

            if (Mod.coalDropEnabled.Value && IsValidBiome(biome, ItemNames.Coal) && IsLucky(Mod.coalChance.Value)) 
            {
                var coal = (uint) Random.Range(1, (int)Mod.coalMaxAmount.Value + 1);

                Mod.logger.LogInfo($"What a luck! got {coal} Coal");

                // Coal is tried last, so there is no early return after it.
                Drop(ItemNames.Coal, coal, hitPoint);
            }
        }

        /// <summary>
        /// With DropEverywhere on, every biome passes. Otherwise the item name maps to exactly one
        /// biome and the player's biome must equal it; any name not listed, including
        /// BlackMetalScrap, maps to Plains. For example, CopperOre while standing in Swamp fails.
        /// </summary>
        internal static bool IsValidBiome(Heightmap.Biome biome, string dropCode)
        {
            if (Mod.dropEverywhere.Value)
                return true;

            // Otherwise only the item's origin biome.
            return biome == dropCode switch
            {
                ItemNames.TinOre or ItemNames.CopperOre => Heightmap.Biome.BlackForest,
                ItemNames.IronScrap or ItemNames.Coal => Heightmap.Biome.Swamp,
                ItemNames.SilverOre or ItemNames.Obsidian => Heightmap.Biome.Mountain,
                _ => Heightmap.Biome.Plains, // BlackMetalScrap
            };
        }

        internal static void Drop(string oreName, uint amount, Vector3 hitPoint)
        {
            for (var i = 0; i < amount; i++) 
            {
                // Each item gets its own random offset within a sphere of radius 0.3 around the
                // hit point.
                var position = hitPoint + Random.insideUnitSphere * 0.3f;
                // GetItemPrefab finds the prefab by name, so oreName must be an item prefab name
                // such as the ItemNames constants.
                Object.Instantiate(ObjectDB.instance.GetItemPrefab(oreName), position, Quaternion.identity);
            }
        }

        internal static bool IsLucky(uint chance) 
        {
            // Range(0, 100) yields 0 to 99, so a chance of 40 succeeds on rolls 0 to 39, 40 times
            // in 100; a chance of 0 never succeeds, and 100 or more always does.
            int result = Random.Range(0, 100);
            Mod.logger.LogInfo($"Roll Results = {result} out of 100");
            return chance > result;
        }
    }
}
