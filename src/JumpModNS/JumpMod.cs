/*
 * A Harmony prefix on Character.Jump logs the character's jump force, sets it to 10 and logs it
 * again, so every jump that reaches Jump uses that force.
 */
using BepInEx;
using HarmonyLib;
using UnityEngine;

namespace JumpModNS
{
    [BepInPlugin("Quadanix.MoreJump", "Jump Mod", "1.0.0")]
    [BepInProcess("valheim.exe")]
	public class JumpMod: BaseUnityPlugin
	{
		private readonly Harmony harmony = new Harmony("Quadanix.MoreJump");

        [HarmonyPatch(typeof(Character), "Jump")]
        private class Jump_Patch
        {
            private static void Prefix(ref float ___m_jumpForce)
            {
                Debug.Log($"Jump force: {___m_jumpForce}");
                // Prefix runs before Jump itself, so the overwritten value already applies to this
                // jump; the ref parameter with three leading underscores binds the private field
                // m_jumpForce.
                ___m_jumpForce = 10f;
                Debug.Log($"Modified jump force: {___m_jumpForce}");
            }
        }
    }
}
