using System.Collections.Generic;
using System.Linq;
using Jotunn.Managers;
using JumpModNS;
using ModVarsNS;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The host's part: what the BepInEx loader and the game do around the plug-ins.
    /// </summary>
    public static class Host
    {
        public static readonly string[] GameItems =
        {
            "TinOre", "CopperOre", "SilverOre", "Coal", "IronScrap", "Obsidian", "BlackMetalScrap",
            "PickaxeStone", "PickaxeAntler", "PickaxeBronze", "PickaxeIron", "PickaxeBlackMetal",
        };

        /// <summary>
        /// Loads both plug-ins as the loader does, then loads the game's items and tells Jotunn.
        /// </summary>
        public static void Load()
        {
            var loader = new GameObject("BepInEx_Manager");
            loader.AddComponent<Mod>();
            loader.AddComponent<JumpMod>();

            var objectDB = new GameObject("_GameMain").AddComponent<ObjectDB>();
            foreach (var name in GameItems)
            {
                var item = new GameObject(name);
                item.AddComponent<ItemDrop>().m_itemData.m_shared.m_name = name;
                objectDB.m_items.Add(item);
            }
            objectDB.UpdateItemHashes();
            objectDB.GetItemPrefab("PickaxeStone").GetComponent<ItemDrop>().m_itemData.m_shared.m_damages.m_pickaxe = 18;
            PrefabManager.Instance.VanillaPrefabsLoaded();
        }

        /// <summary>A player at the origin holding pickaxe; a name ObjectDB doesn't hold leaves the hands empty.</summary>
        public static Player PlacePlayer(string pickaxe, Heightmap.Biome biome, float skillFactor)
        {
            var player = new GameObject("Player").AddComponent<Player>();
            player.m_rightItem = ObjectDB.instance.GetItemPrefab(pickaxe)?.GetComponent<ItemDrop>().m_itemData;
            player.m_currentBiome = biome;
            player.m_pickaxeSkillFactor = skillFactor;
            return player;
        }

        public static Dictionary<string, int> BreakRock(string rock, Vector3 hitPoint)
        {
            var prefab = new GameObject(rock);
            prefab.AddComponent<Destructible>();
            var clone = Object.Instantiate(prefab, hitPoint, Quaternion.identity);
            clone.GetComponent<Destructible>().Destroy(hitPoint, new Vector3(0, -1, 0));
            return Drops();
        }

        public static Dictionary<string, int> HitMineRock(int hitAreaIndex, Vector3 hitPoint)
        {
            var rock = new GameObject("rock3_silver").AddComponent<MineRock5>();
            rock.DamageArea(hitAreaIndex, new HitData { m_point = hitPoint });
            return Drops();
        }

        public static Dictionary<string, int> Dig(string prefab, Vector3 hitPoint)
        {
            new Attack().SpawnOnHitTerrain(hitPoint, new GameObject(prefab));
            return Drops();
        }

        /// <summary>The vertical speed that the jump gave the player.</summary>
        public static float Jump(Player player)
        {
            player.Jump();
            return player.m_currentVel.y;
        }

        /// <summary>What the hit dropped, by item name, cleared away once counted.</summary>
        public static Dictionary<string, int> Drops()
        {
            var drops = Object.FindObjectsOfType<ItemDrop>();
            foreach (var drop in drops)
                Object.Destroy(drop.gameObject);
            return drops.GroupBy(d => d.m_itemData.m_dropPrefab.name).ToDictionary(g => g.Key, g => g.Count());
        }
    }
}
