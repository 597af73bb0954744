// Stand-in for the Unity engine, not the engine itself: objects, components and asset loading in plain
// .NET, with only the members that the plugin, the game stand-in and the example call. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
    }

    public class GameObject : Object
    {
        private readonly List<GameObject> children = new List<GameObject>();
        private readonly List<Component> components = new List<Component>();

        public GameObject(string name, GameObject parent = null)
        {
            this.name = name;
            parent?.children.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            // The engine runs a new component's Awake as soon as it is added.
            typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
            return component;
        }

        // This object's components first, then each child's, in child order. Every object is active.
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return components.OfType<T>().Concat(children.SelectMany(child => child.GetComponentsInChildren<T>(includeInactive))).ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
    }

    public class MonoBehaviour : Component
    {
    }

    public class Renderer : Component
    {
    }

    public class Material : Object
    {
    }

    public class Mesh : Object
    {
    }

    public class ScriptableObject : Object
    {
    }

    public class Texture2D : Object
    {
        private readonly Color[] pixels;
        private readonly int width;

        public Texture2D(int width, int height)
        {
            this.width = width;
            pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color)
        {
            pixels[y * width + x] = color;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            a = 1f;
        }

        public static Color white => new Color(1f, 1f, 1f);
        public static Color magenta => new Color(1f, 0f, 1f);
    }

    public class AssetBundle : Object
    {
        private readonly HashSet<string> assets = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        // The stand-in's bundle is text: one asset path a line, lines starting with # aside.
        public static AssetBundle LoadFromStream(Stream stream)
        {
            var bundle = new AssetBundle();
            using (var reader = new StreamReader(stream))
            {
                bundle.assets.UnionWith(reader.ReadToEnd().Split('\n').Select(line => line.Trim()).Where(line => line != "" && !line.StartsWith("#")));
            }
            return bundle;
        }

        // Each asset is a blank object of the asked type, named by its file.
        public Object LoadAsset(string name, Type type)
        {
            if (!assets.Contains(name))
            {
                return null;
            }
            var asset = (Object)Activator.CreateInstance(type);
            asset.name = Path.GetFileNameWithoutExtension(name);
            return asset;
        }
    }

    public static class Resources
    {
        // Only the paths that a registered provider claims resolve; the game's own resources are not here.
        internal static readonly List<Func<string, Type, Object>> Providers = new List<Func<string, Type, Object>>();

        public static T Load<T>(string path) where T : Object
        {
            return Providers.Select(load => load(path, typeof(T))).FirstOrDefault(asset => asset != null) as T;
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        On = 1
    }
}

namespace UnityEngine.SceneManagement
{
    // The plugin imports this namespace and uses nothing from it.
    internal static class SceneManager
    {
    }
}
