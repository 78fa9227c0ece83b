/*
 * Postfix on Attack.SpawnOnHitTerrain that acts only when terrain drops are enabled and the
 * spawned prefab is named "digg". It finds a player within 10 units of the hit, logs their biome
 * and stores their pickaxe skill as a whole percent in Mod.PASkillLevel. It then hands the hit
 * point, the name of the weapon's drop prefab and the biome to OreGenerator.ProcessRock.
 */
using HarmonyLib;
using ModGeneratorNS;
using ModVarsNS;
using UnityEngine;

namespace ModAttacksNS
{
    [HarmonyPatch(typeof(Attack))]
    public class AttackPatch
    {
        [HarmonyPostfix]
        [HarmonyPatch("SpawnOnHitTerrain")]
        private static void SpawnOnHitTerrainPostfix(Attack __instance, ref Vector3 hitPoint, ref GameObject prefab)
        {
            if (Mod.dropFromTerrain.Value == false)
                return;

            // Only the "digg" spawn counts; any other terrain spawn returns before any roll.
            if (prefab.name != "digg")
                return;

            var player = Player.GetClosestPlayer(hitPoint, 10f);
            if (player == null)
                return;

            var weapon = player.GetCurrentWeapon();
            var biome = player.GetCurrentBiome();
            Mod.logger.LogInfo($"biome : {biome}");

            if (weapon?.m_dropPrefab == null)
                return;

            // PA SKILL CHECK START
            var skillLevel = player.GetSkillFactor(Skills.SkillType.Pickaxes);
            // A skill factor of 0.37 becomes 37 here; ProcessRock reads this shared static as the
            // chance when skill-based drops are on, so it must be set before that call.
            Mod.PASkillLevel = (uint)Mathf.Floor(skillLevel * 100);
            Mod.logger.LogInfo($"skill level : {Mod.PASkillLevel}");
            // PA SKILL CHECK END

            OreGenerator.ProcessRock(hitPoint, weapon.m_dropPrefab.name, biome);

        }
    }
}
