/*
 * A BepInEx plugin that holds the shared state for the ore drops. Awake binds every config entry
 * into static fields and only then applies the Harmony patches, so the patches and OreGenerator
 * find these statics already set. It also hooks Jotunn twice: once vanilla prefabs are available
 * it adds a silver pickaxe cloned from the stone pickaxe, and once prefabs are registered it
 * overwrites that pickaxe's stats. PASkillLevel is a mutable static that each patch writes just
 * before its ProcessRock call.
 */
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using HarmonyLib;
using Jotunn.Configs;
using Jotunn.Entities;
using Jotunn.Managers;
using UnityEngine;

namespace ModVarsNS
{
    [BepInPlugin("Quadanix.MoreOre", "Quadanix More Ore", "1.1.0")]
    [BepInProcess("valheim.exe")]
    public class Mod : BaseUnityPlugin
    {
        /// <summary>
        /// Members for Copper Drop.
        /// </summary>
        internal static ConfigEntry<bool> copperDropEnabled;
        /// <summary>
        /// Percent compared against a 0 to 99 roll in IsLucky, so 45 drops on about 45 of 100 hits;
        /// ignored while DropFromSkill is on.
        /// </summary>
        internal static ConfigEntry<uint> copperChance; //Drop-CopperOre-Chance
        /// <summary>
        /// Upper bound per successful roll; the count drawn is from 1 up to this value inclusive.
        /// </summary>
        internal static ConfigEntry<uint> copperMaxAmount; //Drop-CopperOre-MaxAmount

        /// <summary>
        /// Members for Iron Drop.
        /// </summary>
        internal static ConfigEntry<bool> ironDropEnabled;
        internal static ConfigEntry<uint> ironMaxAmount; //Drop-IronOre-MaxAmount
        internal static ConfigEntry<uint> ironChance; //Drop-IronOre-Chance

        /// <summary>
        /// Members for Tin Drop.
        /// </summary>
        internal static ConfigEntry<bool> tinDropEnabled;
        internal static ConfigEntry<uint> tinMaxAmount; //Drop-TinOre-MaxAmount
        internal static ConfigEntry<uint> tinChance; //Drop-TinOre-Chance

        /// <summary>
        /// Members for Coal Drop.
        /// </summary>
        internal static ConfigEntry<bool> coalDropEnabled;
        internal static ConfigEntry<uint> coalMaxAmount; //Drop-Coal-MaxAmount
        internal static ConfigEntry<uint> coalChance; //Drop-Coal-Chance

        /// <summary>
        /// Members for Blackmetal Drop.
        /// </summary>
        internal static ConfigEntry<bool> blackmetalDropEnabled;
        internal static ConfigEntry<uint> blackmetalMaxAmount; //Drop-Blackmetal-MaxAmount
        internal static ConfigEntry<uint> blackmetalChance; //Drop-Blackmetal-Chance

        /// <summary>
        /// Members for Silver Drop.
        /// </summary>
        internal static ConfigEntry<bool> silverDropEnabled;
        internal static ConfigEntry<uint> silverMaxAmount;
        internal static ConfigEntry<uint> silverChance;

        /// <summary>
        /// Members for Obsidian Drop.
        /// </summary>
        internal static ConfigEntry<bool> obsidianDropEnabled;
        internal static ConfigEntry<uint> obsidianMaxAmount;
        internal static ConfigEntry<uint> obsidianChance;

        /// <summary>
        /// Members for all drops.
        /// </summary>
        internal static ConfigEntry<bool> dropOneType; //Drop type
        /// <summary>
        /// Read only by AttackPatch; while false, digging terrain never rolls for ore.
        /// </summary>
        internal static ConfigEntry<bool> dropFromTerrain; //Allow drop from terrain

        /// <summary>
        /// Read by IsValidBiome; false limits each item to the single biome it maps to there.
        /// </summary>
        internal static ConfigEntry<bool> dropEverywhere; //Allow drop in any biome based on axe

        /// <summary>
        /// Additional variables.
        /// </summary>
        private readonly Harmony harmony = new Harmony("Quadanix.MoreOre");
        /// <summary>
        /// Shared log source for every patch and OreGenerator; as a static initializer it exists
        /// before Awake runs.
        /// </summary>
        public static ManualLogSource logger = BepInEx.Logging.Logger.CreateLogSource("Quadanix Mod");

        /// <summary>
        /// Whole percent from 0 to 100, overwritten by each patch just before it calls ProcessRock;
        /// with DropFromSkill on it becomes the chance for all five metals.
        /// </summary>
        internal static uint PASkillLevel;//Param aquired from players' PASkillLevel
        internal static ConfigEntry<bool> dropFromSkillLevel;

        /// <summary>
        /// Every Bind comes before PatchAll, since a patched method firing would read these
        /// statics. Bind returns the value saved in the plugin's config file, or writes and uses
        /// the default given here.
        /// </summary>
        private void Awake()
        {
            // setup params before Patching                
            dropOneType = Config.Bind<bool>("_General", "DropOneType", false, "If true, within one hit only drops one type of ore. Default is false");
            dropFromTerrain = Config.Bind<bool>("_General", "DropFromTerrain", false, "If true, drop a resource from a terrain. Default is false");
            dropEverywhere = Config.Bind<bool>("_General", "DropEverywhere", true, "If true, allows all ores to drop in any biome based on axe used, otherwise rocks will only drop ore in their origin biome. Default is true");

            // Defaults to true, so out of the box the metal Chance settings below go unused; a
            // player with pickaxe skill 0 gets chance 0 and never receives a metal drop.
            dropFromSkillLevel = Config.Bind<bool>("_General", "DropFromSkill", true, "Uses pickaxe skill to determine drop chance otherwise uses manual chance set below. Default is True");


            tinDropEnabled = Config.Bind<bool>("TinDrop", "Enabled", true, "Determines whether or not the tin Drop is enabled.");
            // Nothing here clamps the value to the 0 to 100 range the description gives; IsLucky
            // treats 100 or more as a certain drop.
            tinChance = Config.Bind<uint>("TinDrop", "Chance", 50, "Determines a drop chance of tin in %. From 0 to 100. Default is  50%");
            tinMaxAmount = Config.Bind<uint>("TinDrop", "MaxAmount", 1, "Determines max amount of dropped tin. Default is 1");

            copperDropEnabled = Config.Bind<bool>("CopperDrop", "Enabled", true, "Determines whether or not the Copper Drop is enabled.");
            copperChance = Config.Bind<uint>("CopperDrop", "Chance", 45, "Determines a drop chance of copper in %. From 0 to 100. Default is  45%");
            copperMaxAmount = Config.Bind<uint>("CopperDrop", "MaxAmount", 1, "Determines max amount of dropped copper. Default is 1");

            ironDropEnabled = Config.Bind<bool>("IronDrop", "Enabled", true, "Determines whether or not the iron Drop is enabled.");
            ironChance = Config.Bind<uint>("IronDrop", "Chance", 40, "Determines a drop chance of iron in %. From 0 to 100. Default is 40%");
            ironMaxAmount = Config.Bind<uint>("IronDrop", "MaxAmount", 1, "Determines max amount of dropped iron. Default is 1");

            silverDropEnabled = Config.Bind<bool>("SilverDrop", "Enabled", true, "Determines whether or not the silver Drop is enabled.");
            silverChance = Config.Bind<uint>("SilverDrop", "Chance", 35, "Determines a drop chance of silver in %. From 0 to 100. Default is 35%");
            silverMaxAmount = Config.Bind<uint>("SilverDrop", "MaxAmount", 1, "Determines max amount of dropped silver. Default is 1");

            blackmetalDropEnabled = Config.Bind<bool>("BlackMetalDrop", "Enabled", true, "Determines whether or not the blackmetal Drop is enabled.");
            blackmetalChance = Config.Bind<uint>("BlackMetalDrop", "Chance", 30, "Determines a drop chance of blackmetal in %. From 0 to 100. Default is 30");
            blackmetalMaxAmount = Config.Bind<uint>("BlackMetalDrop", "MaxAmount", 1, "Determines max amount of dropped blackmetal. Default is 1");

            // Coal and obsidian are off by default; once enabled they drop with any pickaxe, using
            // their own chance even when DropFromSkill is on.
            coalDropEnabled = Config.Bind<bool>("xtra items - CoalDrop", "Enabled", false, "Determines whether or not the coal Drop is enabled.");
            coalChance = Config.Bind<uint>("xtra items - CoalDrop", "Chance", 20, "Determines a drop chance of coal in %. From 0 to 100. Default is  20%");
            coalMaxAmount = Config.Bind<uint>("xtra items - CoalDrop", "MaxAmount", 2, "Determines max amount of dropped coal. Default is 2");

            obsidianDropEnabled = Config.Bind<bool>("xtra items - ObsidianDrop", "Enabled", false, "Determines whether or not the Obsidian Drop is enabled.");
            obsidianChance = Config.Bind<uint>("xtra items - ObsidianDrop", "Chance", 20, "Determines a drop chance of Obsidian in %. From 0 to 100. Default is 20%");
            obsidianMaxAmount = Config.Bind<uint>("xtra items - ObsidianDrop", "MaxAmount", 2, "Determines max amount of dropped Obsidian. Default is 2");

            // PatchAll applies every HarmonyPatch class in this assembly, among them AttackPatch,
            // DestructiblePatch and MineRock5Patch.
            harmony.PatchAll();
            logger.LogInfo("loaded.");

            // Add items // load all prefabs
            PrefabManager.OnVanillaPrefabsAvailable += AddClonedItems;

            //Override params of items:
            PrefabManager.OnPrefabsRegistered += () =>
            {
                // Runs after prefab registration, when the PickaxeSilver clone added by
                // AddClonedItems can be looked up; the null check skips all edits if it is absent.
                var silverPickaxe = PrefabManager.Instance.GetPrefab("PickaxeSilver");
                if (silverPickaxe != null)
                {
                    // These lines write to the prefab's shared item data rather than to one item
                    // instance, setting base damage, stamina per attack, durability, quality cap
                    // and deflection.
                    silverPickaxe.GetComponent<ItemDrop>().m_itemData.m_shared.m_damages.m_pickaxe = 40;
                    silverPickaxe.GetComponent<ItemDrop>().m_itemData.m_shared.m_damages.m_pierce = 40;
                    silverPickaxe.GetComponent<ItemDrop>().m_itemData.m_shared.m_attack.m_attackStamina = 12f;
                    silverPickaxe.GetComponent<ItemDrop>().m_itemData.m_shared.m_maxDurability = 175;
                    silverPickaxe.GetComponent<ItemDrop>().m_itemData.m_shared.m_maxQuality = 4;
                    silverPickaxe.GetComponent<ItemDrop>().m_itemData.m_shared.m_deflectionForce = 20;
                    silverPickaxe.GetComponent<ItemDrop>().m_itemData.m_shared.m_damagesPerLevel.m_pickaxe = 5;
                    silverPickaxe.GetComponent<ItemDrop>().m_itemData.m_shared.m_damagesPerLevel.m_pierce = 5;
                    silverPickaxe.GetComponent<ItemDrop>().m_itemData.m_shared.m_deflectionForcePerLevel = 5;
                }
            };
        }

        /// <summary>
        /// Main bulder of new Sets of Items
        /// </summary>
        private void AddClonedItems()
        {
            // Create and add a custom item            
            var silverPickaxeConfig = new ItemConfig();
            // RequirementConfig takes the item, the base amount and the amount per level, so
            // crafting at the forge costs 20 Silver and 5 FineWood, and each upgrade level costs
            // 10 Silver and 2 FineWood.
            silverPickaxeConfig.Name = "Silver Pickaxe";
            silverPickaxeConfig.Description = "Has a chance mine Silver from Rocks";
            silverPickaxeConfig.CraftingStation = "forge";
            silverPickaxeConfig.AddRequirement(new RequirementConfig("Silver", 20, 10));
            silverPickaxeConfig.AddRequirement(new RequirementConfig("FineWood", 5, 2));

            // Clones the vanilla PickaxeStone prefab under the name PickaxeSilver, the exact name
            // that OreGenerator requires for silver drops and that the registration handler in
            // Awake looks up.
            var SilverPickaxeItem = new CustomItem("PickaxeSilver", "PickaxeStone", silverPickaxeConfig);
            ItemManager.Instance.AddItem(SilverPickaxeItem);
            // Unsubscribe (prevents being ran again if prefabs get reloaded etc.)
            PrefabManager.OnVanillaPrefabsAvailable -= AddClonedItems;
        }
    }
}
