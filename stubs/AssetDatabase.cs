// Stand-in for Unity's editor asset database: CreateAsset writes a ScriptableObject to a file (its type and fields as JSON), which Resources.Load then finds.
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEditor
{
    public static class AssetDatabase
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

        public static void CreateAsset(UnityEngine.Object asset, string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var file = new JsonObject { ["type"] = asset.GetType().FullName, ["fields"] = JsonSerializer.SerializeToNode(asset, asset.GetType(), options) };
            File.WriteAllText(path, file.ToJsonString(options));
        }

        /// <summary>The asset written at Assets/Resources/&lt;path&gt;.asset, or null.</summary>
        internal static UnityEngine.Object Load(string path)
        {
            string file = Path.Combine("Assets", "Resources", path + ".asset");
            if (!File.Exists(file)) return null;
            JsonNode node = JsonNode.Parse(File.ReadAllText(file));
            string typeName = (string)node["type"];
            Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).First(t => t != null);
            return (UnityEngine.Object)node["fields"].Deserialize(type, options);
        }
    }
}
