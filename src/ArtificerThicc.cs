/*
 * Adds extra skins to the game's Mage survivor from an asset bundle embedded in this assembly. On
 * load the plugin reads a config switch, registers the bundle as a resource provider and hooks
 * SurvivorCatalog.Init. After the original Init has run, the hook calls AddSkins. AddSkins appends
 * two skins, or three when the switch is 1, to the body's ModelSkinController, then writes that
 * array into BodyCatalog's private per-body skin table. The provider must be registered first,
 * because every Resources.Load call in AddSkins uses its "@ArtificerThicc:" prefix.
 */
using System;
using BepInEx;
using R2API;
using R2API.Utils;
using RoR2;
using RoR2.CharacterAI;
using System.Reflection;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using BepInEx.Configuration;

namespace ArtificerThicc
{
    /// <summary>
    /// The hard dependency stops BepInEx from loading this plugin without R2API, and the submodule
    /// attribute asks R2API to enable the listed modules.
    /// </summary>
    [BepInDependency("com.bepis.r2api", BepInDependency.DependencyFlags.HardDependency)]
    [R2APISubmoduleDependency(nameof(PrefabAPI), nameof(LoadoutAPI), nameof(SurvivorAPI), nameof(ResourcesAPI))]
    [BepInPlugin("com.quavaTo.ArtificerThicc", "Artificer Thicc Skin", "1.0.0")]
    public class ArtificerThicc : BaseUnityPlugin
    {
        /// <summary>
        /// This is static so AddSkins, which runs later from the catalog hook, can read it. Only
        /// the exact value 1 turns on the third skin; 0, 2 or any other value leaves it off.
        /// </summary>
        public static ConfigEntry<int> EnableCursedSkin { get; set; }
        
        /// <summary>
        /// Unity calls this once when the plugin loads, well before the survivor catalog
        /// initialises.
        /// </summary>
        private void Awake()
        {
            // This creates the entry in the plugin's config file with a default of 0, or reads the
            // value already saved there.
            EnableCursedSkin = Config.Bind<int>("Horrors that would make most souls question the very concept of humanity itself", "Enable", 0, "0) Off / 1) On");
            
            // The embedded resource name joins the assembly's default namespace and the bundle
            // file name. GetManifestResourceStream returns null when no resource of that name is
            // embedded.
            using (var manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("ArtificerThicc.artificerthicc"))
            {
                var assetBundle = AssetBundle.LoadFromStream(manifestResourceStream);
                // After this, any Resources.Load path that starts with "@ArtificerThicc:" is
                // looked up inside this bundle.
                ResourcesAPI.AddProvider(new AssetBundleResourcesProvider("@ArtificerThicc", assetBundle));
            }
             
            // The hook replaces Init. Calling orig first fills the catalog, so GetSurvivorDef
            // inside AddSkins finds the Mage definition.
            On.RoR2.SurvivorCatalog.Init += (orig) =>
            {
                orig();
                AddSkins();
            };
        }
        
        /// <summary>
        /// Each skin is built on the controller's first skin and only overrides the material and
        /// mesh of two child renderers.
        /// </summary>
        private void AddSkins()
        {
            var artiSurvivor = SurvivorCatalog.GetSurvivorDef(SurvivorIndex.Mage);
            var artiBody = artiSurvivor.bodyPrefab;
            // Passing true includes inactive children. The indices 7 and 6 used below depend on
            // the order of renderers in the prefab hierarchy, and every skin targets those same
            // two.
            Renderer[] renderers = artiBody.GetComponentsInChildren<Renderer>(true);
            // The first ModelSkinController found supplies both the skins array and the RootObject
            // shared by every new skin.
            var skinController = artiBody.GetComponentInChildren<ModelSkinController>();
            var obj = skinController.gameObject;
            
            // Skin 1
            var skin = new LoadoutAPI.SkinDefInfo
            {
                Icon = LoadoutAPI.CreateSkinIcon(Color.white, new Color(201f / 255f, 189f / 255f, 135f / 255f), new Color(56f / 255f, 56f / 255f, 56f / 255f),
                    new Color(135f / 255f, 170f / 255f, 201f / 255f)),
                Name = "MAGETHICC_SKIN",
                NameToken = "Endowed Explorer",
                RootObject = obj,
                BaseSkins = new[] {skinController.skins[0]},
                UnlockableName = "",
                GameObjectActivations = new SkinDef.GameObjectActivation[0],
                RendererInfos = new[]
                {
                    new CharacterModel.RendererInfo
                    {
                        // Both renderers get the same material. The paired MeshReplacements below
                        // give each renderer its own mesh.
                        defaultMaterial = Resources.Load<Material>("@ArtificerThicc:Assets/endowedArti/matArtificerAlt.mat"),
                        defaultShadowCastingMode = ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = renderers[7]
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = Resources.Load<Material>("@ArtificerThicc:Assets/endowedArti/matArtificerAlt.mat"),
                        defaultShadowCastingMode = ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = renderers[6]
                    }
                },
                MeshReplacements = new[]
                {
                    new SkinDef.MeshReplacement
                    {
                        // Mesh replacements target the same two renderers as the RendererInfos,
                        // with index 7 and index 6 each loading a separate mesh file.
                        mesh = Resources.Load<Mesh>("@ArtificerThicc:Assets/endowedArti/MageMeshEditAltBep.mesh"),
                        renderer = renderers[7]
                    },
                    new SkinDef.MeshReplacement
                    {
                        mesh = Resources.Load<Mesh>("@ArtificerThicc:Assets/endowedArti/MageMeshEditAltGearBep.mesh"),
                        renderer = renderers[6]
                    }
                },
                ProjectileGhostReplacements = new SkinDef.ProjectileGhostReplacement[0],
                MinionSkinReplacements = new SkinDef.MinionSkinReplacement[0]
            };

            // This has the same layout as the first skin. It uses the SG material and SG meshes
            // and a different icon; for example, 179/255 ≈ 0.70 and 123/255 ≈ 0.48 give the last
            // icon colour.
            var skin2 = new LoadoutAPI.SkinDefInfo
            {
                Icon = LoadoutAPI.CreateSkinIcon(Color.white, Color.magenta, new Color(56f / 255f, 56f / 255f, 56f / 255f),
                    new Color(179f / 255f, 0f / 255f, 123f / 255f)),
                Name = "MAGETHICCSKIRT_SKIN",
                NameToken = "Endowed Academic",
                RootObject = obj,
                BaseSkins = new[] {skinController.skins[0]},
                UnlockableName = "",
                GameObjectActivations = new SkinDef.GameObjectActivation[0],
                RendererInfos = new[]
                {
                    new CharacterModel.RendererInfo
                    {
                        // The SG material is applied to both renderers, just as the first skin
                        // shares one material.
                        defaultMaterial = Resources.Load<Material>("@ArtificerThicc:Assets/endowedArti/matArtificerSG.mat"),
                        defaultShadowCastingMode = ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = renderers[7]
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = Resources.Load<Material>("@ArtificerThicc:Assets/endowedArti/matArtificerSG.mat"),
                        defaultShadowCastingMode = ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = renderers[6]
                    }
                },
                MeshReplacements = new[]
                {
                    new SkinDef.MeshReplacement
                    {
                        mesh = Resources.Load<Mesh>("@ArtificerThicc:Assets/endowedArti/MageMeshEditAltBepSG.mesh"),
                        renderer = renderers[7]
                    },
                    new SkinDef.MeshReplacement
                    {
                        mesh = Resources.Load<Mesh>("@ArtificerThicc:Assets/endowedArti/MageMeshEditAltGearBepSG.mesh"),
                        renderer = renderers[6]
                    }
                },
                ProjectileGhostReplacements = new SkinDef.ProjectileGhostReplacement[0],
                MinionSkinReplacements = new SkinDef.MinionSkinReplacement[0]
            };

            // Array.Resize allocates a larger copy and reassigns the controller's field through
            // ref, so each new def goes at the last index. A controller with 1 skin ends with the
            // new skins at indices 1 and 2.
            Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
            skinController.skins[skinController.skins.Length - 1] = LoadoutAPI.CreateNewSkinDef(skin);
            Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
            skinController.skins[skinController.skins.Length - 1] = LoadoutAPI.CreateNewSkinDef(skin2);

            //Cursed Skin 
            if (EnableCursedSkin.Value == 1)
            {
                // This reuses the first skin's icon colours and material but loads the D meshes.
                // It is appended after skin2, so with 1 original skin it sits at index 3.
                var skin3 = new LoadoutAPI.SkinDefInfo
                {
                    Icon = LoadoutAPI.CreateSkinIcon(Color.white, new Color(201f / 255f, 189f / 255f, 135f / 255f), new Color(56f / 255f, 56f / 255f, 56f / 255f),
                        new Color(135f / 255f, 170f / 255f, 201f / 255f)),
                    Name = "MAGETHICCCURSED_SKIN",
                    NameToken = "Lunar Curse (Beta Mesh)",
                    RootObject = obj,
                    BaseSkins = new[] {skinController.skins[0]},
                    UnlockableName = "",
                    GameObjectActivations = new SkinDef.GameObjectActivation[0],
                    RendererInfos = new[]
                    {
                        new CharacterModel.RendererInfo
                        {
                            defaultMaterial = Resources.Load<Material>("@ArtificerThicc:Assets/endowedArti/matArtificerAlt.mat"),
                            defaultShadowCastingMode = ShadowCastingMode.On,
                            ignoreOverlays = false,
                            renderer = renderers[7]
                        },
                        new CharacterModel.RendererInfo
                        {
                            defaultMaterial = Resources.Load<Material>("@ArtificerThicc:Assets/endowedArti/matArtificerAlt.mat"),
                            defaultShadowCastingMode = ShadowCastingMode.On,
                            ignoreOverlays = false,
                            renderer = renderers[6]
                        }
                    },
                    MeshReplacements = new[]
                    {
                        new SkinDef.MeshReplacement
                        {
                            mesh = Resources.Load<Mesh>("@ArtificerThicc:Assets/endowedArti/MageMeshEditAltBepD.mesh"),
                            renderer = renderers[7]
                        },
                        new SkinDef.MeshReplacement
                        {
                            mesh = Resources.Load<Mesh>("@ArtificerThicc:Assets/endowedArti/MageMeshEditAltGearBepD.mesh"),
                            renderer = renderers[6]
                        }
                    },
                    ProjectileGhostReplacements = new SkinDef.ProjectileGhostReplacement[0],
                    MinionSkinReplacements = new SkinDef.MinionSkinReplacement[0]
                };
                Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
                skinController.skins[skinController.skins.Length - 1] = LoadoutAPI.CreateNewSkinDef(skin3);
            }

            
            // BodyCatalog keeps its own array of skins per body, read here through the R2API
            // reflection helper. Array.Resize replaced the controller's array, so the catalog's
            // entry would still hold the old, shorter array without this step.
            var defs = typeof(BodyCatalog).GetFieldValue<SkinDef[][]>("skins");
            // FindBodyIndex maps the Mage prefab to its slot, which then points at the extended
            // controller array.
            defs[BodyCatalog.FindBodyIndex(artiBody)] = skinController.skins;
            typeof(BodyCatalog).SetFieldValue("skins", defs);
        }
    }
}
