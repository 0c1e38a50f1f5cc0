// Stand-in for the game's asset server: serves the list of assets per bundle (the JSON file
// CarAssetBundleManager reads, ListFile), and the asset bundles for the AssetBundles stand-in:
// PLATFORM/PLATFORM (the manifest: bundle names, one a line) and PLATFORM/BUNDLE (its assets as
// "Name|Component,Component|field=value;field=value" lines). Its data is what AddAsset gave it.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace StandInServers
{
    public class AssetServer : LocalHttpServer
    {
        public string ListFile = "assets.txt", Platform = "Android";
        readonly Dictionary<string, List<KeyValuePair<string, string>>> m_bundles = new Dictionary<string, List<KeyValuePair<string, string>>>();

        /// <summary>
        /// Adds an asset to a bundle: a prefab with the named component types and the serialized
        /// values that the prefab keeps in them ("field=value", "field.field=value" inside a field).
        /// </summary>
        public void AddAsset(string bundle, string asset, string[] components, params string[] values)
        {
            lock (this)
            {
                if (!m_bundles.ContainsKey(bundle))
                    m_bundles[bundle] = new List<KeyValuePair<string, string>>();
                m_bundles[bundle].Add(new KeyValuePair<string, string>(asset, string.Join(",", components) + "|" + string.Join(";", values)));
            }
        }

        protected override Response Handle(Request r)
        {
            List<KeyValuePair<string, string>> assets;
            if (r.Path == ListFile)
                return Text(JsonSerializer.Serialize(m_bundles.ToDictionary(b => b.Key, b => b.Value.Select(a => a.Key).ToList())));
            if (r.Path == Platform + "/" + Platform)
                return Text(string.Join("\n", m_bundles.Keys));
            if (r.Path.StartsWith(Platform + "/") && m_bundles.TryGetValue(r.Path.Substring(Platform.Length + 1), out assets))
                return Text(string.Join("\n", assets.Select(a => a.Key + "|" + a.Value)));
            return Text("Not found", 404);
        }
    }
}
