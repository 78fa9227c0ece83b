// Jotunn: a small working replacement for the modding library (NuGet doesn't serve it), with only
// the members that the plug-ins and the host call. It clones game items, keeps their recipes, and
// registers them with ObjectDB once the host says that the game's prefabs are loaded.
using System;
using System.Collections.Generic;
using System.Linq;
using Jotunn.Configs;
using Jotunn.Entities;
using UnityEngine;

namespace Jotunn.Configs
{
    public class ItemConfig
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string CraftingStation { get; set; }

        internal readonly List<RequirementConfig> Requirements = new List<RequirementConfig>();

        public void AddRequirement(RequirementConfig requirementConfig) => Requirements.Add(requirementConfig);
    }

    public class RequirementConfig
    {
        public string Item { get; }
        public int Amount { get; }
        public int AmountPerLevel { get; }

        public RequirementConfig(string item, int amount, int amountPerLevel)
        {
            Item = item;
            Amount = amount;
            AmountPerLevel = amountPerLevel;
        }
    }
}

namespace Jotunn.Entities
{
    public class CustomItem
    {
        public GameObject ItemPrefab { get; }
        public Recipe Recipe { get; }

        /// <summary>A copy of the game's item basePrefabName, named name, with the config applied.</summary>
        public CustomItem(string name, string basePrefabName, ItemConfig itemConfig)
        {
            ItemPrefab = ObjectDB.instance.GetItemPrefab(basePrefabName).Copy();
            ItemPrefab.name = name;
            var itemDrop = ItemPrefab.GetComponent<ItemDrop>();
            itemDrop.m_itemData.m_shared.m_name = itemConfig.Name;
            itemDrop.m_itemData.m_shared.m_description = itemConfig.Description;
            Recipe = new Recipe
            {
                m_item = itemDrop,
                m_craftingStation = itemConfig.CraftingStation,
                m_resources = itemConfig.Requirements.Select(r => new Piece.Requirement
                {
                    m_resItem = r.Item,
                    m_amount = r.Amount,
                    m_amountPerLevel = r.AmountPerLevel,
                }).ToArray(),
            };
        }
    }
}

namespace Jotunn.Managers
{
    public class ItemManager
    {
        public static ItemManager Instance { get; } = new ItemManager();

        internal readonly List<CustomItem> Items = new List<CustomItem>();

        public void AddItem(CustomItem customItem) => Items.Add(customItem);
    }

    public class PrefabManager
    {
        public static PrefabManager Instance { get; } = new PrefabManager();

        public static event Action OnVanillaPrefabsAvailable;
        public static event Action OnPrefabsRegistered;

        public GameObject GetPrefab(string name) => ObjectDB.instance.GetItemPrefab(name);

        /// <summary>
        /// Called by the game once its prefabs are loaded: lets plug-ins add items, registers
        /// them and their recipes with ObjectDB, then tells plug-ins that they are registered.
        /// </summary>
        public void VanillaPrefabsLoaded()
        {
            OnVanillaPrefabsAvailable?.Invoke();
            foreach (var item in ItemManager.Instance.Items)
            {
                ObjectDB.instance.m_items.Add(item.ItemPrefab);
                ObjectDB.instance.m_recipes.Add(item.Recipe);
            }
            ObjectDB.instance.UpdateItemHashes();
            OnPrefabsRegistered?.Invoke();
        }
    }
}
