// Stand-in for the R2API mod library, not the library itself: asset providers for Resources.Load, skin
// building and the static field helpers, with only the members that the plugin calls.
using System;
using System.Linq;
using System.Reflection;
using RoR2;
using UnityEngine;

namespace R2API
{
    public class R2APISubmoduleDependency : Attribute
    {
        /// <summary>
        /// The submodule names are ignored here; in R2API only the submodules named in this
        /// attribute are loaded, and calling one that is not named fails.
        /// </summary>
        public R2APISubmoduleDependency(params string[] submodules)
        {
        }
    }

    // Submodules that the plugin names as dependencies and does not call.
    public static class PrefabAPI
    {
    }

    public static class SurvivorAPI
    {
    }

    public class AssetBundleResourcesProvider
    {
        private readonly string prefix;
        private readonly AssetBundle bundle;

        public AssetBundleResourcesProvider(string prefix, AssetBundle bundle)
        {
            this.prefix = prefix + ":";
            this.bundle = bundle;
        }

        // "@Prefix:path" answers the bundle's asset at path; other paths are not this provider's.
        internal UnityEngine.Object Load(string path, Type type)
        {
            return path.StartsWith(prefix) ? bundle.LoadAsset(path.Substring(prefix.Length), type) : null;
        }
    }

    public static class ResourcesAPI
    {
        public static void AddProvider(AssetBundleResourcesProvider provider)
        {
            Resources.Providers.Add(provider.Load);
        }
    }

    public static class LoadoutAPI
    {
        public class SkinDefInfo
        {
            public Sprite Icon;
            public string Name;
            public string NameToken;
            public GameObject RootObject;
            public SkinDef[] BaseSkins;
            public string UnlockableName;
            public SkinDef.GameObjectActivation[] GameObjectActivations;
            public CharacterModel.RendererInfo[] RendererInfos;
            public SkinDef.MeshReplacement[] MeshReplacements;
            public SkinDef.ProjectileGhostReplacement[] ProjectileGhostReplacements;
            public SkinDef.MinionSkinReplacement[] MinionSkinReplacements;
        }

        public static SkinDef CreateNewSkinDef(SkinDefInfo info)
        {
            return new SkinDef
            {
                icon = info.Icon,
                name = info.Name,
                nameToken = info.NameToken,
                rootObject = info.RootObject,
                baseSkins = info.BaseSkins,
                unlockableName = info.UnlockableName,
                gameObjectActivations = info.GameObjectActivations,
                rendererInfos = info.RendererInfos,
                meshReplacements = info.MeshReplacements,
                projectileGhostReplacements = info.ProjectileGhostReplacements,
                minionSkinReplacements = info.MinionSkinReplacements
            };
        }

        // A square icon, each pixel taking the colour of the side it is nearest: top, right, bottom, left.
        public static Sprite CreateSkinIcon(Color top, Color right, Color bottom, Color left)
        {
            const int size = 128;
            var texture = new Texture2D(size, size);
            var colors = new[] { top, right, bottom, left };
            for (var y = 0; y < size; y++)
            {
                for (var x = 0; x < size; x++)
                {
                    var distances = new[] { size - 1 - y, size - 1 - x, y, x };
                    texture.SetPixel(x, y, colors[Array.IndexOf(distances, distances.Min())]);
                }
            }
            return new Sprite { texture = texture };
        }
    }
}

namespace R2API.Utils
{
    public static class FieldHelpers
    {
        private const BindingFlags StaticField = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        public static T GetFieldValue<T>(this Type type, string name)
        {
            return (T)type.GetField(name, StaticField).GetValue(null);
        }

        public static void SetFieldValue<T>(this Type type, string name, T value)
        {
            type.GetField(name, StaticField).SetValue(null, value);
        }
    }
}
