// Stand-in for the game's RoR2 assembly and its generated hooks, not the game itself: the Mage body, its
// skins and the catalogs that the plugin reads, built afresh by SurvivorCatalog.Init as the game's
// start-up. Nothing is played or drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;

namespace RoR2
{
    public enum SurvivorIndex
    {
        Mage
    }

    public class SurvivorDef
    {
        public GameObject bodyPrefab;
    }

    public class ModelSkinController : MonoBehaviour
    {
        public SkinDef[] skins;
    }

    public class CharacterModel
    {
        public struct RendererInfo
        {
            public Material defaultMaterial;
            public ShadowCastingMode defaultShadowCastingMode;
            public bool ignoreOverlays;
            public Renderer renderer;
        }
    }

    public class SkinDef : ScriptableObject
    {
        public Sprite icon;
        public string nameToken;
        public GameObject rootObject;
        public SkinDef[] baseSkins;
        public string unlockableName;
        public GameObjectActivation[] gameObjectActivations;
        public CharacterModel.RendererInfo[] rendererInfos;
        public MeshReplacement[] meshReplacements;
        public ProjectileGhostReplacement[] projectileGhostReplacements;
        public MinionSkinReplacement[] minionSkinReplacements;

        public struct GameObjectActivation
        {
        }

        public struct MeshReplacement
        {
            public Mesh mesh;
            public Renderer renderer;
        }

        public struct ProjectileGhostReplacement
        {
        }

        public struct MinionSkinReplacement
        {
        }
    }

    public static class SurvivorCatalog
    {
        private static SurvivorDef[] survivorDefs;

        public static SurvivorDef GetSurvivorDef(SurvivorIndex survivorIndex)
        {
            return survivorDefs[(int)survivorIndex];
        }

        // Each hook added to On.RoR2.SurvivorCatalog.Init wraps the original and the hooks added before it.
        public static void Init()
        {
            On.RoR2.SurvivorCatalog.orig_Init orig = InitContent;
            foreach (var hook in On.RoR2.SurvivorCatalog.Hooks)
            {
                var inner = orig;
                orig = () => hook(inner);
            }
            orig();
        }

        // The original init: the Mage body, whose model child holds the skin controller with its default
        // skin and eight renderers, and the body catalog.
        private static void InitContent()
        {
            var body = new GameObject("MageBody");
            var model = new GameObject("MageModel", body);
            model.AddComponent<ModelSkinController>().skins = new[] { new SkinDef { name = "Default" } };
            for (var i = 0; i < 8; i++)
            {
                new GameObject("Renderer " + i, model).AddComponent<Renderer>();
            }
            survivorDefs = new[] { new SurvivorDef { bodyPrefab = body } };
            BodyCatalog.Init(new[] { body });
        }
    }

    public static class BodyCatalog
    {
        private static GameObject[] bodyPrefabs;
        // The catalog's own copy of each body's skins.
        private static SkinDef[][] skins;

        internal static void Init(GameObject[] bodies)
        {
            bodyPrefabs = bodies;
            skins = bodies.Select(body => body.GetComponentInChildren<ModelSkinController>().skins.ToArray()).ToArray();
        }

        public static int FindBodyIndex(GameObject bodyPrefab)
        {
            return Array.IndexOf(bodyPrefabs, bodyPrefab);
        }

        public static SkinDef[] GetBodySkins(int bodyIndex)
        {
            return skins[bodyIndex];
        }
    }
}

namespace RoR2.CharacterAI
{
    // The plugin imports this namespace and uses nothing from it.
    internal static class Marker
    {
    }
}

namespace On.RoR2
{
    public static class SurvivorCatalog
    {
        public delegate void orig_Init();
        public delegate void hook_Init(orig_Init orig);

        internal static readonly List<hook_Init> Hooks = new List<hook_Init>();

        public static event hook_Init Init
        {
            add
            {
                Hooks.Add(value);
            }
            remove
            {
                Hooks.Remove(value);
            }
        }
    }
}
