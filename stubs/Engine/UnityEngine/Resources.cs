// Stand-in for UnityEngine.Resources: no asset files; each path gives a blank asset of its kind (cached per path and type).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();

        static readonly Dictionary<string, string> byExtension = new Dictionary<string, string>
        {
            [".png"] = "UnityEngine.Texture2D", [".jpg"] = "UnityEngine.Texture2D", [".jpeg"] = "UnityEngine.Texture2D", [".tga"] = "UnityEngine.Texture2D",
            [".mp3"] = "UnityEngine.AudioClip", [".wav"] = "UnityEngine.AudioClip", [".ogg"] = "UnityEngine.AudioClip",
            [".mp4"] = "UnityEngine.Video.VideoClip", [".webm"] = "UnityEngine.Video.VideoClip", [".mov"] = "UnityEngine.Video.VideoClip",
            [".spriteatlas"] = "UnityEngine.U2D.SpriteAtlas",
            [".txt"] = "UnityEngine.TextAsset", [".json"] = "UnityEngine.TextAsset", [".bytes"] = "UnityEngine.TextAsset",
            [".prefab"] = "UnityEngine.GameObject",
        };

        static readonly string[] textureFolders = { "item", "skill", "character", "equipment" };

        public static Object Load(string path) => Load(path, null);

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type asked = systemTypeInstance == typeof(Object) ? null : systemTypeInstance;
            var key = (path, asked);
            if (cache.TryGetValue(key, out Object found) && !Object.IsNull(found)) return found;
            Object made = MakeBlank(path, asked);
            cache[key] = made;
            return made;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            // Unity unloads over later frames. Here the operation is already done when it is
            // returned, nothing is unloaded and the cache keeps every entry.
            op.SetDone();
            return op;
        }

        internal static void ClearCache() => cache.Clear();

        static Object MakeBlank(string path, Type asked)
        {
            string file = path.Replace('\\', '/').Split('/').Last();
            string ext = Path.GetExtension(file).ToLowerInvariant();
            string name = Path.GetFileNameWithoutExtension(file);
            string[] folders = path.Replace('\\', '/').ToLowerInvariant().Split('/');
            bool spriteFolder = false;
            Type type = asked;
            if (type == null && byExtension.TryGetValue(ext, out string typeName))
                type = Serialized.Engine.GetType(typeName);
            if (type == null && ext == ".asset" && name.IndexOf("SkeletonData", StringComparison.OrdinalIgnoreCase) >= 0)
                type = Serialized.Engine.GetType("Spine.Unity.SkeletonDataAsset");
            for (int i = 0; i < folders.Length - 1 && !spriteFolder; i++)
            {
                if (folders[i] == "sprite") spriteFolder = true;
                else if (type == null && textureFolders.Contains(folders[i])) type = typeof(Texture2D);
            }
            // Unity paths have no extension, so a Unity-style path with no type asked and no hint
            // from its folders gets a placeholder GameObject. Unity would return whatever asset
            // the path holds, or null.
            if (type == null || type == typeof(GameObject)) return MakePrefab(name, spriteFolder);
            if (type == typeof(Texture2D) && asked == null && spriteFolder) return MakePrefab(name, true);
            if (typeof(Component).IsAssignableFrom(type)) return MakePrefab(name, false).GetComponent(type);
            Object asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        // A prefab asset (in no scene) carrying the component class named like the prefab, when a game assembly has one.
        static GameObject MakePrefab(string name, bool withSprite)
        {
            GameObject prefab = new GameObject(name, 0) { isPlaceholder = true };
            if (withSprite)
            {
                SpriteRenderer sr = prefab.AddComponent<SpriteRenderer>();
                sr.sprite = Sprite.Create(new Texture2D(2, 2) { name = name }, new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f), 100);
            }
            Type cls = FindClass(name);
            if (cls != null) prefab.AddComponent(cls);
            return prefab;
        }

        static Type FindClass(string name)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a == Serialized.Engine || a.IsDynamic || !a.GetReferencedAssemblies().Any(r => r.Name == Serialized.Engine.GetName().Name)) continue;
                Type[] types;
                try { types = a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (Type t in types)
                    if (t.Name == name && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition) return t;
            }
            return null;
        }
    }
}
