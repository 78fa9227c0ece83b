// The game's classes: a plain stand-in, in the global namespace as the game declares them, with
// only the members that the plug-ins, the example and the tests call. The methods that the
// plug-ins patch are kept from being inlined, so that Harmony's patches run.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

public class Heightmap
{
    [Flags]
    public enum Biome
    {
        None = 0,
        Meadows = 1,
        Swamp = 2,
        Mountain = 4,
        BlackForest = 8,
        Plains = 16,
        AshLands = 32,
        DeepNorth = 64,
        Ocean = 256,
        Mistlands = 512,
    }
}

public class Skills
{
    public enum SkillType
    {
        Pickaxes,
    }
}

public class HitData
{
    public Vector3 m_point;

    public struct DamageTypes
    {
        public float m_pickaxe;
        public float m_pierce;
    }
}

public class Attack
{
    public float m_attackStamina;

    /// <summary>
    /// An empty body here; the game spawns the prefab at the hit point.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SpawnOnHitTerrain(Vector3 hitPoint, GameObject prefab)
    {
    }

    internal Attack Copy() => (Attack)MemberwiseClone();
}

public class ItemDrop : MonoBehaviour
{
    public ItemData m_itemData = new ItemData();

    /// <summary>A copy gets its own item data and shared data, as in the engine.</summary>
    internal override Component Copy()
    {
        var copy = (ItemDrop)base.Copy();
        copy.m_itemData = m_itemData.Copy();
        return copy;
    }

    public class ItemData
    {
        public GameObject m_dropPrefab;
        public SharedData m_shared = new SharedData();

        internal ItemData Copy()
        {
            var copy = (ItemData)MemberwiseClone();
            copy.m_shared = m_shared.Copy();
            return copy;
        }

        public class SharedData
        {
            public string m_name;
            public string m_description;
            public HitData.DamageTypes m_damages;
            public HitData.DamageTypes m_damagesPerLevel;
            public Attack m_attack = new Attack();
            public float m_maxDurability;
            public int m_maxQuality = 1;
            public float m_deflectionForce;
            public float m_deflectionForcePerLevel;

            internal SharedData Copy()
            {
                var copy = (SharedData)MemberwiseClone();
                copy.m_attack = m_attack.Copy();
                return copy;
            }
        }
    }
}

public class Piece
{
    public class Requirement
    {
        public string m_resItem;
        public int m_amount;
        public int m_amountPerLevel;
    }
}

public class Recipe
{
    public ItemDrop m_item;
    public string m_craftingStation;
    public Piece.Requirement[] m_resources;
}

public class ObjectDB : MonoBehaviour
{
    public static ObjectDB instance;

    public List<GameObject> m_items = new List<GameObject>();
    public List<Recipe> m_recipes = new List<Recipe>();

    private readonly Dictionary<string, GameObject> m_itemByName = new Dictionary<string, GameObject>();

    private void Awake() => instance = this;

    /// <summary>Makes m_items findable by name, each item's data pointing at its own prefab.</summary>
    public void UpdateItemHashes()
    {
        m_itemByName.Clear();
        foreach (var item in m_items)
        {
            item.GetComponent<ItemDrop>().m_itemData.m_dropPrefab = item;
            m_itemByName[item.name] = item;
        }
    }

    public GameObject GetItemPrefab(string name) => m_itemByName.TryGetValue(name, out var item) ? item : null;
}

public class Character : MonoBehaviour
{
    public float m_jumpForce = 8f;
    public Vector3 m_currentVel;

    /// <summary>
    /// Sets the vertical speed with none of the ground, stamina or movement checks that the game
    /// makes before a jump.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Jump()
    {
        m_currentVel.y = m_jumpForce;
    }
}

public class Player : Character
{
    public static readonly List<Player> s_players = new List<Player>();

    public ItemDrop.ItemData m_rightItem;
    public Heightmap.Biome m_currentBiome;
    public float m_pickaxeSkillFactor;

    private void Awake() => s_players.Add(this);

    /// <summary>The nearest player within maxRange of point, else null.</summary>
    public static Player GetClosestPlayer(Vector3 point, float maxRange) =>
        s_players.Where(p => Vector3.Distance(p.transform.position, point) <= maxRange)
            .OrderBy(p => Vector3.Distance(p.transform.position, point)).FirstOrDefault();

    public ItemDrop.ItemData GetCurrentWeapon() => m_rightItem;

    public Heightmap.Biome GetCurrentBiome() => m_currentBiome;

    /// <summary>From 0 to 1.</summary>
    public float GetSkillFactor(Skills.SkillType skill) => m_pickaxeSkillFactor;
}

public class Destructible : MonoBehaviour
{
    /// <summary>
    /// An empty body here; the game's Destructible.Destroy spawns what the object leaves behind and
    /// removes it.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Destroy(Vector3 hitPoint, Vector3 hitDir)
    {
    }
}

public class MineRock5 : MonoBehaviour
{
    public int m_hitAreaCount = 4;

    /// <summary>Whether hitAreaIndex is one of the rock's areas.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool DamageArea(int hitAreaIndex, HitData hit) => hitAreaIndex >= 0 && hitAreaIndex < m_hitAreaCount;
}
