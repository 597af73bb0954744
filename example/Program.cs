// The start: the loader's part and the game's, and no more. The loader adds the plugin to a GameObject,
// the game initialises its survivor catalog, and then each of the Mage's skins in the body catalog is
// printed with the material and mesh that each of its renderers gets.
using System;
using System.Linq;
using RoR2;
using UnityEngine;

new GameObject("BepInEx_Manager").AddComponent<ArtificerThicc.ArtificerThicc>();
SurvivorCatalog.Init();

var body = SurvivorCatalog.GetSurvivorDef(SurvivorIndex.Mage).bodyPrefab;
foreach (var skin in BodyCatalog.GetBodySkins(BodyCatalog.FindBodyIndex(body)))
{
    var baseSkins = skin.baseSkins == null ? "" : " based on " + string.Join(", ", skin.baseSkins.Select(baseSkin => baseSkin.name));
    Console.WriteLine($"{skin.name} \"{skin.nameToken}\"{baseSkins}");
    foreach (var info in skin.rendererInfos ?? new CharacterModel.RendererInfo[0])
    {
        var mesh = skin.meshReplacements.FirstOrDefault(replacement => replacement.renderer == info.renderer).mesh;
        Console.WriteLine($"  {info.renderer.gameObject.name}: {info.defaultMaterial?.name}, {mesh?.name}");
    }
}
