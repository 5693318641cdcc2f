// Stand-in for the Unity engine: downloads, asset bundles and Resources. A stand-in bundle is a JSON
// file mapping each asset's name to its public fields; a GameObject value is
// {"name": ..., "components": [type names], "children": [...]}. A Resources asset is one such value
// in Resources/PATH.json beside the program.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>Downloads a file:// or http(s):// URI in the background.</summary>
    public class WWW : IDisposable
    {
        private static readonly HttpClient client = new HttpClient();
        private volatile bool done;

        public bool isDone => done;
        public string error { get; private set; }
        public byte[] bytes { get; private set; } = new byte[0];

        public WWW(string url)
        {
            Task.Run(async () =>
            {
                try
                {
                    var uri = new Uri(url);
                    bytes = uri.IsFile ? File.ReadAllBytes(uri.LocalPath) : await client.GetByteArrayAsync(uri);
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
                done = true;
            });
        }

        /// <summary>Releases the downloaded bytes.</summary>
        public void Dispose() => bytes = null;
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public class AssetBundle : Object
    {
        private JsonElement assets;

        /// <summary>A file that is not such JSON gives a null assetBundle.</summary>
        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            JsonElement? assets = AssetReader.Read(path);
            // This request is done the moment it is returned, whereas Unity's request completes on
            // a later frame.
            return new AssetBundleCreateRequest
            {
                assetBundle = assets?.ValueKind == JsonValueKind.Object ? new AssetBundle { assets = assets.Value } : null,
                isDone = true,
            };
        }

        public T LoadAsset<T>(string name) where T : Object =>
            assets.TryGetProperty(name, out JsonElement value) ? (T)AssetReader.Create(typeof(T), value) : null;

        /// <summary>
        /// The argument is ignored: loaded assets stay alive even for true, whereas Unity destroys
        /// them in that case.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) => destroyed = true;
    }

    public static class Resources
    {
        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            JsonElement? value = AssetReader.Read(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json"));
            // This also completes at once, whereas Unity's ResourceRequest finishes on a later
            // frame.
            return new ResourceRequest { asset = value == null ? null : (Object)AssetReader.Create(typeof(T), value.Value), isDone = true };
        }
    }

    internal static class AssetReader
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        internal static JsonElement? Read(string path)
        {
            try
            {
                return JsonDocument.Parse(File.ReadAllBytes(path)).RootElement;
            }
            catch (Exception e) when (e is IOException || e is JsonException)
            {
                return null;
            }
        }

        /// <summary>Makes a new value of the type from its JSON; assets get their public fields set.</summary>
        internal static object Create(Type type, JsonElement value)
        {
            if (value.ValueKind == JsonValueKind.Null) return null;
            if (type == typeof(GameObject)) return Prefab(value);
            if (typeof(Object).IsAssignableFrom(type))
            {
                object asset = Activator.CreateInstance(type, true);
                foreach (JsonProperty property in value.EnumerateObject())
                {
                    FieldInfo field = type.GetField(property.Name);
                    field?.SetValue(asset, Create(field.FieldType, property.Value));
                }
                return asset;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (JsonElement item in value.EnumerateArray()) list.Add(Create(type.GetGenericArguments()[0], item));
                return list;
            }
            return value.Deserialize(type, options);
        }

        private static GameObject Prefab(JsonElement value)
        {
            var prefab = new GameObject(value.GetProperty("name").GetString(), false);
            if (value.TryGetProperty("components", out JsonElement components))
            {
                foreach (JsonElement component in components.EnumerateArray()) prefab.AddComponent(Engine.FindType(component.GetString()));
            }
            if (value.TryGetProperty("children", out JsonElement children))
            {
                foreach (JsonElement child in children.EnumerateArray()) Prefab(child).transform.parent = prefab.transform;
            }
            return prefab;
        }
    }
}
