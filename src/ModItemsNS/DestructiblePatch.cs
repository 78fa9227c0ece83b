/*
 * Postfix on Destructible.Destroy that reacts only to three rock objects, recognised by the exact
 * text ToString returns for them. For those it finds a player within 10 units of the hit, logs
 * their biome and stores their pickaxe skill percent in Mod.PASkillLevel. It then passes the hit
 * point, the weapon's drop-prefab name and the biome to OreGenerator.ProcessRock.
 */
using HarmonyLib;
using ModGeneratorNS;
using ModVarsNS;
using UnityEngine;

namespace ModItemsNS
{
    [HarmonyPatch(typeof(Destructible), "Destroy")]
    public class DestructiblePatch
    {
        private static void Postfix(Destructible __instance, Vector3 hitPoint, Vector3 hitDir)
        {
            Mod.logger.LogInfo($"something destroyed : {__instance}");

            var objectName = __instance.ToString();
            // The match is on the whole ToString text, including the "(Clone)" and component
            // suffix, so any other destructible returns here before the player lookup.
            if (objectName != "Rock_4(Clone) (Destructible)" && objectName != "Rock_7(Clone) (Destructible)" && objectName != "Rock_4_plains(Clone) (Destructible)")
                return;

            Mod.logger.LogInfo($"a rock has destroyed : {__instance}");

            var player = Player.GetClosestPlayer(hitPoint, 10f);
            if (player == null) 
                return;

            // biome detection
            var biome = player.GetCurrentBiome();
            Mod.logger.LogInfo($"biome : {biome}");

            // PA SKILL CHECK START
            var skillLevel = player.GetSkillFactor(Skills.SkillType.Pickaxes);
            Mod.PASkillLevel = (uint)Mathf.Floor(skillLevel * 100);
            Mod.logger.LogInfo($"skill level : {Mod.PASkillLevel}");
            // PA SKILL CHECK END

            var weapon = player.GetCurrentWeapon();
            // A null weapon, or one without a drop prefab, has no name for ProcessRock to match,
            // so nothing is rolled.
            if (weapon?.m_dropPrefab == null)
                return;

            OreGenerator.ProcessRock(hitPoint, weapon.m_dropPrefab.name, biome);
        }
    }
}
