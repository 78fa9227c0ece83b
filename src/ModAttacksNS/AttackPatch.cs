using HarmonyLib;
using ModGeneratorNS;
using ModVarsNS;
using UnityEngine;

namespace ModAttacksNS
{
    [HarmonyPatch(typeof(Attack))]
    public class AttackPatch
    {
        /// <summary>
        /// Off unless DropFromTerrain is set. Only the spawned prefab named "digg" leads to a roll.
        /// </summary>
        [HarmonyPostfix]
        [HarmonyPatch("SpawnOnHitTerrain")]
        private static void SpawnOnHitTerrainPostfix(Attack __instance, ref Vector3 hitPoint, ref GameObject prefab)
        {
            if (Mod.dropFromTerrain.Value == false)
                return;

            if (prefab.name != "digg")
                return;

            var player = Player.GetClosestPlayer(hitPoint, 10f);

            var weapon = player.GetCurrentWeapon();
            var biome = player.GetCurrentBiome();
            Mod.logger.LogInfo($"biome : {biome}");

            if (weapon?.m_dropPrefab == null)
                return;

            // PASkillLevel is not refreshed on this path. In skill mode the value left by the last
            // rock hit is used, 0 before any.
            OreGenerator.ProcessRock(hitPoint, weapon.m_dropPrefab.name, biome);

        }
    }
}
