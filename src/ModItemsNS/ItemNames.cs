/*
 * Item prefab names that OreGenerator passes to the ObjectDB lookup and uses as keys for its biome
 * rules; BlackMetal is the one constant whose value, "BlackMetalScrap", differs from its name.
 */
namespace ModItemsNS
{
    internal static class ItemNames
    {
        internal const string TinOre = "TinOre";

        internal const string CopperOre = "CopperOre";

        internal const string SilverOre = "SilverOre";

        internal const string Coal = "Coal";

        internal const string IronScrap = "IronScrap";

        internal const string Obsidian = "Obsidian";

        internal const string BlackMetal = "BlackMetalScrap";
    }
}
