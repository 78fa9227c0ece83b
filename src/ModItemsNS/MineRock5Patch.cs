/*
 * Postfix on MineRock5.DamageArea that finds a player within 10 units of the hit point, logs their
 * biome and stores their pickaxe skill percent in Mod.PASkillLevel. It calls
 * OreGenerator.ProcessRock only when DamageArea returned true and the weapon has a drop prefab.
 */
using HarmonyLib;
using ModGeneratorNS;
using ModVarsNS;
using UnityEngine;

namespace ModItemsNS
{
    [HarmonyPatch(typeof(MineRock5), "DamageArea")]
    public class MineRock5Patch
    {
        private static void Postfix(ref HitData hit, bool __result)
        {
            var player = Player.GetClosestPlayer(hit.m_point, 10f);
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
            // __result is DamageArea's own return value; when it is false no roll happens, though
            // PASkillLevel has already been updated above.
            if (weapon?.m_dropPrefab == null || __result == false)
                return;

            OreGenerator.ProcessRock(hit.m_point, weapon.m_dropPrefab.name, biome);
        }
    }
}
