/*
 * Reads an optional pickaxe name, biome and pickaxe skill factor from the command line and loads
 * the plug-ins and game items through Host. It prints PickaxeSilver's stats and recipe beside
 * PickaxeStone's pickaxe damage. It then places the player and prints what breaking a Rock_4,
 * hitting a MineRock5 area and digging beside it drop, and the jump speed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Example;
using UnityEngine;

// dotnet run --project example -- [pickaxe] [biome] [skill factor]
var pickaxe = args.Length > 0 ? args[0] : "PickaxeSilver";
// Parsing ignores case, and since Biome is a flags enum, "Mountain,Plains" sets both bits; an
// unknown name throws.
var biome = args.Length > 1 ? Enum.Parse<Heightmap.Biome>(args[1], true) : Heightmap.Biome.Mountain;
// The invariant culture makes "0.5" parse the same under any system locale.
var skillFactor = args.Length > 2 ? float.Parse(args[2], CultureInfo.InvariantCulture) : 0.5f;

Host.Load();

// PickaxeSilver is not in Host.GameItems, so it is found only if a plug-in added it during
// Host.Load; otherwise GetItemPrefab gives null and this line throws.
var silver = ObjectDB.instance.GetItemPrefab("PickaxeSilver").GetComponent<ItemDrop>();
var shared = silver.m_itemData.m_shared;
var recipe = ObjectDB.instance.m_recipes.First(r => r.m_item == silver);
var stone = ObjectDB.instance.GetItemPrefab("PickaxeStone").GetComponent<ItemDrop>().m_itemData.m_shared;
Console.WriteLine($"PickaxeSilver: {shared.m_name} - {shared.m_description}");
Console.WriteLine($"  crafted at {recipe.m_craftingStation} from {string.Join(", ", recipe.m_resources.Select(r => $"{r.m_amount} {r.m_resItem} (+{r.m_amountPerLevel} per level)"))}");
Console.WriteLine($"  pickaxe {shared.m_damages.m_pickaxe} (+{shared.m_damagesPerLevel.m_pickaxe} per level), pierce {shared.m_damages.m_pierce} (+{shared.m_damagesPerLevel.m_pierce} per level), " +
    $"stamina {shared.m_attack.m_attackStamina}, durability {shared.m_maxDurability}, max quality {shared.m_maxQuality}, " +
    $"deflection {shared.m_deflectionForce} (+{shared.m_deflectionForcePerLevel} per level); PickaxeStone pickaxe {stone.m_damages.m_pickaxe}");

var player = Host.PlacePlayer(pickaxe, biome, skillFactor);
Console.WriteLine($"Player holding {player.GetCurrentWeapon()?.m_dropPrefab.name ?? "nothing"} in {biome}, pickaxe skill factor {skillFactor}");
// One unit from the player, who stands at the origin.
var nextToPlayer = new Vector3(1, 0, 0);
Print("Rock_4 broken", Host.BreakRock("Rock_4", nextToPlayer));
Print("MineRock5 area 0 hit", Host.HitMineRock(0, nextToPlayer));
Print("Ground dug", Host.Dig("digg", nextToPlayer));
Console.WriteLine($"Jumped with force {Host.Jump(player)}");

static void Print(string hit, Dictionary<string, int> drops) =>
    Console.WriteLine($"{hit}: " + (drops.Count == 0 ? "nothing dropped" : string.Join(", ", drops.Select(d => $"{d.Value} {d.Key}"))));
